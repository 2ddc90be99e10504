namespace Belletra
{
	/// <summary>
	/// Answers the screens' questions about the game's data: from the packed database (DbManager),
	/// the player's state on the server (ServerInterface) and the string table (LanguageStrings).
	/// </summary>
	public class DataMediator
	{
		/// <summary>
		/// The name of whatever the id stands for (item, chao, character...): the string "ITEM_"
		/// and the id in six digits.
		/// </summary>
		public static string GetNameById(int id)
		{
			return LanguageStrings.First.GetString(string.Format("ITEM_{0:D6}", id));
		}

		/// <summary>
		/// What the id's item does, in a sentence: the string "ITEM_EXP_" and the id in six digits.
		/// </summary>
		public static string GetItemExpById(int id)
		{
			return LanguageStrings.First.GetString(string.Format("ITEM_EXP_{0:D6}", id));
		}

		/// <summary>
		/// The name of a badge (an id of type 14), named as any id is.
		/// </summary>
		public static string GetBadgeNameById(int id)
		{
			return GetNameById(id);
		}

		/// <summary>
		/// The message that the player got num of the id.
		/// </summary>
		public static string MakeAcquiredMessage(int id, int num)
		{
			return string.Format(LanguageStrings.First.GetString("DIALOG_GET_REWARD"), GetNameById(id), num);
		}

		/// <summary>
		/// The chao the player has set as leader, 0 for none.
		/// </summary>
		public static int GetOwnChaoLeaderId()
		{
			return ServerInterface.PlayerState.m_mainChaoId;
		}

		/// <summary>
		/// The chao the player has set as support, 0 for none.
		/// </summary>
		public static int GetOwnChaoSubId()
		{
			return ServerInterface.PlayerState.m_subChaoId;
		}

		/// <summary>
		/// The friend's chao the player has rented for the next run, 0 for none: none here, as the
		/// rental page that rents one is not in this build.
		/// </summary>
		public static int GetOwnChaoRentalId()
		{
			return 0;
		}

		/// <summary>
		/// The slots of the chao that go with the player in a run, in the results' order.
		/// </summary>
		public class BANK_CHAO_INDEX
		{
			public const int CHAO_01 = 0;	// the leader
			public const int CHAO_02 = 1;	// the support
			public const int CHAO_03 = 2;	// the rented
		}

		/// <summary>
		/// The level and rarity of the chao in each slot, as the player's chao list gives them; 0
		/// for an empty slot or a chao the list lacks.
		/// </summary>
		public static int GetOwnChaoLeaderLevel()
		{
			return GetOwnChaoLevelById(GetOwnChaoLeaderId());
		}

		public static int GetOwnChaoLeaderRarity()
		{
			return GetOwnChaoRarityById(GetOwnChaoLeaderId());
		}

		public static int GetOwnChaoSubLevel()
		{
			return GetOwnChaoLevelById(GetOwnChaoSubId());
		}

		public static int GetOwnChaoSubRarity()
		{
			return GetOwnChaoRarityById(GetOwnChaoSubId());
		}

		public static int GetOwnChaoRentalLevel()
		{
			return GetOwnChaoLevelById(GetOwnChaoRentalId());
		}

		public static int GetOwnChaoRentalRarity()
		{
			return GetOwnChaoRarityById(GetOwnChaoRentalId());
		}

		private static int GetOwnChaoLevelById(int id)
		{
			ServerChaoState state = ServerInterface.PlayerState.ChaoStateById(id);
			return (state != null) ? state.Level : 0;
		}

		private static int GetOwnChaoRarityById(int id)
		{
			ServerChaoState state = ServerInterface.PlayerState.ChaoStateById(id);
			return (state != null) ? state.Rarity : 0;
		}

		/// <summary>
		/// Whether the player's chao of the id has reached its top level.
		/// </summary>
		public static bool GetOwnChaoIsMaxLevelById(int id)
		{
			ServerChaoState state = ServerInterface.PlayerState.ChaoStateById(id);
			return state != null && state.Status == ServerChaoData.ChaoStatus.MaxLevel;
		}

		/// <summary>
		/// The level of the player's character of the index (its id less the type part); 0 for a
		/// character the player state does not list.
		/// </summary>
		public static int GetOwnCharacterLevelByIndex(int index)
		{
			ServerCharacterState state = ServerInterface.PlayerState.m_characterStates.Find(
				character => Constants.GetIdIndex(character.Id) == index);
			return (state != null) ? state.Level : 0;
		}

		/// <summary>
		/// The level of the player's character of the id.
		/// </summary>
		public static int GetOwnCharacterLevelById(int id)
		{
			return GetOwnCharacterLevelByIndex(Constants.GetIdIndex(id));
		}

		/// <summary>
		/// The top level of the character of the index in the database; 0 when it has no levels
		/// there.
		/// </summary>
		public static int GetCharacterMaxLevelByIndex(int index)
		{
			DbCtrCharacterLevel levels = DbManager.Instance.GetDbCtrCharacterLevel();
			return (levels.GetDbCharacterLevelInfoByIndex(index, 1) != null) ? levels.GetDbCharacterMaxLevelByIndex(index) : 0;
		}

		/// <summary>
		/// The chao's rarity as the server gives it in the player's chao list; -1, which shows no
		/// rarity, for a chao the list lacks.
		/// </summary>
		public static int GetChaoRarityById(int id)
		{
			ServerChaoState state = ServerInterface.PlayerState.ChaoStateById(id);
			return (state != null) ? state.Rarity : -1;
		}

		public static string GetChaoNameById(int id)
		{
			return GetNameById(id);
		}

		/// <summary>
		/// The id of the chao's ability at index, 0 when it has none there.
		/// </summary>
		public static int GetChaoAbilityIdById(int chaoId, int index)
		{
			DbChaoInfo info = DbManager.Instance.GetDbCtrChao().GetDbChaoInfoById(chaoId);
			return (info != null) ? info.GetAbilityId(index) : 0;
		}

		/// <summary>
		/// The id of the chao's power-up ability at index, 0 when it has none there.
		/// </summary>
		public static int GetChaoPowerUpIdById(int chaoId, int index)
		{
			DbChaoInfo info = DbManager.Instance.GetDbCtrChao().GetDbChaoInfoById(chaoId);
			return (info != null) ? info.GetPowerUpId(index) : 0;
		}

		/// <summary>
		/// The text of a chao's ability at the chao's level, with its value; empty when the chao
		/// does not have it or the data holds no value for that level.
		/// </summary>
		public static string GetAbilityProcessExplanationById(int abilityId, int chaoId, int level)
		{
			DbChaoInfo info = DbManager.Instance.GetDbCtrChao().GetDbChaoInfoById(chaoId);
			if (info == null)
			{
				return string.Empty;
			}
			for (int i = 0; i < info.abilityCount; i++)
			{
				if (info.GetAbilityId(i) == abilityId)
				{
					return MakeExplanation(abilityId, info.GetAbilityGrade(i), level);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// The text of a chao's power-up ability at the chao's power-up level, with its value; empty
		/// when the chao does not have it or the data holds no value for that level.
		/// </summary>
		public static string GetChaoPowerUpProcessExplanationById(int abilityId, int chaoId, int powerUpLevel)
		{
			DbChaoInfo info = DbManager.Instance.GetDbCtrChao().GetDbChaoInfoById(chaoId);
			if (info == null)
			{
				return string.Empty;
			}
			for (int i = 0; i < info.powerupCount; i++)
			{
				if (info.GetPowerUpId(i) == abilityId)
				{
					return MakeExplanation(abilityId, info.GetPowerUpGrade(i), powerUpLevel);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Whether the chao's power-up shows the icon of the day (1 to 7): only a chao whose
		/// appearance depends on the day, and which appears that day at the level.
		/// </summary>
		public static bool IsDisplayChaoPowerUpForDayById(int chaoId, int level, int day)
		{
			DbChaoInfo info = DbManager.Instance.GetDbCtrChao().GetDbChaoInfoById(chaoId);
			return info != null && info.IsValidDayAndBgTime() && info.IsValidForDay(level, day);
		}

		/// <summary>
		/// Whether the chao's power-up shows the icon of the background time (0 to 3), as for the
		/// day.
		/// </summary>
		public static bool IsDisplayChaoPowerUpForBgTimeById(int chaoId, int level, int bgTime)
		{
			DbChaoInfo info = DbManager.Instance.GetDbCtrChao().GetDbChaoInfoById(chaoId);
			return info != null && info.IsValidDayAndBgTime() && info.IsValidForBgTime(level, bgTime);
		}

		/// <summary>
		/// The ability's text ("ABILITY_" and its id) with the value of the level for the grade: 1
		/// is the smallest value of the level's row, 5 the largest.
		/// </summary>
		private static string MakeExplanation(int abilityId, int grade, int level)
		{
			DbAbilityLevelInfo levelInfo = DbManager.Instance.GetDbCtrAbilityLevel().GetDbAbilityLevelInfoById(abilityId, level);
			if (levelInfo == null)
			{
				return string.Empty;
			}
			int[] values = { levelInfo.contentMinimum, levelInfo.contentSmall, levelInfo.contentMedium, levelInfo.contentLarge, levelInfo.contentMaximum };
			string text = LanguageStrings.First.GetString("ABILITY_" + abilityId);
			return string.Format(text, values[grade - 1]);
		}
	}
}
