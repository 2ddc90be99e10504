/*
 * Reads fixed-size daily mission records from a packed byte range into DbDailyMissionInfo objects
 * keyed by id, each with a period, a type and a needs value. Lookups return null for an unknown
 * id, and IsExistInfoById lets callers check first.
 */
using System.Collections.Generic;
using Belletra;


namespace Belletra
{
	public class DbDailyMissionInfo
	{
		public DbDailyMissionInfo(int id, short period, short type, int needs)
		{
			this.id = id;
			this.period = period;
			this.type = type;
			this.needs = needs;
		}

		public int id { get; private set; }
		public short period { get; private set; }
		public short type { get; private set; }
		public int needs { get; private set; }
	}

	public class DbCtrDailyMission : DbCtrBase
	{
		private Dictionary<int, DbDailyMissionInfo> mDic;

		public DbCtrDailyMission()
		{
			mDic = new Dictionary<int, DbDailyMissionInfo>();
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
				short period = Utility.GetValueInt16(bytes, ref index);
				short type = Utility.GetValueInt16(bytes, ref index);
				// Each record is 32 bytes: id (4), period (2), type (2), needs (4), and five
				// skipped 4-byte reserve values.
				int needs = Utility.GetValueInt32(bytes, ref index);

				// リザーブ
				for(int i = 0; i < 5; i++ )
				{
					index += 4;
				}

				DbDailyMissionInfo item = new DbDailyMissionInfo(id, period, type, needs);
				// Dictionary.Add throws ArgumentException when an id appears twice.
				mDic.Add(item.id, item);
			}
		}

		public DbDailyMissionInfo GetDbDailyMissionInfoById(int id)
		{
			// Checking first means an unknown id yields null instead of a KeyNotFoundException.
			if (IsExistInfoById(id))
			{
				return mDic[id];
			}
			return null;
		}

		public bool IsExistInfoById(int id)
		{
			if (mDic != null)
			{
				if (mDic.ContainsKey(id))
				{
					return true;
				}
			}
			return false;
		}
	}
}
