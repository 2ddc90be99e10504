/*
 * Parses packed ability records from a byte range into DbAbilityInfo objects keyed by id, and
 * answers lookups by id or by index. Make has to run before the getters return anything, and Clear
 * empties the table before a reload.
 */
using System.Collections.Generic;
using Belletra;


namespace Belletra
{
	public class DbAbilityInfo
	{
		public DbAbilityInfo(int id, int paramType)
		{
			this.id        = id;
            this.paramType = paramType;
		}

		public int id { get; private set; }
		/// <summary>
		/// 必要パラメータタイプ
		/// </summary>
		public int paramType { get; private set; }
		public bool isExistParam
        {
			get
			{
				// Any nonzero paramType counts as present: 3 gives true and 0 gives false.
				return paramType != 0;
			}
        }
	}

	public class DbCtrAbility : DbCtrBase
	{
		private Dictionary<int, DbAbilityInfo> mDic;

		public DbCtrAbility()
		{
			mDic = new Dictionary<int, DbAbilityInfo>();
		}

		public override void Clear()
		{
			mDic.Clear();
		}

		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			if (fileInfo == null) { return; }

			// Each record is 28 bytes: id (4), paramType (4), then DbAbility.ReserveCount (5)
			// reserve values of 4 bytes that are skipped. Reading stops once index reaches
			// fileInfo.end.
			int index = fileInfo.offset;
			while (index < fileInfo.end)	// for
			{
				int id = Utility.GetValueInt32(bytes, ref index);
				int paramType = Utility.GetValueInt32(bytes, ref index);	//!< 必要パラメータタイプ
				
				// リザーブ
				for(int i = 0; i < DbAbility.ReserveCount; i++ )
				{
					index += 4;
				}

				DbAbilityInfo item = new DbAbilityInfo(id, paramType);
				// Dictionary.Add throws ArgumentException if the same id appears twice in the
				// data.
				mDic.Add(item.id, item);
			}
		}

		public DbAbilityInfo GetDbAbilityInfoByIndex(int index)
		{
			// The id is built by Constants.MakeId from the fixed value 80 and the index, then
			// looked up like any other id.
			return GetDbAbilityInfoById(Constants.MakeId(80, index));
		}

		public DbAbilityInfo GetDbAbilityInfoById(int id)
		{
			// An unknown id returns null rather than throwing.
			if (mDic != null)
			{
				if (mDic.ContainsKey(id))
				{
					return mDic[id];
				}
			}
			return null;
		}
	}
}
