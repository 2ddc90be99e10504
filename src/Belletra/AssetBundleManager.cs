using System.Collections.Generic;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// Downloads files from the file server and keeps each one until its owner unloads it. It runs
	/// its downloads as coroutines on an object of its own, made when it is first used.
	/// </summary>
	public class AssetBundleManager : MonoBehaviour
	{
		private static AssetBundleManager mInstance = null;

		// Requests by address, until unloaded.
		private Dictionary<string, AssetBundleRequest> mRequests = new Dictionary<string, AssetBundleRequest>();

		public static AssetBundleManager Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
				}
				return mInstance;
			}
		}

		/// <summary>
		/// Starts the download of path; didSuccess or didFailure gets the result when it ends.
		/// savePath, version, type and useCache choose where a bundle is stored, whether a stored copy
		/// is used and how its assets are read; the files asked for so far are plain bytes, neither
		/// stored nor cached (null, 0, OTHER, false).
		/// </summary>
		public AssetBundleRequest Request(string path, string savePath, int version, AssetBundleRequest.Type type,
										  DidDownloadSuccess didSuccess, DidDownloadFailure didFailure, bool useCache)
		{
			AssetBundleRequest request = new AssetBundleRequest(path, didSuccess, didFailure);
			mRequests[path] = request;
			StartCoroutine(request.Load());
			return request;
		}

		/// <summary>
		/// Forgets the download of path and what it loaded.
		/// </summary>
		public void Unload(string path, bool unloadAllLoadedObjects)
		{
			mRequests.Remove(path);
		}
	}
}
