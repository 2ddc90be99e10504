using System.Collections;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// What a download brought: its bytes, the texture of a texture download, and the objects of a
	/// downloaded bundle.
	/// </summary>
	public class AssetBundleResult
	{
		private AssetBundle m_assetBundle;

		public AssetBundleResult(string path, byte[] bytes, Texture2D texture, AssetBundle assetBundle, string error)
		{
			Path = path;
			this.bytes = bytes;
			Texture = texture;
			m_assetBundle = assetBundle;
			Error = error;
		}

		/// <summary>
		/// The address the file was downloaded from.
		/// </summary>
		public string Path { get; private set; }

		public byte[] bytes { get; private set; }

		/// <summary>
		/// The image of a texture download (the first asset of a bundle); null for other downloads
		/// and failed ones.
		/// </summary>
		public Texture2D Texture { get; private set; }

		/// <summary>
		/// The sound of an audio bundle (its first asset); null for other downloads and failed ones.
		/// </summary>
		public AudioClip Audio
		{
			get { return m_assetBundle != null ? m_assetBundle.mainAsset as AudioClip : null; }
		}

		/// <summary>
		/// Why the download failed; null when it succeeded.
		/// </summary>
		public string Error { get; private set; }

		/// <summary>
		/// False for an empty download.
		/// </summary>
		public bool isValid
		{
			get { return bytes != null && bytes.Length > 0; }
		}

		/// <summary>
		/// The object of that name in the downloaded bundle; null when the download is no bundle or
		/// holds no such object.
		/// </summary>
		public Object LoadObject(string name)
		{
			return m_assetBundle != null ? m_assetBundle.Load(name) : null;
		}

		/// <summary>
		/// One object, by name, of a bundle that packs several.
		/// </summary>
		public Object LoadPackedObject(string name)
		{
			return LoadObject(name);
		}

		/// <summary>
		/// Loads the packed object on the next frame and hands it to callback.
		/// </summary>
		public void LoadPackedObjectAsync(string name, AsyncLoadedObjectCallback callback)
		{
			AssetBundleManager.Instance.StartCoroutine(LoadPackedObjectLater(name, callback));
		}

		private IEnumerator LoadPackedObjectLater(string name, AsyncLoadedObjectCallback callback)
		{
			yield return null;
			callback(LoadPackedObject(name));
		}

		/// <summary>
		/// Frees the downloaded bundle; with unloadAllLoadedObjects, the objects loaded from it too.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (m_assetBundle != null)
			{
				m_assetBundle.Unload(unloadAllLoadedObjects);
			}
		}
	}
}
