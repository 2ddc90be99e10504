/*
 * Loads 3x3 road patterns from a packed binary table into a dictionary keyed by pattern id. Each
 * record is a 32-bit id, then nine single-byte cells, then one-byte reserve slots. The cells are
 * read row by row from the upper to the lower row, and left to right within a row.
 * DbRoadPatternInfo stores the cells in that same order in one array, and its named properties
 * index into it.
 */
using System.Collections.Generic;

namespace Belletra
{
	public class DbRoadPatternInfo
	{
		public int id{ get; private set; }
		
		public int[] array{ get; private set; }
		
		/// <summary>
		/// Cells are stored row-major, so a cell's index is row*3 + column. The middle row's right
		/// column is 1*3 + 2 = 5, which mr reads.
		/// </summary>
		public int ul { get { return array[0]; } }
		public int um { get { return array[1]; } }
		public int ur { get { return array[2]; } }
		public int ml { get { return array[3]; } }
		public int mm { get { return array[4]; } }
		public int mr { get { return array[5]; } }
		public int ll { get { return array[6]; } }
		public int lm { get { return array[7]; } }
		public int lr { get { return array[8]; } }

		public DbRoadPatternInfo(int id, int ul, int um, int ur, int ml, int mm, int mr, int ll, int lm, int lr)
		{
			this.id = id;
			
			// This parameter order must match both the read order in Make and the indices used by
			// the properties above.
			array = new int[]{ ul, um, ur, ml, mm, mr, ll, lm, lr };
		}
	}

	public class DbCtrRoadPattern : DbCtrBase
	{
		private Dictionary<int, DbRoadPatternInfo>	mDic;

		//---------------------------------------------------------------------
		// インスタンス生成
		//---------------------------------------------------------------------
		public DbCtrRoadPattern()
		{
			mDic = new Dictionary<int, DbRoadPatternInfo>();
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
                // パターンＩＤ
                int id = Utility.GetValueInt32(bytes, ref offset);

                // パターン上・中・下段、左・中・右列
                int ul = Utility.GetValueByte(bytes, ref offset);
				int um = Utility.GetValueByte(bytes, ref offset);
				int ur = Utility.GetValueByte(bytes, ref offset);
				int ml = Utility.GetValueByte(bytes, ref offset);
				int mm = Utility.GetValueByte(bytes, ref offset);
				int mr = Utility.GetValueByte(bytes, ref offset);
				int ll = Utility.GetValueByte(bytes, ref offset);
				int lm = Utility.GetValueByte(bytes, ref offset);
				int lr = Utility.GetValueByte(bytes, ref offset);
                // 以下、未使用
				for (int i = 0; i < DbRoadPattern.ReserveCount; i++) {
					// Reserve slots here are one byte each, unlike the four-byte slots of the
					// other tables.
					offset += 1;
				}
	    		// リストにデータ追加
				DbRoadPatternInfo info = new DbRoadPatternInfo(id, ul, um, ur, ml, mm, mr, ll, lm, lr);
				// Add throws on a repeated pattern id, so Make expects unique ids and an empty
				// dictionary.
				mDic.Add(info.id, info);
			}
		}
		
		public DbRoadPatternInfo GetDbRoadPatternInfoById(int id)
		{
			if (IsExistInfoById(id)) {
				return mDic[id];
			}
			return null;
		}
		
		public bool IsExistInfoById(int id)
		{
			if (mDic != null) {
				if (mDic.ContainsKey(id)) {
					return true;
				}
			}
			return false;
		}
	}
}
