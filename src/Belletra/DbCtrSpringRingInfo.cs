/*
 * Loads spring ring records from a packed binary table into a dictionary keyed by id. Each record
 * is two 32-bit integers, an id and a ring count, with no reserve slots. Lookups go through
 * IsExistInfo, so a missing key gives null.
 */
using System.Collections.Generic;

namespace Belletra
{
	public class DbSpringRingInfo
	{
		public int id{ get; private set; }
		
		public int count{ get; private set; }
		
		public DbSpringRingInfo(int id, int count)
		{
			this.id = id;
			this.count = count;
		}
	}

	public class DbCtrSpringRings : DbCtrBase
	{
		private Dictionary<int, DbSpringRingInfo>	mDic;

		//---------------------------------------------------------------------
		// インスタンス生成
		//---------------------------------------------------------------------
		public DbCtrSpringRings()
		{
			mDic = new Dictionary<int, DbSpringRingInfo>();
		}

		//---------------------------------------------------------------------
		// クリア
		//---------------------------------------------------------------------
		public override void Clear()
		{
			mDic.Clear();
		}

		//---------------------------------------------------------------------
		// 作成
		//---------------------------------------------------------------------
		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			if (fileInfo == null) {
				return;
			}
			int offset = fileInfo.offset;

			// データの数だけデータ作成
			while (offset < fileInfo.end) {
                // ＩＤ
                int id = Utility.GetValueInt32(bytes, ref offset);
                // 飛び出すリング数
                int ringCount = Utility.GetValueInt32(bytes, ref offset);
		    	// リストにデータ追加
				DbSpringRingInfo info = new DbSpringRingInfo(id, ringCount);
				// Add throws on a repeated id, so Clear must come before reloading the same data.
				mDic.Add(info.id, info);
			}
		}
		
		/// <summary>
		/// Returns null for keys that were not loaded.
		/// </summary>
		public DbSpringRingInfo GetDbSpringRingInfo(int key)
		{
			if (IsExistInfo(key)) {
				return mDic[key];
			}
			return null;
		}
		
		public bool IsExistInfo(int key)
		{
			if (mDic != null) {
				if (mDic.ContainsKey(key)) {
					return true;
				}
			}
			return false;
		}
		
		public int GetDataCount()
		{
			if (mDic != null) {
				return mDic.Count;
			}
			// -1 marks that there is no dictionary at all, as distinct from 0, which means loaded
			// but empty.
			return -1;
		}
	}
}
