/*
 * Reads fixed-size character records from a packed byte range into DbCharacterInfo objects keyed
 * by id, each holding an open date and a close date. Lookups go by id, or by an index turned into
 * an id with Constants.MakeId and Constants.ItemType.characters; an unknown id gives null.
 */
using System.Collections.Generic;
using Belletra;


namespace Belletra
{
	public class DbCharacterInfo
	{
		public DbCharacterInfo(int id, long openDate, long closeDate)
		{
			this.id = id;
			this.openDate = openDate;
			this.closeDate = closeDate;
		}

		public int id { get; private set; }
		public long openDate { get; private set; }
		public long closeDate { get; private set; }
	}

	public class DbCtrCharacter : DbCtrBase
	{
		private Dictionary<int, DbCharacterInfo> mDic;

		public DbCtrCharacter()
		{
			mDic = new Dictionary<int, DbCharacterInfo>();
		}

		public override void Clear()
		{
			mDic.Clear();
		}

		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			if (fileInfo == null) { return; }

			int index = fileInfo.offset;
			while (index < fileInfo.end)	// for
			{
				int id = Utility.GetValueInt32(bytes, ref index);
				// Dates are stored as 32-bit values in the data and widened to long here.
				long openDate = Utility.GetValueInt32(bytes, ref index);
				long closeDate = Utility.GetValueInt32(bytes, ref index);

				// リザーブ
				for(int i = 0; i< DbCharacter.ReserveCount; i++ )
				{
					// Skips DbCharacter.ReserveCount (10) reserve values of 4 bytes each, so every
					// record is 12 + 40 = 52 bytes.
					index += 4;
				}

				DbCharacterInfo item = new DbCharacterInfo(id, openDate, closeDate);
				// Dictionary.Add throws ArgumentException when an id appears twice.
				mDic.Add(item.id, item);
			}
		}

		public DbCharacterInfo GetDbCharacterInfoByIndex(int index)
		{
			return GetDbCharacterInfoById(Constants.MakeId(Constants.ItemType.characters, index));
		}

		public DbCharacterInfo GetDbCharacterInfoById(int id)
		{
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
