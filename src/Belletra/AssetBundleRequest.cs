using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// One download that AssetBundleManager runs: its address, how it is read and stored, the
	/// callbacks told of its end, and its state.
	/// </summary>
	public class AssetBundleRequest
	{
		/// <summary>
		/// How the downloaded file is read: TEXTURE gives the result a texture; the others keep
		/// the bytes, and a bundle's objects, as they are.
		/// </summary>
		public enum Type
		{
			OTHER,
			TEXTURE,
			AUDIO,
			MODEL,
		}

		private enum State
		{
			NONE,			// not started
			EXECUTING,
			SUCCEEDED,
			FAILED,
			CANCELING,		// cancelled while downloading; stops on its next frame
			CANCELED,
		}

		private State m_state = State.NONE;

		public AssetBundleRequest(string path, string savePath, int version, Type type,
								  DidDownloadSuccess didSuccess, DidDownloadFailure didFailure,
								  bool useCache, bool enableStoreStorage, bool enableOverWrite)
		{
			this.path = path;
			this.savePath = savePath;
			this.version = version;
			this.type = type;
			this.didSuccess = didSuccess;
			this.didFailure = didFailure;
			this.useCache = useCache;
			this.enableStoreStorage = enableStoreStorage;
			this.enableOverWrite = enableOverWrite;
		}

		/// <summary>
		/// The address the file is downloaded from.
		/// </summary>
		public string path { get; private set; }

		/// <summary>
		/// The file's own address on the server, under which it is kept and stored (the same as
		/// path unless path is an update or a stored copy); may be empty.
		/// </summary>
		public string savePath { get; private set; }

		public int version { get; private set; }

		public Type type { get; private set; }

		public DidDownloadSuccess didSuccess { get; private set; }

		public DidDownloadFailure didFailure { get; private set; }

		/// <summary>
		/// Whether a cached copy may answer; the engine stand-in keeps no download cache, so the
		/// file is always downloaded. Kept for sending the request again.
		/// </summary>
		public bool useCache { get; private set; }

		/// <summary>
		/// Whether the downloaded file is kept in the local storage, for later loads.
		/// </summary>
		public bool enableStoreStorage { get; private set; }

		/// <summary>
		/// Whether the download replaces the stored copy.
		/// </summary>
		public bool enableOverWrite { get; private set; }

		/// <summary>
		/// What the download brought, once it has ended.
		/// </summary>
		public AssetBundleResult assetbundleResult { get; private set; }

		/// <summary>
		/// Set by AssetBundleManager when this request sends again a file whose download failed.
		/// </summary>
		internal bool retry { get; set; }

		public bool IsInvalid()
		{
			return m_state == State.NONE;
		}

		public bool IsExecuting()
		{
			return m_state == State.EXECUTING;
		}

		/// <summary>
		/// True while this request, sent again after a failed one, is downloading.
		/// </summary>
		public bool IsRetry()
		{
			return retry && m_state == State.EXECUTING;
		}

		public bool IsSucceeded()
		{
			return m_state == State.SUCCEEDED;
		}

		public bool IsFailed()
		{
			return m_state == State.FAILED;
		}

		/// <summary>
		/// True once the file has been downloaded and read.
		/// </summary>
		public bool IsLoaded()
		{
			return m_state == State.SUCCEEDED;
		}

		/// <summary>
		/// True from a Cancel during the download until the download has stopped.
		/// </summary>
		public bool IsCanceling()
		{
			return m_state == State.CANCELING;
		}

		/// <summary>
		/// Stops a running download on its next frame; no callback is told of it.
		/// </summary>
		public void Cancel()
		{
			if (m_state == State.EXECUTING)
			{
				m_state = State.CANCELING;
			}
		}

		/// <summary>
		/// Coroutine: downloads the file, stores it when asked, then calls didSuccess, or
		/// didFailure when the server answered with an error or could not be reached.
		/// </summary>
		public IEnumerator Load()
		{
			m_state = State.EXECUTING;
			WWW www = new WWW(path);
			while (!www.isDone && m_state == State.EXECUTING)
			{
				yield return null;
			}
			if (m_state == State.CANCELING)
			{
				m_state = State.CANCELED;
				www.Dispose();
				yield break;
			}

			if (www.error == null)
			{
				Texture2D texture = null;
				if (type == Type.TEXTURE)
				{
					texture = www.assetBundle != null ? www.assetBundle.mainAsset as Texture2D : www.texture;
				}
				assetbundleResult = new AssetBundleResult(path, www.bytes, texture, www.assetBundle, null);
				if (enableStoreStorage || enableOverWrite)
				{
					Store(www.bytes);
				}
				m_state = State.SUCCEEDED;
				didSuccess(assetbundleResult);
			}
			else
			{
				assetbundleResult = new AssetBundleResult(path, www.bytes, null, null, www.error);
				m_state = State.FAILED;
				didFailure(assetbundleResult);
			}
		}

		/// <summary>
		/// Writes a file downloaded from the server to the storage, under its path on the server
		/// (as Env.MakeStorageFilePath finds it); a file read from the storage stays as it is.
		/// </summary>
		private void Store(byte[] bytes)
		{
			if (string.IsNullOrEmpty(savePath) || path.StartsWith("file:"))
			{
				return;
			}
			string[] parts = savePath.Split(Env.GetURLSeparator(), StringSplitOptions.None);
			if (parts.Length < 2)
			{
				return;
			}
			string file = Env.GetStorageRootPath() + parts[parts.Length - 1];
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, bytes);
		}
	}
}
