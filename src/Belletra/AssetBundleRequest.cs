using System.Collections;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// One download that AssetBundleManager runs: the address and the callbacks told of its end.
	/// </summary>
	public class AssetBundleRequest
	{
		/// <summary>
		/// How the downloaded assets are read; OTHER keeps the bytes as they are.
		/// </summary>
		public enum Type
		{
			OTHER,
		}

		private string mPath;
		private DidDownloadSuccess mDidSuccess;
		private DidDownloadFailure mDidFailure;

		public AssetBundleRequest(string path, DidDownloadSuccess didSuccess, DidDownloadFailure didFailure)
		{
			mPath = path;
			mDidSuccess = didSuccess;
			mDidFailure = didFailure;
		}

		/// <summary>
		/// Coroutine: downloads the file, then calls didSuccess, or didFailure when the server
		/// answered with an error or could not be reached.
		/// </summary>
		public IEnumerator Load()
		{
			WWW www = new WWW(mPath);
			yield return www;

			AssetBundleResult result = new AssetBundleResult(www.bytes);
			if (www.error == null)
			{
				mDidSuccess(result);
			}
			else
			{
				mDidFailure(result);
			}
		}
	}
}
