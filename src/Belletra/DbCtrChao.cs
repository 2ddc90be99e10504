/*
 * Loads chao records from a packed byte range and answers lookups and availability checks. Each
 * chao keeps its ability and power-up pair lists plus level thresholds per day and per background
 * time. Make fills two dictionaries in step: one from id to DbChaoInfo, and one from id to the
 * record's position in the file. Date checks compare openDate and closeDate with the current Unix
 * time shifted by BelletraComponents.Instance.TimeDifference.
 */
using System.Collections.Generic;
using System.Text;
using Belletra;


namespace Belletra
{
	public class DbChaoInfo
	{
		private int[] m_days;
		private int[] m_bgTime;
		private DbCtrAbilityContent m_abilityList;
		private DbCtrAbilityContent m_powerupList;

		public DbChaoInfo(int id,
				   long openDate, long closeDate,
				   string contentString, string powerupString,
				   int[] days, int[] bgTime)
		{
			this.id = id;
			this.openDate = openDate;
			this.closeDate = closeDate;
			m_abilityList = new DbCtrAbilityContent(contentString);
			m_powerupList = new DbCtrAbilityContent(powerupString);
			// The day and background-time arrays are kept by reference, as passed in.
			m_days = days;
			m_bgTime = bgTime;
		}

		public int id { get; private set; }
		public long openDate { get; private set; }
		public long closeDate { get; private set; }

		public int abilityCount
		{
			get
			{
				return m_abilityList.Count;
			}
		}
		public int powerupCount
		{
			get
			{
				return m_powerupList.Count;
			}
		}

		public int GetAbilityId(int index)
		{
			return m_abilityList.GetKey(index);
		}

		public int GetAbilityGrade(int index)
		{
			return m_abilityList.GetValue(index);
		}

		public int GetPowerUpId(int index)
		{
			return m_powerupList.GetKey(index);
		}

		public int GetPowerUpGrade(int index)
		{
			return m_powerupList.GetValue(index);
		}

		public bool IsValidDayAndBgTime()
		{
			// A negative first day entry marks the record as unrestricted, and then both
			// IsValidFor methods return true.
			return (m_days[0] >= 0);
		}

		public bool IsValidForDay(int level, int day)
		{
			if ((day == -1) || (IsValidDayAndBgTime() == false))
			{
				// 全日対象のためステージレベル関係なしに出現可能
				// 指定無しの場合は無条件
				return true;
			}
			// Valid only when the threshold at that offset is positive and not above level: a
			// threshold of 3 passes at level 5 and fails at level 2, and 0 always fails.
			int offset = Constants.Day.GetOffset(day);
			return (m_days[offset] <= level) & (m_days[offset] > 0);
		}

		public bool IsValidForBgTime(int level, int bgTime)
		{
			if ((bgTime == -1) || (IsValidDayAndBgTime() == false))
			{
				// 指定無しの場合は無条件
				return true;
			}
			// bgTime indexes the four-entry array directly, while day first goes through
			// Constants.Day.GetOffset.
			return (m_bgTime[bgTime] <= level) & (m_bgTime[bgTime] > 0);
		}
	}

	public class DbCtrChao : DbCtrBase
	{
		private Dictionary<int, DbChaoInfo> mDic;
		/// <summary>
		/// Maps each id to its zero-based position among the records in file order; GetOrder reads
		/// it by id and GetId reads it by position.
		/// </summary>
		private Dictionary<int, int> m_orderDic;

		public DbCtrChao()
		{
			mDic = new Dictionary<int, DbChaoInfo>();
			m_orderDic = new Dictionary<int, int>();
		}

		public override void Clear()
		{
			mDic.Clear();
			m_orderDic.Clear();
		}

		// フォーマットからインスタンスクラスを作成する
		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			if (fileInfo == null) { return; }

			int chaoOrder = 0;

			int index = fileInfo.offset;
			while (index < fileInfo.end)	// for
			{
				int id = Utility.GetValueInt32(bytes, ref index);
				// Both dates are stored as 32-bit values and widened to long here.
				long openDate = Utility.GetValueInt32(bytes, ref index);
				long closeDate = Utility.GetValueInt32(bytes, ref index);

				// The 16-bit length counts bytes, not characters. Encoding.Unicode is UTF-16
				// little-endian, so a length of 8 decodes four characters, such as "1_20".
				int length = Utility.GetValueInt16(bytes, ref index);
				string contentString = System.Text.Encoding.Unicode.GetString(bytes, index, length);
				index += length;

				length = Utility.GetValueInt16(bytes, ref index);
				string powerupString = System.Text.Encoding.Unicode.GetString(bytes, index, length);
				index += length;

				// Seven day thresholds and four background-time thresholds follow the strings,
				// then seven 4-byte reserve values are skipped. Each record is therefore
				// 4+4+4+2+len+2+len+28+16+28 bytes.
				int[] days = new int[7];
				for (int i = 0; i < days.Length; i++)
                {
					days[i] = Utility.GetValueInt32(bytes, ref index);
				}

				int[] bgTime = new int[4];
				for (int i = 0; i < bgTime.Length; i++)
				{
					bgTime[i] = Utility.GetValueInt32(bytes, ref index);
				}

				for (var i = 0; i < 7; i++)	// Reserve
				{
					index += 4;
				}

				DbChaoInfo item = new DbChaoInfo(id, openDate, closeDate, contentString, powerupString, days, bgTime);
				// Dictionary.Add throws ArgumentException on a duplicate id, before the order
				// entry is added.
				mDic.Add(item.id, item);
				m_orderDic.Add(item.id, chaoOrder);

				++chaoOrder;
			}
		}
		// カオインデックスからDBカオインフォを取得する
		public DbChaoInfo GetDbChaoInfoByIndex(int index)
		{
			return GetDbChaoInfoById(Constants.MakeId(Constants.Type.ChaoIDStart, index));
		}

		public DbChaoInfo GetDbChaoInfoById(int id)
		{
			if (mDic.ContainsKey(id))
			{
				return mDic[id];
			}
			return null;
		}

		public int GetOrder(int id)
		{
			// An unknown id returns 0, the same value as the first record's order.
			if (m_orderDic.ContainsKey(id))
			{
				return m_orderDic[id];
			}
			return 0;
		}

		public int GetId(int index)
		{
			// Scans every entry in turn and returns 0 when no record sits at that position.
			foreach (var item in m_orderDic)
			{
				if (item.Value == index)
				{
					return item.Key;
				}
			}
			return 0;
		}

		public int GetEnableDateCount()
		{
			int count = 0;
			// Counts the records whose open/close period contains the shifted current time.
			long nowTime = Utility.GetCurrentUnixTime() + BelletraComponents.Instance.TimeDifference;
			foreach (var item in mDic)
			{
				DbChaoInfo info = item.Value;
				if (Utility.IsWithinPeriod(nowTime, info.openDate, info.closeDate))
				{
					count++;
				}
			}
			return count;
		}

		// 現在配布カオか
		public bool IsEnableDate(int id)
		{
			DbChaoInfo info = GetDbChaoInfoById(id);
			// Uses the same shifted current time as GetEnableDateCount.
			long nowTime = Utility.GetCurrentUnixTime() + BelletraComponents.Instance.TimeDifference;
			return Utility.IsWithinPeriod(nowTime, info.openDate, info.closeDate);
		}
	}

}
