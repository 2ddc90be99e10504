/*
 * Reads the application-parameter table, picking its file name from a debug flag, then the
 * file-version list, then a fixed default. Once the download succeeds, DoSuccess walks every data
 * row and sends each id/value pair to the AnalyzeNNN method chosen by the id's thousands group.
 * Those methods write the values into static settings such as ServerParam, NetBase and
 * ServerInterface.ContinueCostState, so other code sees them only after the load has finished.
 */
namespace Belletra
{
	/// <summary>
	/// アプリケーション関係定数.
	/// </summary>
	public class CsvAppParam : CsvBase
	{
		/// <summary>
		/// O.初期ファイル名.
		/// </summary>
		protected override string GetDefaultFileName()
		{
			// The "d8" format pads the zero to eight digits, so this gives
			// "AppParam/appparam_00000000.bytes".
			return "AppParam/appparam_" + 0.ToString("d8") + ".bytes";
		}

		/// <summary>
		/// 1.ファイル名.
		/// </summary>
		protected override string GetFileName()
		{
			// バージョン情報利用のフラグが最優先！！(デバッグ環境下)
			if (ServerParam.useVersionAboutBasicFile)
			{
				// While the flag is set, the version list is never consulted. Row 110004 of this
				// same table sets the flag, so it changes the name only on later calls to Load.
				return this.GetDefaultFileName();
			}

			// バージョンファイルから取得できるか
			FileVersionInfo info = FileVersionManager.Instance.GetInfo(this.GetFileInfoKey());
			// A null result falls through to the default name below.
			if (info != null)
			{
				// The server name from the version entry is used as is, under the same AppParam
				// folder as the default.
				return "AppParam/" + info.serverName;
			}

			// とれなかったらデフォルトファイル名から生成
			return this.GetDefaultFileName();
		}


		/// <summary>
		/// GetFileName uses this key to look up the version entry.
		/// </summary>
		protected override string GetFileInfoKey()
		{
			return Constants.FILE_APP_PARAM;
		}

		/// <summary>
		/// 成功.
		/// </summary>
		protected override void DoSuccess()
		{
			// Row 0 is skipped as a header. Every later row must have at least two columns, read
			// as id and value.
			for (int i = 1; i < CsvList.Count; i++)
			{
				System.Collections.ArrayList list = GetList(i);

				int id = 0;
				// If the id does not parse, it stays 0, which falls in group 0, so no case matches
				// and the row is ignored.
				int.TryParse((string)list[0], out id);

				string v = (string)list[1];

				// Integer division picks the handler, for example 120005 / 1000 = 120, which goes
				// to Analyze120.
				int group = id / 1000;
				switch (group)
				{
					case 100:
						Analyze100(id, v);
						break;
					case 110:
						Analyze110(id, v);
						break;
					case 120:
						Analyze120(id, v);
						break;
					case 130:
						Analyze130(id, v);
						break;
					case 200:
						Analyze200(id, v);
						break;
					case 300:
						Analyze300(id, v);
						break;
				}
			}
		}

		/// <summary>
		/// 文字列を整数変換.
		/// </summary>
		int GetInt(string v)
		{
			int ret;
			// Text that does not parse becomes 0 instead of raising an error.
			if (int.TryParse(v, out ret))
			{
				return ret;
			}
			return 0;
		}

		/// <summary>
		/// 文字列をLong変換.
		/// </summary>
		long GetLong(string v)
		{
			long ret;
			// Same fallback as GetInt: text that does not parse becomes 0.
			if (long.TryParse(v, out ret))
			{
				return ret;
			}
			return 0;
		}

		/// <summary>
		/// 文字列から変換.
		/// </summary>
		bool GetBool(string v)
		{
			// Any nonzero integer is true. "0", an empty string and text that does not parse are
			// all false.
			if (GetInt(v) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 文字列からfloat変換.
		/// </summary>
		float GetCoef(string v)
		{
			float ret;
			// Unlike the other converters, this one returns 1 rather than 0 when the text does not
			// parse.
			if (float.TryParse(v, out ret))
			{
				return ret;
			}
			return 1;
		}

		void Analyze100(int id, string v)
		{
		}


		void Analyze110(int id, string v)
		{
			switch (id)
			{
				case 110000:
					// The raw string is stored without any conversion.
					NetBase.undefinedComparer = v;
					break;
			
				// GetBool makes "0" or text that does not parse false. GetFileName here and in
				// CsvFileUpdate reads the result on their next Load.
				case 110004:
					// VersionFileを利用するか.
					ServerParam.useVersionAboutBasicFile = GetBool(v);
					break;
				
				default:
					break;
			}
		}
		
		void Analyze120(int id, string v)
		{
            switch (id)
            {
                case 120000:
                    // The prefixes at 120000, 120001 and 120005 are stored as raw strings. Any
                    // other id in the 120 group is ignored.
                    ServerParam.databasePrefixOpen = v;
                    break;
                    
                case 120001:
                    ServerParam.databasePrefixReview = v;
                    break;

                case 120005:
                    ServerParam.databasePrefixDevelop = v;
                    break;

                default:
                    break;
            }
		}

		void Analyze130(int id, string v)
		{
			switch (id)
			{
				default:
					break;
			}
		}
		void Analyze200(int id, string v)
		{
			switch (id)
			{
				case 200000:
					// The red star rings of a continue.
					ServerInterface.ContinueCostState.Regist(new ServerContinueCost(ServerContinueCost.Type.SURFACE_RINGS, GetInt(v)));
					break;

				default:
					break;
			}
		}
		void Analyze300(int id, string v)
		{
			switch (id)
			{
				default:
					break;
			}
		}

	}
}
