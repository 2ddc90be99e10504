namespace Belletra
{
	/// <summary>
	/// The game's fixed names and numbers: the keys of the data files that the update list and the
	/// version store name, and the ids that join a type and an index.
	/// </summary>
	public class Constants
	{
		// Data files: the update list names each by this key plus ".bytes".
		public const string FILE_APP_PARAM      = "appparam";
		public const string FILE_UPDATE_LIST    = "updatelist";
		public const string FILE_DATABASE       = "database";
		public const string FILE_MESSAGE        = "message";
		public const string FILE_INSTALL_BASIC  = "install_basic";
		public const string FILE_INSTALL_UPDATE = "install_update";

		/// <summary>
		/// An id is its type times 10000 plus its index, so the ability of index 10 is 800010.
		/// </summary>
		public static int MakeId(int type, int index)
		{
			return type * 10000 + index;
		}

		public static int GetIdType(int id)
		{
			return id / 10000;
		}

		public static int GetIdIndex(int id)
		{
			return id % 10000;
		}

		/// <summary>
		/// The id of the picture that shows that many of a type of item: the type's id whose index
		/// is the quantity's number of digits less one, so one item of type 12 is 120000 and 3000 of
		/// type 90 is 900003.
		/// </summary>
		public static int MakeIdByQuantity(int type, int quantity)
		{
			int index = 0;
			for (int rest = quantity / 10; rest > 0; rest /= 10)
			{
				++index;
			}
			return MakeId(type, index);
		}

		/// <summary>
		/// The kinds of ids and pictures, by the type part of an id (see MakeId).
		/// </summary>
		public enum Category
		{
			CHARACTER		= 30,	// a character, and its picture in the menus (Texture/character)
			CHARACTER_IMAGE	= 31,	// a character's small picture (Texture/character_thumb)
		}

		/// <summary>
		/// The campaigns the server runs, by the type number its replies give.
		/// </summary>
		public class Campaign
		{
			public enum emType
			{
				ChaoRouletteCost		= 1,	// the content is the chao wheel's spin cost
				CharacterUpgradeCost	= 2,	// the content is the level-up cost of the target character
				CharacterBadgeLevel		= 3,	// the content is the sale price of the target badge
				MileagePassingRingBonus	= 4,	// rings for passing the mileage map; its notice shows on the map
				DailyMissionBonus		= 5,	// the daily mission's reward is raised
				RSRChaoRouletteCost		= 6,	// the content is the red star ring chao wheel's spin cost
				JackPotValueBonus		= 7,	// the item roulette's jackpot is raised (notice 110000 tells of it)
			}
		}

		/// <summary>
		/// The kinds of downloaded art: the type part of an art id (see MakeId), which DLCManager
		/// maps to a folder.
		/// </summary>
		public class DLC
		{
			public enum emType
			{
				MenuCharacter	= 30,	// a character's picture in the menus (Texture/character)
			}
		}

		/// <summary>
		/// The type parts of ids (see MakeId) that the screens tell apart.
		/// </summary>
		public class Type
		{
			public const int ChaoIDStart	= 40;	// a chao, from 400000
		}

		/// <summary>
		/// The type parts of the item roulette's prizes (see MakeId) that it tells apart.
		/// </summary>
		public class IdType
		{
			public const int RouletteToken	= 21;	// the roulette's own prizes: big 210000, super 210001, jackpot 210002
		}

		/// <summary>
		/// The type parts of item ids (see MakeId), by what the item is.
		/// </summary>
		public class ItemType
		{
			public const int characters	= 30;	// a character, from 300000
		}

		/// <summary>
		/// The chao that go with the player in a run, in slot order.
		/// </summary>
		public enum ChaoOrder
		{
			Leader,
			Sub,
			Rental,
		}

		/// <summary>
		/// The chao tokens a run can give: item ids of type 22, by the token's number, which the
		/// tokens' effects and Eggman's models follow (platinum 0 to copper 3).
		/// </summary>
		public class ChaoToken
		{
			public class TYPE
			{
				public const int PLATINUM	= 0;
				public const int GOLD		= 1;
				public const int SILVER		= 2;
				public const int COPPER		= 3;
			}

			public const int ItemType = 22;

			public static int GetID(int type)
			{
				return MakeId(ItemType, type);
			}
		}

		/// <summary>
		/// The days of the week as the data numbers them, 1 to 7.
		/// </summary>
		public class Day
		{
			/// <summary>
			/// Where the day's value sits in a row of seven.
			/// </summary>
			public static int GetOffset(int day)
			{
				return day - 1;
			}
		}

		public class EnergyBoost
		{
			/// <summary>
			/// What a boost multiplies, by the type the server gives it.
			/// </summary>
			public enum emType
			{
				Ring	= 0,
				Score	= 1,
			}
		}

		public class Tutorial
		{
			/// <summary>
			/// The tutorials, by the id the server knows them by.
			/// </summary>
			public enum emId
			{
				_1	= 1,
				_2	= 2,
				_3	= 3,
				_4	= 4,
				_5	= 5,
				_6	= 6,
				_7	= 7,
				_8	= 8,
				_9	= 9,
				_10	= 10,
				_11	= 11,
				_12	= 12,
				_13	= 13,
				_14	= 14,
				_15	= 15,
				_16	= 16,
				_17	= 17,
				_18	= 18,
				_19	= 19,
				_20	= 20,
				_21	= 21,
				_22	= 22,

				// the item roulette's tutorials under their own names
				ROULETTE_GAGE			= _7,	// the roulette's guide, on its showing
				ROULETTE_SPIN			= _8,	// a free spin to make
				ROULETTE_STOP_SPICE2	= MaxCount,	// a second spin on one day: no tutorial the server knows, so none shows
			}

			/// <summary>
			/// The number of tutorials: ids run from 0 to 22.
			/// </summary>
			public const int MaxCount = 23;

			/// <summary>
			/// Whether the tutorial is completed by what the player does elsewhere (the rank-up
			/// screen, an invitation, a review) rather than by closing its dialog.
			/// </summary>
			public static bool IsInduce(int id)
			{
				return id == (int)emId._12 || id == (int)emId._21 || id == (int)emId._22;
			}
		}
	}
}
