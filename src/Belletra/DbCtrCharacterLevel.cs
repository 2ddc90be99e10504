/*
 * Holds per-level character data and loads it from a packed byte range into a table keyed by
 * character id and then by level, tracking each character's highest level. Each level carries a
 * score bonus, a ring bonus, and two pair lists parsed by DbCtrAbilityContent: one for abilities
 * and one for badges. Make has to run before lookups, and Clear empties both the level table and
 * the max-level table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Belletra;


namespace Belletra
{
	public class DbCharacterLevelInfo
	{
		private DbCtrAbilityContent m_abilityList;
		private DbCtrAbilityContent m_badgeList;

		public DbCharacterLevelInfo(int level, int scoreBonus, int ringBonus, string contentString, string badgeString)
		{
			this.level = level;
			this.scoreBonus = scoreBonus;
			this.ringBonus = ringBonus;
			m_abilityList = new DbCtrAbilityContent(contentString);
			m_badgeList = new DbCtrAbilityContent(badgeString);
		}

		public int level { get; private set; }
		public int scoreBonus { get; private set; }
		public int ringBonus { get; private set; }

		public int abilityCount
		{
			get
			{
				return m_abilityList.Count;
			}
		}

		public int badgeCount
		{
			get
			{
				return m_badgeList.Count;
			}
		}

		public int GetAbilityId(int index)
		{
			return m_abilityList.GetKey(index);
		}

		public int GetAbilityLevel(int index)
		{
			return m_abilityList.GetValue(index);
		}

		public int GetBadgeId(int index)
		{
			return m_badgeList.GetKey(index);
		}

		public int GetBadgeLevel(int index)
		{
			return m_badgeList.GetValue(index);
		}

		public bool EqualsAbility(DbCharacterLevelInfo info)
        {
			// Compares the pair lists by position through DbCtrAbilityContent.Equals, so the same
			// pairs in a different order count as different.
			return m_abilityList.Equals(info.m_abilityList);
        }

		public bool EqualsBadge(DbCharacterLevelInfo info)
		{
			return m_badgeList.Equals(info.m_badgeList);
		}
	}

	public class DbCtrCharacterLevel : DbCtrBase
	{
		private Dictionary<int, Dictionary<int, DbCharacterLevelInfo>> mDic;
		/// <summary>
		/// The highest level seen for each character id; only Make fills it.
		/// </summary>
		private Dictionary<int, int> mDicMaxLevel;

		public DbCtrCharacterLevel()
		{
			mDic = new Dictionary<int, Dictionary<int, DbCharacterLevelInfo>>();
			mDicMaxLevel = new Dictionary<int, int>();
		}

		public override void Clear()
		{
			mDic.Clear();
			mDicMaxLevel.Clear();
		}

		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			if (fileInfo == null) { return; }

			// beforeId starts at -1 so the first record gets a new inner dictionary; only adjacent
			// records with the same id share a dictionary.
			int beforeId = -1;
			Dictionary<int, DbCharacterLevelInfo> dicLevel = null;
			int levelMax = 0;
			int index = fileInfo.offset;
			while (index < fileInfo.end)
			{
				int id = Utility.GetValueInt32(bytes, ref index);
				if (beforeId != id)
				{
					beforeId = id;
					dicLevel = new Dictionary<int, DbCharacterLevelInfo>();
					mDic[id] = dicLevel;

					// levelMax resets for each new id, so each character's maximum is tracked
					// separately.
					levelMax = 0;
				}

				// A record holds a 4-byte id, a 2-byte level, 4-byte scoreBonus and ringBonus,
				// then two strings. Each string has a 16-bit byte count in front and is decoded as
				// UTF-16.
				int level = Utility.GetValueInt16(bytes, ref index);
				int scoreBonus = Utility.GetValueInt32(bytes, ref index);
				int ringBonus = Utility.GetValueInt32(bytes, ref index);

				int length = Utility.GetValueInt16(bytes, ref index);
				string contentString = System.Text.Encoding.Unicode.GetString(bytes, index, length);
				index += length;

				length = Utility.GetValueInt16(bytes, ref index);
				string badgeString = System.Text.Encoding.Unicode.GetString(bytes, index, length);
				index += length;

				DbCharacterLevelInfo level_info = new DbCharacterLevelInfo(level, scoreBonus, ringBonus, contentString, badgeString);

				dicLevel[level] = level_info;

				// Levels read in the order 1, 3, 2 leave a maximum of 3. A character whose levels
				// are all 0 or below gets no entry here.
				if (levelMax < level)
				{
					mDicMaxLevel[id] = level;
					levelMax = level;
				}
			}
		}

		public DbCharacterLevelInfo GetDbCharacterLevelInfoByIndex(int index, int level)
		{
			return GetDbCharacterLevelInfoById(Constants.MakeId(Constants.ItemType.characters, index), level);
		}

		public DbCharacterLevelInfo GetDbCharacterLevelInfoById(int id, int level)
		{
			if (mDic != null)
			{
				if (mDic.ContainsKey(id))
				{
					Dictionary<int, DbCharacterLevelInfo> dicLevel = mDic[id];

					if (dicLevel.ContainsKey(level))
					{
						return dicLevel[level];
					}
				}
			}
			return null;
		}

		public int GetDbCharacterMaxLevelByIndex(int index)
		{
			return GetDbCharacterMaxLevelById(Constants.MakeId(Constants.ItemType.characters, index));
		}

		public int GetDbCharacterMaxLevelById(int id)
		{
			// The indexer throws KeyNotFoundException for an id with no recorded maximum, unlike
			// the level lookup, which returns null.
			return mDicMaxLevel[id];
		}
	}
}
