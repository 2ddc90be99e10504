/*
 * Parses underscore-separated strings into ordered integer pairs, holds per-level ability values,
 * and loads those values grouped by ability id and level. DbCtrAbilityContent is built from
 * strings that the other tables read out of packed data. DbCtrAbilityLevel.Make reads fixed-size
 * binary records into a two-level dictionary, and its lookup methods return a DbAbilityLevelInfo
 * or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belletra;


namespace Belletra
{
	public class DbCtrAbilityContent
	{
		/// <summary>
		/// The pairs stay in parsed order because GetKey, GetValue and Equals all work by position.
		/// </summary>
		private List<KeyValuePair<int, int>> m_list;

		public DbCtrAbilityContent()
		{
			m_list = new List<KeyValuePair<int, int>>();
		}

		public DbCtrAbilityContent(string contentString)
		{
			// Analyze assigns m_list, so this constructor needs no separate initialization.
			Analyze(contentString);
		}

		public void Analyze(string contentString)
		{
			// Split keeps empty parts, so an empty string gives one empty part and falls into the
			// empty-list case below.
			String[] split = contentString.Split('_');

			// Key Value がセットで入る
			if (split.Length < 2)
			{
				m_list = new List<KeyValuePair<int, int>>();
				return;
			}

			// Parts are taken two at a time: "3_1_5_2" yields (3,1) and (5,2). Each part must
			// parse as an integer, and int.Parse throws FormatException otherwise.
			m_list = new List<KeyValuePair<int, int>>(split.Length / 2);
			for (int i = 0; i < split.Length; i += 2)
			{
				int key = int.Parse(split[i]);
				int value = int.Parse(split[i + 1]);
				m_list.Add(new KeyValuePair<int, int>(key, value));
			}
		}

		public int GetKey(int index)
		{
			// Any out-of-range index, including a negative one, returns 0, so a caller cannot tell
			// a missing entry from a stored 0.
			if (0 <= index && m_list.Count > index)
			{
				return m_list[index].Key;
			}

			// 要素が無い時は0を返す（getterなので）
			return 0;
		}

		public int GetValue(int index)
		{
			// Same bounds rule as GetKey: an index out of range yields 0.
			if (0 <= index && m_list.Count > index)
			{
				return m_list[index].Value;
			}

			// 要素が無い時は0を返す（getterなので）
			return 0;
		}

		public int Count
		{
			get
			{
				return m_list.Count;
			}
		}

		/// <summary>
		/// This is an overload, not an override of object.Equals(object), so it is picked only when
		/// the argument's static type is DbCtrAbilityContent. The comparison is by position:
		/// (1,2),(3,4) does not equal (3,4),(1,2).
		/// </summary>
		public bool Equals(DbCtrAbilityContent content)
		{
			if (m_list.Count != content.m_list.Count)
            {
				return false;
			}
			for (int i = 0; i < m_list.Count; i++)
			{
				if ((m_list[i].Key != content.m_list[i].Key) | (m_list[i].Value != content.m_list[i].Value))
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Per-level content values for one ability; every property is set once by the constructor and
	/// has a private setter.
	/// </summary>
	public class DbAbilityLevelInfo
	{
		public DbAbilityLevelInfo(int level,
								int contMin, int contS, int contM, int contL, int contMax,
								int contItem, int contBadge,
								int contSonic, int contTails, int contKnuckles, int contAmy, int contShadow, int contBlaze, int contSilver,
								int contRev1, int contRev2, int contRev3, int contRev4, int contRev5)
		{
			this.level = level;
			this.contentMinimum = contMin;
			this.contentSmall = contS;
			this.contentMedium = contM;
			this.contentLarge = contL;
			this.contentMaximum = contMax;
			this.contentItem = contItem;
			this.contentBadge = contBadge;
			this.contentSonic = contSonic;
			this.contentTails = contTails;
			this.contentKnuckles = contKnuckles;
			this.contentAmy = contAmy;
			this.contentShadow = contShadow;
			this.contentBlaze = contBlaze;
			this.contentSilver = contSilver;
			this.contentReserve1 = contRev1;
			this.contentReserve2 = contRev2;
			this.contentReserve3 = contRev3;
			this.contentReserve4 = contRev4;
			this.contentReserve5 = contRev5;
		}

		public int level { get; private set; }
		public int contentMinimum { get; private set; }
		public int contentSmall { get; private set; }
		public int contentMedium { get; private set; }
		public int contentLarge { get; private set; }
		public int contentMaximum { get; private set; }
		public int contentItem { get; private set; }
		public int contentBadge { get; private set; }
		public int contentSonic { get; private set; }
		public int contentTails { get; private set; }
		public int contentKnuckles { get; private set; }
		public int contentAmy { get; private set; }
		public int contentShadow { get; private set; }
		public int contentBlaze { get; private set; }
		public int contentSilver { get; private set; }
		public int contentReserve1 { get; private set; }
		public int contentReserve2 { get; private set; }
		public int contentReserve3 { get; private set; }
		public int contentReserve4 { get; private set; }
		public int contentReserve5 { get; private set; }
	}

	public class DbCtrAbilityLevel : DbCtrBase
	{
		/// <summary>
		/// The outer key is the ability id and the inner key is the level.
		/// </summary>
		private Dictionary<int, Dictionary<int, DbAbilityLevelInfo>> mDic;

		public DbCtrAbilityLevel()
		{
			mDic = new Dictionary<int, Dictionary<int, DbAbilityLevelInfo>>();
		}

		public override void Clear()
		{
			mDic.Clear();
		}

		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			if (fileInfo == null) { return; }

			// beforeId starts at -1 so that the first record always opens a new inner dictionary.
			int beforeId = -1;
			Dictionary<int,DbAbilityLevelInfo> dicLevel = null;
			int index = fileInfo.offset;
			while (index < fileInfo.end)
			{
				int id = Utility.GetValueInt32(bytes, ref index);

				// Records are grouped only when adjacent. A new run of an id replaces mDic[id]
				// with a fresh dictionary, so levels from an earlier, non-adjacent run of the same
				// id are dropped.
				if (beforeId != id)
				{
					beforeId = id;
					dicLevel = new Dictionary<int, DbAbilityLevelInfo>();
					mDic[id] = dicLevel;
				}

				// Each record is 82 bytes: a 4-byte id, a 2-byte level and nineteen 4-byte content
				// values, read in the order the constructor expects.
				int level = Utility.GetValueInt16(bytes, ref index);
				int contMin = Utility.GetValueInt32(bytes, ref index);
				int contS = Utility.GetValueInt32(bytes, ref index);
				int contM = Utility.GetValueInt32(bytes, ref index);
				int contL = Utility.GetValueInt32(bytes, ref index);
				int contMax = Utility.GetValueInt32(bytes, ref index);
				int contItem = Utility.GetValueInt32(bytes, ref index);
				int contBadge = Utility.GetValueInt32(bytes, ref index);
				int contSonic = Utility.GetValueInt32(bytes, ref index);
				int contTails = Utility.GetValueInt32(bytes, ref index);
				int contKnuckles = Utility.GetValueInt32(bytes, ref index);
				int contAmy = Utility.GetValueInt32(bytes, ref index);
				int contShadow = Utility.GetValueInt32(bytes, ref index);
				int contBlaze = Utility.GetValueInt32(bytes, ref index);
				int contSilver = Utility.GetValueInt32(bytes, ref index);
				int contRev1 = Utility.GetValueInt32(bytes, ref index);
				int contRev2 = Utility.GetValueInt32(bytes, ref index);
				int contRev3 = Utility.GetValueInt32(bytes, ref index);
				int contRev4 = Utility.GetValueInt32(bytes, ref index);
				int contRev5 = Utility.GetValueInt32(bytes, ref index);

				DbAbilityLevelInfo level_info = new DbAbilityLevelInfo(level,
															contMin, contS, contM, contL, contMax,
															contItem, contBadge,
															contSonic, contTails, contKnuckles, contAmy, contShadow, contBlaze, contSilver,
															contRev1, contRev2, contRev3, contRev4, contRev5);

				// The indexer overwrites, so if a level repeats within one run, the last record
				// wins.
				dicLevel[level] = level_info;
			}
		}

		public DbAbilityLevelInfo GetDbAbilityLevelInfoByIndex(int index, int level)
		{
			// The ability id is built with Constants.MakeId from the fixed value 80 and the index,
			// the same rule DbCtrAbility uses.
			return GetDbAbilityLevelInfoById(Constants.MakeId(80, index), level);
		}

		public DbAbilityLevelInfo GetDbAbilityLevelInfoById(int id, int level)
		{
			// Returns null when either the id or the level is absent.
			if (mDic != null)
			{
				if (mDic.ContainsKey(id))
				{
					Dictionary<int, DbAbilityLevelInfo> dicLevel = mDic[id];

					if (dicLevel.ContainsKey(level))
					{
						return dicLevel[level];
					}
				}
			}
			return null;
		}
	}
}
