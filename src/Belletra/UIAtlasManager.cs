/*
 * Fills the sprite material texture of this object's UIAtlas, either at once from Resources or
 * asynchronously through DLCManager, and frees it again. LoadTexture picks the source from the
 * serialized resource flag. On the download path, IsLoading stays true until one of the two
 * callbacks clears it. DestroyTexture releases the texture in the way that matches how it was
 * loaded, then empties the material slot.
 */
using UnityEngine;

namespace Belletra
{
	public class UIAtlasManager : MonoBehaviour 
	{
		string m_textureName = null;
		UIAtlas m_uiAtlas = null;
		[SerializeField] bool m_isResource = false;
		string m_key = null;
		bool m_isLoading = false;

		// ===================================================================
		private UIAtlas GetAtlas ()
		{
			if (!m_uiAtlas)
			{
				m_uiAtlas = gameObject.GetComponent<UIAtlas>();
			}
			
			return m_uiAtlas;
		}
		
		// -------------------------------------------------------------------
		private string GetTextureName ()
		{
			if (string.IsNullOrEmpty(m_textureName))
			{
				// Falls back to the GameObject's name, so the object's name doubles as the texture
				// asset name; an object named X loads AtlasTexture/X.
				m_textureName = gameObject.name;
			}
			
			return m_textureName;
		}
		
		// -------------------------------------------------------------------
		public bool IsResources
		{
			get { return m_isResource; }
		}

		// -------------------------------------------------------------------
		public void LoadTexture ()
		{
			string textureName = GetTextureName();
			
			if (m_isResource)
			{
				// Resources. Load Now.
				string path = "AtlasTexture/" + textureName;
				Texture texture = Resources.Load(path, typeof(Texture)) as Texture;
				
				GetAtlas().spriteMaterial.mainTexture = texture;
				
				m_isLoading = false;
			}
			else
			{
				// DLC. Load from AB.
				
				// Request Donwload
				m_key = DLCManager.Instance.Load(DLCManager.Type.ASSET_BUNDLE_RESOURCE_ATLAS,
													textureName, 
													DidDownloadSuccess, 
													DidDownloadFailure);
				
				// Is Loading
				m_isLoading = true;
			}
		}
		
		// -------------------------------------------------------------------
		public bool IsLoading
		{
			get { return m_isLoading; }	
		} 
		
		// -------------------------------------------------------------------
		private void DidDownloadSuccess (AssetBundleResult result)
		{
			// Load texture
			GetAtlas().spriteMaterial.mainTexture = result.Texture;
			
			// Release AssetBundle.
			DLCManager.Instance.UnloadWithCancel(m_key);
			
			// Is not Loading
			m_isLoading = false;
		}
		
		// -------------------------------------------------------------------
		private void DidDownloadFailure (AssetBundleResult result)
		{
			// Is not Loading
			m_isLoading = false;
		}

		// -------------------------------------------------------------------
		public void DestroyTexture ()
		{
			UIAtlas atlas = GetAtlas();
			
			// Release texture
			if (atlas.spriteMaterial != null && atlas.spriteMaterial.mainTexture != null)
			{
				// Resource textures go back to Resources. Downloaded textures are not Resources
				// assets, so they are destroyed outright, and true permits destroying an asset.
				if (m_isResource)
				{
					Resources.UnloadAsset(atlas.spriteMaterial.mainTexture);
				}
				else
				{
					DestroyImmediate(atlas.spriteMaterial.mainTexture, true);
				}
				atlas.spriteMaterial.mainTexture = null;
			}
		}
		
		// -------------------------------------------------------------------
	}
}
