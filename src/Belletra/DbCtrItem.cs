/*
 * Loads item records from a packed binary table into a dictionary keyed by item id. Make walks
 * fixed-size records from the entry's offset up to its end. Each record holds an id, an ability id
 * and an ability level as 32-bit integers, followed by unused reserve slots. GetDbItemInfoById
 * looks records up by id.
 */
using System.Collections.Generic;

namespace Belletra
{
	public class DbItemInfo
	{
		public int id{ get; private set; }
		public int abilityId{ get; private set; }
		public int abilityLv{ get; private set; }

		public DbItemInfo(int id, int abilityId, int abilityLv)
		{
			this.id = id;
			this.abilityId = abilityId;
			this.abilityLv = abilityLv;
		}
	}

	public class DbCtrItem : DbCtrBase
	{
		/// <summary>
		/// Filled only by Make. Add rejects a repeated id, so Clear must run before the same data
		/// is loaded again.
		/// </summary>
		private Dictionary<int, DbItemInfo>	mDic;


		//---------------------------------------------------------------------
		// インスタンス生成
		//---------------------------------------------------------------------
		public DbCtrItem()
		{
			mDic = new Dictionary<int, DbItemInfo>();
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
                // アイテムのID
                int id = Utility.GetValueInt32(bytes, ref offset);
               
                // 効果付与の能力ID
                int abilityId = Utility.GetValueInt32(bytes, ref offset);

                // 効果付与能力のLv
				int abilityLv = Utility.GetValueInt32(bytes, ref offset);

                // 以下、未使用
                for (int i = 0; i < DbItem.ReserveCount; i++) {
                    // Each reserve slot is four bytes and is skipped so the next record starts at
                    // the right position. With a ReserveCount of 2, a record would be 3*4 + 2*4 =
                    // 20 bytes.
                    offset += 4;
                }

                // 辞書型なのでＩＤキーに情報を保存
                DbItemInfo info = new DbItemInfo(id, abilityId, abilityLv);
				mDic.Add(info.id, info);
			}
		}
	    
		//---------------------------------------------------------------------
		// 指定ＩＤのアイテム情報を取得
		//---------------------------------------------------------------------
		public DbItemInfo GetDbItemInfoById(int id)
		{
			if (mDic != null) {
				if (mDic.ContainsKey(id)) {
					return mDic[id];
				}
			}
			// Unknown ids give null rather than throwing, so callers must check the result.
			return null;
		}
	}
}
