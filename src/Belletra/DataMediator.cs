using System;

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
		/// The abilities of a badge: the one its row in the item table gives, none when the table
		/// lacks it.
		/// </summary>
		public static int GetBadgeAbilityCountById(int badgeId)
		{
			return (DbManager.Instance.GetDbCtrItem().GetDbItemInfoById(badgeId) != null) ? 1 : 0;
		}

		public static int GetBadgeAbilityIdById(int badgeId, int index)
		{
			DbItemInfo info = DbManager.Instance.GetDbCtrItem().GetDbItemInfoById(badgeId);
			return (info != null && index == 0) ? info.abilityId : 0;
		}

		/// <summary>
		/// The level of the badge's ability: the badge's level in the player's state, or its
		/// row's level when no character the player has holds the badge at a level.
		/// </summary>
		public static int GetBadgeAbilityLevelById(int badgeId, int index)
		{
			DbItemInfo info = DbManager.Instance.GetDbCtrItem().GetDbItemInfoById(badgeId);
			if (info == null || index != 0)
			{
				return 0;
			}
			ServerCharacterState state = ServerInterface.PlayerState.m_characterStates.Find(
				character => character.BadgeId == badgeId && character.GetBadgeLevel() > 0);
			return (state != null) ? state.GetBadgeLevel() : info.abilityLv;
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
		/// The friend's chao the player has rented for the next run, 0 for none.
		/// </summary>
		public static int GetOwnChaoRentalId()
		{
			return MenuChaoRental.RentalChaoId;
		}

		/// <summary>
		/// The ids of the chao's models in a run: type 42 with the chao's index, 0 for an empty slot.
		/// </summary>
		public static int GetOwnChaoLeader3dId()
		{
			return MakeChao3dId(GetOwnChaoLeaderId());
		}

		public static int GetOwnChaoSub3dId()
		{
			return MakeChao3dId(GetOwnChaoSubId());
		}

		public static int GetOwnChaoRental3dId()
		{
			return MakeChao3dId(GetOwnChaoRentalId());
		}

		private static int MakeChao3dId(int chaoId)
		{
			return (chaoId > 0) ? Constants.MakeId(42, Constants.GetIdIndex(chaoId)) : 0;
		}

		/// <summary>
		/// How many chao the database has on sale now.
		/// </summary>
		public static int GetChaoEnableDateCount()
		{
			return DbManager.Instance.GetDbCtrChao().GetEnableDateCount();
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
			return ServerInterface.PlayerState.CharacterState((Characters.Type)index).Level;
		}

		public static bool GetOwnCharacterIsUnlockedByIndex(int index)
		{
			return ServerInterface.PlayerState.CharacterState((Characters.Type)index).Status == CharacterPossessionStatus.Owned;
		}

		/// <summary>
		/// Whether the player's character of the index has its top level in the database.
		/// </summary>
		public static bool GetOwnCharacterIsMaxLevelByIndex(int index)
		{
			int maxLevel = GetCharacterMaxLevelByIndex(index);
			return maxLevel > 0 && GetOwnCharacterLevelByIndex(index) >= maxLevel;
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
		/// The red star rings of the owned character's next level (the state's cost); 0 while it
		/// is locked.
		/// </summary>
		public static int GetOwnCharacterLevelUpCostByIndex(int index)
		{
			ServerCharacterState state = ServerInterface.PlayerState.CharacterState((Characters.Type)index);
			return (state.Status == CharacterPossessionStatus.Owned) ? state.Cost : 0;
		}

		/// <summary>
		/// The red star rings of the locked character's unlock (the state's cost); 0 once it is
		/// owned.
		/// </summary>
		public static int GetOwnCharacterUnlockCostByIndex(int index)
		{
			ServerCharacterState state = ServerInterface.PlayerState.CharacterState((Characters.Type)index);
			return (state.Status == CharacterPossessionStatus.Locked) ? state.Cost : 0;
		}

		/// <summary>
		/// When the character of the index is offered, in seconds since 1970; 0 for one the
		/// database lacks.
		/// </summary>
		public static long GetCharacterOpenDateByIndex(int index)
		{
			DbCharacterInfo info = DbManager.Instance.GetDbCtrCharacter().GetDbCharacterInfoByIndex(index);
			return (info != null) ? info.openDate : 0;
		}

		public static long GetCharacterCloseDateByIndex(int index)
		{
			DbCharacterInfo info = DbManager.Instance.GetDbCtrCharacter().GetDbCharacterInfoByIndex(index);
			return (info != null) ? info.closeDate : 0;
		}

		/// <summary>
		/// The text of the index-th ability of the character (its id) at the level, with its value;
		/// empty past the level's last ability.
		/// </summary>
		public static string GetCharacterAbilityProcessExplanationById(int index, int characterId, int level)
		{
			DbCharacterLevelInfo info = DbManager.Instance.GetDbCtrCharacterLevel().GetDbCharacterLevelInfoById(characterId, level);
			if (info == null || index >= info.abilityCount)
			{
				return string.Empty;
			}
			return GetAbilityExplanationById(info.GetAbilityId(index), characterId, info.GetAbilityLevel(index));
		}

		/// <summary>
		/// The text of the index-th ability the character has at its top level, and whether the
		/// character has it at the level (then with the level's value); past the last, empty and
		/// open, as no ability is left closed.
		/// </summary>
		public static string GetCharacterAbilityProcessExplanationById(out bool isOpen, int index, int characterId, int level)
		{
			DbCtrCharacterLevel levels = DbManager.Instance.GetDbCtrCharacterLevel();
			DbCharacterLevelInfo top = (levels.GetDbCharacterLevelInfoById(characterId, 1) != null)
				? levels.GetDbCharacterLevelInfoById(characterId, levels.GetDbCharacterMaxLevelById(characterId)) : null;
			isOpen = true;
			if (top == null || index >= top.abilityCount)
			{
				return string.Empty;
			}
			int abilityId = top.GetAbilityId(index);
			int abilityLevel = top.GetAbilityLevel(index);
			DbCharacterLevelInfo info = levels.GetDbCharacterLevelInfoById(characterId, level);
			isOpen = false;
			for (int i = 0; info != null && i < info.abilityCount; i++)
			{
				if (info.GetAbilityId(i) == abilityId && info.GetAbilityLevel(i) > 0)
				{
					isOpen = true;
					abilityLevel = info.GetAbilityLevel(i);
				}
			}
			return GetAbilityExplanationById(abilityId, characterId, abilityLevel);
		}

		/// <summary>
		/// The next level above the given one at which the character of the index gets an ability
		/// or a higher ability level: the ability and its level there, not open yet (0). False,
		/// with the top level, when no level above brings one.
		/// </summary>
		public static bool FindCharacterDifferAbilityByIndex(int index, int level, out int abilityId, out int abilityLevel, out int isOpen, out int openLevel)
		{
			isOpen = 0;
			int maxLevel = GetCharacterMaxLevelByIndex(index);
			for (openLevel = level + 1; openLevel <= maxLevel; openLevel++)
			{
				if (FindGottenAbility(index, openLevel, out abilityId, out abilityLevel))
				{
					return true;
				}
			}
			abilityId = 0;
			abilityLevel = 0;
			openLevel = maxLevel;
			return false;
		}

		/// <summary>
		/// The last level, up to the given one and above the first, at which the character of the
		/// index got an ability or a higher ability level: the ability and its level there, open
		/// (1). False, with level 1, when none did.
		/// </summary>
		public static bool FindCharacterLastGetAbilityByIndex(int index, int level, out int abilityId, out int abilityLevel, out int isOpen, out int openLevel)
		{
			isOpen = 1;
			for (openLevel = level; openLevel > 1; openLevel--)
			{
				if (FindGottenAbility(index, openLevel, out abilityId, out abilityLevel))
				{
					return true;
				}
			}
			abilityId = 0;
			abilityLevel = 0;
			openLevel = 1;
			return false;
		}

		/// <summary>
		/// The first ability of the character's level that the level below lacks, or has at a lower
		/// level.
		/// </summary>
		private static bool FindGottenAbility(int index, int level, out int abilityId, out int abilityLevel)
		{
			DbCtrCharacterLevel levels = DbManager.Instance.GetDbCtrCharacterLevel();
			DbCharacterLevelInfo info = levels.GetDbCharacterLevelInfoByIndex(index, level);
			DbCharacterLevelInfo below = levels.GetDbCharacterLevelInfoByIndex(index, level - 1);
			for (int i = 0; info != null && below != null && !info.EqualsAbility(below) && i < info.abilityCount; i++)
			{
				int belowLevel = 0;
				for (int j = 0; j < below.abilityCount; j++)
				{
					if (below.GetAbilityId(j) == info.GetAbilityId(i))
					{
						belowLevel = below.GetAbilityLevel(j);
					}
				}
				if (info.GetAbilityLevel(i) > belowLevel)
				{
					abilityId = info.GetAbilityId(i);
					abilityLevel = info.GetAbilityLevel(i);
					return true;
				}
			}
			abilityId = 0;
			abilityLevel = 0;
			return false;
		}

		/// <summary>
		/// The level of the player's character of the id.
		/// </summary>
		public static int GetOwnCharacterLevelById(int id)
		{
			return GetOwnCharacterLevelByIndex(Constants.GetIdIndex(id));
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
		/// What MakePlayerModifiedData sums the abilities of.
		/// </summary>
		[System.Flags]
		public enum MakeSource
		{
			UsingCharacter	= 1,	// the current character at its level
			Chao			= 2,	// the leader and the sub chao at their levels
			ModifierItem	= 4,	// the items and the badge chosen for the run (RunModifierStorage)
		}

		/// <summary>
		/// The abilities of the sources, each with its value summed: a character's and an item's
		/// or badge's value is the column of that character, of items or of badges in the ability's
		/// row for its level; a chao's, the column of its grade at the chao's level.
		/// </summary>
		public static PlayerModifiedData MakePlayerModifiedData(MakeSource source)
		{
			PlayerModifiedData data = new PlayerModifiedData();
			if ((source & MakeSource.UsingCharacter) != 0)
			{
				int index = (int)CharacterManager.CurrentCharacter;
				int characterId = Constants.MakeId(Constants.ItemType.characters, index);
				DbCharacterLevelInfo info = DbManager.Instance.GetDbCtrCharacterLevel().GetDbCharacterLevelInfoByIndex(index, Math.Max(1, GetOwnCharacterLevelByIndex(index)));
				for (int i = 0; info != null && i < info.abilityCount; i++)
				{
					data.AddAbility(info.GetAbilityId(i), GetAbilityValue(info.GetAbilityId(i), characterId, info.GetAbilityLevel(i)));
				}
			}
			if ((source & MakeSource.Chao) != 0)
			{
				foreach (int chaoId in new int[] { GetOwnChaoLeaderId(), GetOwnChaoSubId() })
				{
					ServerChaoState state = ServerInterface.PlayerState.ChaoStateById(chaoId);
					DbChaoInfo info = DbManager.Instance.GetDbCtrChao().GetDbChaoInfoById(chaoId);
					for (int i = 0; state != null && info != null && i < info.abilityCount; i++)
					{
						data.AddAbility(info.GetAbilityId(i), GetGradeValue(info.GetAbilityId(i), info.GetAbilityGrade(i), state.Level));
					}
				}
			}
			if ((source & MakeSource.ModifierItem) != 0)
			{
				foreach (int itemId in RunModifierStorage.UseItemIDList)
				{
					for (int i = 0; i < GetBadgeAbilityCountById(itemId); i++)
					{
						data.AddAbility(GetBadgeAbilityIdById(itemId, i), GetAbilityValue(GetBadgeAbilityIdById(itemId, i), itemId, GetBadgeAbilityLevelById(itemId, i)));
					}
				}
			}
			return data;
		}

		/// <summary>
		/// The ability's text with the value.
		/// </summary>
		public static string GetAbilityExplanationById(int abilityId, float value)
		{
			return string.Format(LanguageStrings.First.GetString("ABILITY_" + abilityId), value);
		}

		/// <summary>
		/// The ability's text with its value for what has it (a character's, an item's or a
		/// badge's id) at the ability's level; empty when the data holds no value for that level.
		/// </summary>
		public static string GetAbilityExplanationById(int abilityId, int ownerId, int level)
		{
			if (DbManager.Instance.GetDbCtrAbilityLevel().GetDbAbilityLevelInfoById(abilityId, level) == null)
			{
				return string.Empty;
			}
			return GetAbilityExplanationById(abilityId, GetAbilityValue(abilityId, ownerId, level));
		}

		/// <summary>
		/// The ability's value at the level in the column of the owner: a character's own (by the
		/// index of its id, type 30), the badges' (type 14) or the items'; 0 without a row.
		/// </summary>
		private static float GetAbilityValue(int abilityId, int ownerId, int level)
		{
			DbAbilityLevelInfo info = DbManager.Instance.GetDbCtrAbilityLevel().GetDbAbilityLevelInfoById(abilityId, level);
			if (info == null)
			{
				return 0;
			}
			if (Constants.GetIdType(ownerId) == 14)
			{
				return info.contentBadge;
			}
			if (Constants.GetIdType(ownerId) != Constants.ItemType.characters)
			{
				return info.contentItem;
			}
			int[] characters = { info.contentSonic, info.contentTails, info.contentAmy, info.contentKnuckles, info.contentShadow, info.contentBlaze, info.contentSilver };
			int index = Constants.GetIdIndex(ownerId);
			return (index < characters.Length) ? characters[index] : 0;
		}

		/// <summary>
		/// The value of the level for the grade: 1 is the smallest value of the level's row, 5 the
		/// largest; 0 without a row.
		/// </summary>
		private static float GetGradeValue(int abilityId, int grade, int level)
		{
			DbAbilityLevelInfo levelInfo = DbManager.Instance.GetDbCtrAbilityLevel().GetDbAbilityLevelInfoById(abilityId, level);
			if (levelInfo == null)
			{
				return 0;
			}
			int[] values = { levelInfo.contentMinimum, levelInfo.contentSmall, levelInfo.contentMedium, levelInfo.contentLarge, levelInfo.contentMaximum };
			return values[grade - 1];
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

		/// <summary>
		/// A number the server gives as it is (ServerConstants.NumType.Number).
		/// </summary>
		public static float ConvertNumber(int num)
		{
			return num;
		}

		/// <summary>
		/// A coefficient the server gives in thousandths (ServerConstants.NumType.Coefficient): 1500
		/// is 1.5.
		/// </summary>
		public static float ConvertCoefficient(int num)
		{
			return num / 1000.0f;
		}
	}
}
