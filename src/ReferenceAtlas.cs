/*
 * Points a reference UIAtlas at a replacement atlas loaded from Resources, chosen by the current
 * language and resolution extensions, and makes sure its texture is loaded. UpdateAtlas is a
 * coroutine. It tries candidate names in order and swaps in the first that loads, freeing the old
 * texture. It then yields each frame until loading finishes. DestroyTexture frees the current
 * replacement's texture.
 */
using UnityEngine;
using System.Collections;

public class ReferenceAtlas : MonoBehaviour {

    private const string AtlasResourcePath = "Source Atlases";
    
    private UIAtlas m_atlas = null;

    public IEnumerator UpdateAtlas(bool isOnlyResources)
    {
        // For example, an object named "Main[Reference]" searches for atlases whose names start
        // with "Main".
        string baseName = (gameObject.name).Replace("[Reference]", string.Empty);


        //discrimination atlas
        UIAtlas atlas = GetAtlas();
        Belletra.UIAtlasManager atMan = (atlas.replacement != null) ? atlas.replacement.GetComponent<Belletra.UIAtlasManager>() : null;
        // When only Resources atlases are being updated, a replacement managed some other way is
        // left untouched.
        if (atMan != null && !atMan.IsResources && isOnlyResources)
        {
            yield break;
        }

        UIAtlas newAtlas = null;
        string languageName = Language.GetExtension();
        string resoName = AtlasExtension.GetExtension(false);
        string resoNameFB = AtlasExtension.GetExtension(true);

        //////////serch order
        //language & resolution extension -> resolution extension -> fallback language & resolution -> fallback resolution 
        string[] atlasNames = new string[]
        {
          string.Format("{0}_{1}_{2}",baseName,languageName,resoName)
        , string.Format("{0}_{1}",baseName,resoName)
        , string.Format("{0}_{1}_{2}", baseName, languageName, resoNameFB)
        , string.Format("{0}_{1}",baseName,resoNameFB)
        };

        string alreadyName = string.Empty;
        if (atlas.replacement != null)
        {
            alreadyName = atlas.replacement.gameObject.name;
        }

        for (int i=0; i< atlasNames.Length; ++i)
        {
            string thisAtlas = atlasNames[i];

            // Reaching the current replacement's name ends the search with newAtlas null, so the
            // current replacement is kept, because every higher-ranked name has already failed to
            // load.
            if (alreadyName == thisAtlas)
            {
                break;
            }

            string path = AtlasResourcePath + '/' + thisAtlas;
            newAtlas = Resources.Load(path, typeof(UIAtlas)) as UIAtlas;
            if (newAtlas != null)
            {
                break;
            }
        }

        if (newAtlas != null)
        {
            if (atlas.replacement != null)
            {
                // The old replacement's texture is freed before the swap, and atMan then refers to
                // the new atlas's manager.
                atMan.DestroyTexture();
            }
            atlas.replacement = newAtlas;
            atMan = atlas.replacement.GetComponent<Belletra.UIAtlasManager>();
        }

        if (atlas.spriteMaterial.mainTexture == null)
        {
            atMan.LoadTexture();
            while(atMan.IsLoading)
            {
                yield return null;
            }
        }
    }

    public void DestroyTexture(bool isOnlyResources)
    {
        UIAtlas atlas = GetAtlas();
        Belletra.UIAtlasManager atMan = atlas.replacement.GetComponent<Belletra.UIAtlasManager>();
        // Atlases not loaded from Resources are skipped only when isOnlyResources is set.
        if (atMan.IsResources || !isOnlyResources)
        {
            atMan.DestroyTexture();
        }
    }


    private UIAtlas GetAtlas()
    {
        // Unity's null check also re-fetches the component after the cached one is destroyed.
        if (!m_atlas)
        {
            m_atlas = GetComponent<UIAtlas>();
        }
        return m_atlas;
    }
}
