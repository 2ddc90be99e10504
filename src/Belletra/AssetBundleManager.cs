using System.Collections;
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
		private static AssetBundleManager s_instance = null;

		// Requests by the file's own address (savePath, else path), until unloaded.
		private Dictionary<string, AssetBundleRequest> m_requests = new Dictionary<string, AssetBundleRequest>();

		// Cancelled requests, until their downloads have stopped.
		private List<AssetBundleRequest> m_canceling = new List<AssetBundleRequest>();

		public static AssetBundleManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Starts the download of path, neither stored nor replacing a stored copy; didSuccess or
		/// didFailure gets the result when it ends.
		/// </summary>
		public AssetBundleRequest Request(string path, string savePath, int version, AssetBundleRequest.Type type,
										  DidDownloadSuccess didSuccess, DidDownloadFailure didFailure, bool useCache)
		{
			return Request(path, savePath, version, type, didSuccess, didFailure, useCache, false, false);
		}

		/// <summary>
		/// Starts the download of path; didSuccess or didFailure gets the result when it ends. The
		/// request is kept under savePath (the file's own address; path when empty), replacing the
		/// one kept there. type says how the file is read; enableStoreStorage keeps the file in the
		/// local storage and enableOverWrite replaces the stored copy.
		/// </summary>
		public AssetBundleRequest Request(string path, string savePath, int version, AssetBundleRequest.Type type,
										  DidDownloadSuccess didSuccess, DidDownloadFailure didFailure, bool useCache,
										  bool enableStoreStorage, bool enableOverWrite)
		{
			AssetBundleRequest request = new AssetBundleRequest(path, savePath, version, type, didSuccess, didFailure,
																useCache, enableStoreStorage, enableOverWrite);
			string key = string.IsNullOrEmpty(savePath) ? path : savePath;
			AssetBundleRequest previous = null;
			request.retry = m_requests.TryGetValue(key, out previous) && previous.IsFailed();
			m_requests[key] = request;
			StartCoroutine(request.Load());
			return request;
		}

		/// <summary>
		/// The request kept under that address, or null.
		/// </summary>
		public AssetBundleRequest GetResource(string path)
		{
			AssetBundleRequest request = null;
			m_requests.TryGetValue(path, out request);
			return request;
		}

		/// <summary>
		/// Hands the request's result to success on a later frame, once the request has loaded; a
		/// request that fails or is cancelled meanwhile tells nothing.
		/// </summary>
		public void RequestWaitAsset(AssetBundleRequest request, DidDownloadSuccess success)
		{
			StartCoroutine(WaitAsset(request, success));
		}

		private IEnumerator WaitAsset(AssetBundleRequest request, DidDownloadSuccess success)
		{
			do
			{
				yield return null;
			} while (request.IsInvalid() || request.IsExecuting());

			if (request.IsLoaded())
			{
				success(request.assetbundleResult);
			}
		}

		/// <summary>
		/// Forgets the download of path and what it loaded; with unloadAllLoadedObjects, the objects
		/// loaded from its bundle are destroyed.
		/// </summary>
		public void Unload(string path, bool unloadAllLoadedObjects)
		{
			AssetBundleRequest request = null;
			if (m_requests.TryGetValue(path, out request))
			{
				if (request.assetbundleResult != null)
				{
					request.assetbundleResult.Unload(unloadAllLoadedObjects);
				}
				m_requests.Remove(path);
			}
		}

		/// <summary>
		/// Unload, first cancelling the download of path if it is still running.
		/// </summary>
		public void UnloadWithCancel(string path, bool unloadAllLoadedObjects)
		{
			AssetBundleRequest request = GetResource(path);
			if (request != null)
			{
				CancelRequest(request);
			}
			Unload(path, unloadAllLoadedObjects);
		}

		/// <summary>
		/// Cancels every running download and forgets it; IsCanceled tells when they have stopped.
		/// </summary>
		public void Cancel()
		{
			List<string> cancelled = new List<string>();
			foreach (KeyValuePair<string, AssetBundleRequest> pair in m_requests)
			{
				if (CancelRequest(pair.Value))
				{
					cancelled.Add(pair.Key);
				}
			}
			foreach (string key in cancelled)
			{
				m_requests.Remove(key);
			}
		}

		/// <summary>
		/// True while a cancelled download has not stopped yet.
		/// </summary>
		public bool IsCancelRequest()
		{
			m_canceling.RemoveAll(request => !request.IsCanceling());
			return m_canceling.Count > 0;
		}

		/// <summary>
		/// True when no cancelled download is still stopping (also when none was cancelled).
		/// </summary>
		public bool IsCanceled()
		{
			return !IsCancelRequest();
		}

		private bool CancelRequest(AssetBundleRequest request)
		{
			if (!request.IsExecuting())
			{
				return false;
			}
			request.Cancel();
			m_canceling.Add(request);
			return true;
		}
	}
}
