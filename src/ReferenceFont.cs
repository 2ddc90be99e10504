/*
 * Sets a reference UIFont's replacement to the first font found under "Source Fonts" among names
 * built from the resolution extension, trying the normal extension before the fallback one.
 */
using UnityEngine;

public class ReferenceFont : MonoBehaviour {

    private const string AtlasResourcePath = "Source Fonts";
    
    [SerializeField]
    public string m_baseAtlas;

    public void UpdateAtlas()
    {
        string languageName = Language.GetExtension();
        string resoName = AtlasExtension.GetExtension(false);
        string resoNameFB = AtlasExtension.GetExtension(true);

        string[] atlasNames;
        bool isTmpJp = true;
        if (isTmpJp)
        {
            //心眼鏤骨体ハ 学年漢字対応
            atlasNames = new string[]{
                string.Format("Font_SDL_JP_{0}",resoName)
                ,string.Format("Font_SDL_JP_{0}",resoNameFB)
                };
        }
        else
        {
            //ロダン追サン学年漢字MAX
            atlasNames = new string[]{
        		"Font_SDL_EN_HD"
	    	};
        }


        // The component's existing replacement is compared by GameObject name with each candidate.
        UIFont atlas = GetComponent<UIFont>();
        UIFont baseAtlas = atlas.replacement;

        string alreadyName = string.Empty;
        if (baseAtlas != null)
        {
            alreadyName = baseAtlas.gameObject.name;
        }

        UIFont newAtlas = null;
        foreach (string thisAtlas in atlasNames)
        {
            if (thisAtlas == alreadyName)
            {
                // If the current replacement's name comes up before any candidate loads, the
                // replacement is left unchanged.
                return;
            }

            string path = AtlasResourcePath + '/' + thisAtlas;
            newAtlas = Resources.Load(path, typeof(UIFont)) as UIFont;
            if (newAtlas != null)
            {
                break;
            }
        }
        // If no candidate loads, the replacement is cleared to null.
        atlas.replacement = newAtlas;
        return;
    }
}
