using System.IO;
using UnityEngine;
using Belletra;

/// <summary>
/// The game's texts in the player's language, on the "Global State" object. Two tables
/// (MessageData): the one shipped in the application, read from Resources when the object wakes,
/// and the common one from the file server, whose last good download is kept in the player's data
/// folder. A look-up tries the common table first.
/// </summary>
public class LanguageStrings : MonoBehaviour
{
	private static LanguageStrings s_first = null;

	[SerializeField]
	private int m_languageId = MessageData.LANGUAGE_ID_ENGLISH;

	// One table per MessageData.RESOURCE_ID_*.
	private StringLoader[] m_tables = { new StringLoader(), new StringLoader() };

	private bool m_isLoaded = false;
	private bool m_isFailed = false;
	private string m_loadUrl;

	/// <summary>
	/// The first of these objects to wake.
	/// </summary>
	public static LanguageStrings First
	{
		get { return s_first; }
	}

	/// <summary>
	/// The last download of the common table has ended, well or not.
	/// </summary>
	public bool IsLoaded
	{
		get { return m_isLoaded; }
	}

	public bool IsFailed
	{
		get { return m_isFailed; }
	}

	private string LanguageFolder
	{
		get { return "Message/" + MessageData.mLanguageNameTable[m_languageId] + "/"; }
	}

	private static string StoragePath
	{
		get { return Path.Combine(Application.persistentDataPath, MessageData.mFileNameTable[MessageData.RESOURCE_ID_COMMON] + ".bytes"); }
	}

	void Awake()
	{
		if (s_first == null)
		{
			s_first = this;
		}
		string inApk = MessageData.mFileNameTable[MessageData.RESOURCE_ID_INAPK];
		TextAsset asset = (TextAsset)Resources.Load(LanguageFolder + inApk);
		m_tables[MessageData.RESOURCE_ID_INAPK].ParseBytesStrings(asset.bytes, inApk);
		if (File.Exists(StoragePath))
		{
			m_tables[MessageData.RESOURCE_ID_COMMON].ParseBytesStrings(File.ReadAllBytes(StoragePath), StoragePath);
		}
	}

	void OnDestroy()
	{
		if (s_first == this)
		{
			s_first = null;
		}
	}

	/// <summary>
	/// The text of the id, in any case; for an id that no table holds, a text that names it.
	/// </summary>
	public string GetString(string id)
	{
		StringLoader common = m_tables[MessageData.RESOURCE_ID_COMMON];
		if (common.IsExist(id))
		{
			return common.GetString(id);
		}
		return m_tables[MessageData.RESOURCE_ID_INAPK].GetString(id);
	}

	/// <summary>
	/// Whether a table holds the id.
	/// </summary>
	public bool IsExistString(string id)
	{
		return m_tables[MessageData.RESOURCE_ID_COMMON].IsExist(id) || m_tables[MessageData.RESOURCE_ID_INAPK].IsExist(id);
	}

	/// <summary>
	/// Downloads the common table of the version that the update list names.
	/// </summary>
	public void ReloadStringFileFromServer()
	{
		Reload(FileVersionManager.Instance.GetInfo(Constants.FILE_MESSAGE).serverName);
	}

	/// <summary>
	/// Downloads the common table of the default name.
	/// </summary>
	public void ReloadStringDefaultFileFromServer()
	{
		Reload(MessageData.mFileNameTable[MessageData.RESOURCE_ID_COMMON] + "_" + 0.ToString("d8") + ".bytes");
	}

	private void Reload(string fileName)
	{
		m_isLoaded = false;
		m_isFailed = false;
		m_loadUrl = Env.MakeFileURL(LanguageFolder + fileName, true, Env.IsUseCdnAboutBasicFile());
		Belletra.AssetBundleManager.Instance.Request(
			m_loadUrl,
			null,
			0,
			AssetBundleRequest.Type.OTHER,
			DidDownloadSuccess,
			DidDownloadFailure,
			false);
	}

	private void DidDownloadSuccess(AssetBundleResult result)
	{
		try
		{
			m_tables[MessageData.RESOURCE_ID_COMMON].ParseBytesStrings(result.bytes, m_loadUrl);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(StoragePath, result.bytes);
		}
		catch (System.Exception e)
		{
			// A table that does not read fails the download.
			Debug.LogWarning("LanguageStrings: " + e.Message);
			m_isFailed = true;
		}
		m_isLoaded = true;
		Belletra.AssetBundleManager.Instance.Unload(m_loadUrl, true);
	}

	private void DidDownloadFailure(AssetBundleResult result)
	{
		m_isLoaded = true;
		m_isFailed = true;
	}
}
