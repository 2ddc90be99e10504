/*
 * Loads the file-update list and keeps one CsvFileUpdateInfo per key, so that other code can ask
 * which server file, version and date belong to a given file. The header row is mapped from column
 * name to index, so columns are found by name and not by position. Each reload clears and rebuilds
 * the dictionary, and GetInfo returns null for any key that is not present. IsUpdate compares a
 * client date against the stored date.
 */
using System.Collections.Generic;

namespace Belletra
{
	/// <summary>
	/// csvファイル 更新用のアセットバンドル情報.
	/// </summary>
	public class CsvFileUpdateInfo
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CsvFileUpdateInfo(string key, string servername, int version, long date)
		{
			// The values are set only here, because every property has a private setter.
			Key = key;
			ServerFileName = servername;
			Version = version;
			Date = date;
		}

		/// <summary>
		/// キー.
		/// </summary>
		public string Key
		{
			get; private set;
		}
		
		/// <summary>
		/// ファイル名.
		/// </summary>
		public string ServerFileName
		{
			get; private set;
		}
		
		/// <summary>
		/// バージョン.
		/// </summary>
		public int Version
		{
			get; private set;
		}
		
		/// <summary>
		/// 日付.
		/// </summary>
		public long Date
		{
			get; private set;
		}

		/// <summary>
		/// ファイルが更新されているかどうか.
		/// </summary>
		public bool IsUpdate(long clientDate)
		{
			// The comparison is strict: with Date 101, a clientDate of 100 is an update, but a
			// clientDate of 101 is not.
			if(clientDate < Date){
				return true;
			}
			return false;
		}
	};

	/// <summary>
	/// CSV用アセットバンドルファイル更新.
	/// </summary>
	public class CsvFileUpdate : CsvBase
	{
		public CsvFileUpdate(){
			// The dictionary is created here and stays empty until DoSuccess runs, so GetInfo
			// returns null for every key before the first successful load.
			mDicInfo = new Dictionary<string, CsvFileUpdateInfo>();
		}
		/// <summary>
		/// CSVを読み込んだもの.
		/// </summary>
		Dictionary<string, CsvFileUpdateInfo> mDicInfo;
		/// <summary>
		/// O. 初期ファイル名.
		/// </summary>
		protected override string GetDefaultFileName()
		{
			// The file name is "Other/" plus the list constant plus "_00000000.bytes".
			return "Other/" + Constants.FILE_UPDATE_LIST + "_" + 0.ToString("d8") + ".bytes";
		}
		/// <summary>
		/// 1.ファイル名.
		/// </summary>
		protected override string GetFileName()
		{
			// バージョン情報利用のフラグが最優先！！(デバッグ環境下)
			if(ServerParam.useVersionAboutBasicFile){
				return GetDefaultFileName();
			}

			// バージョンファイルから取得できるか
			FileVersionInfo info = FileVersionManager.Instance.GetInfo(Constants.FILE_UPDATE_LIST);
			if (info != null){
				// The version entry's server name replaces the default, inside the same "Other/"
				// folder.
				return "Other/" + info.serverName;
			}

			// とれなかったらデフォルトファイル名から生成
			return GetDefaultFileName();
		}

		protected override string GetFileInfoKey()
		{
			return Constants.FILE_UPDATE_LIST;
		}

		/// <summary>
		/// 成功.
		/// </summary>
		protected override void DoSuccess()
		{
			// Clearing first means a reload replaces the old entries instead of colliding with
			// them on Add.
			mDicInfo.Clear();

			System.Collections.ArrayList allList = GetList(0);
			// Maps each header name to its column index. A header name that appears twice makes
			// Add throw.
			Dictionary<string, int> dicIndex = new Dictionary<string, int>();
			for(int i=0; i<allList.Count; i++){
				string value = (string)allList[i];
				dicIndex.Add(value,i);
			}
			for(int index=1;index<CsvList.Count;index++){
				System.Collections.ArrayList list = GetList(index);
				// If the "key", "servername", "version" or "date" header is absent, the lookup
				// throws KeyNotFoundException.
				string key = (string)list[dicIndex["key"]];
				string servername = (string)list[dicIndex["servername"]];
				string ver = (string)list[dicIndex["version"]];
				string dat = (string)list[dicIndex["date"]];

				// int.Parse and long.Parse throw on malformed values, unlike the TryParse
				// fallbacks in CsvAppParam.
				CsvFileUpdateInfo info = new CsvFileUpdateInfo(
					key,
					servername,
					int.Parse(ver),
					long.Parse(dat));
				// Two rows with the same key make Add throw, which stops the rest of the parse.
				mDicInfo.Add(key, info);
			}
		}
		
		/// <summary>
		/// ファイル更新.
		/// </summary>
		public CsvFileUpdateInfo GetInfo(string keyFileName)
		{
			if(mDicInfo == null){
				return null;
			}
			CsvFileUpdateInfo info;
			// A key that is not found gives null, the same result as before any load.
			if(mDicInfo.TryGetValue(keyFileName, out info) == false){
				return null;
			}
			return info;
		}
	}
}
