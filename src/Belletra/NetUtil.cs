/*
 * Turns LitJson replies from the game server into the game's Server* objects. Every keyed read
 * goes through IsExist, so a bad or absent value becomes a default instead of an exception.
 * GetObject supplies either the element itself or an empty object, so nested readers can keep
 * calling getters on it. Numbers are normalised by ToLong, which accepts ints, longs, doubles,
 * booleans and numeric text, and the int, int-array, bool and time readers all build on it.
 * Composite readers call smaller ones: the player state reader uses the item and chao readers, and
 * the chao reader writes into an object the caller supplies.
 */
using System;
using System.Collections;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Reads the game server's replies. A key that is missing, null, or holds the undefined text
	/// (NetBase.undefinedComparer) reads as 0, false, null or an empty list. The Analyze readers take
	/// the object under a key, or the given object itself for an empty key.
	/// </summary>
	public class NetUtil
	{
		public static bool IsExist( JsonData jdata, string key )
		{
			// IsObject is tested before the IDictionary cast and the Contains call, so arrays,
			// scalars and null all answer false without being indexed. A key that is present but
			// holds JSON null also answers false.
			if ( jdata == null || !jdata.IsObject || !( (IDictionary)jdata ).Contains( key ) || jdata[key] == null )
			{
				return false;
			}
			JsonData value = jdata[key];
			// A string equal to the undefined marker counts as absent. When the marker itself is
			// null this test is skipped, and any present value counts.
			return !( value.IsString && NetBase.undefinedComparer != null && (string)value == NetBase.undefinedComparer );
		}

		public static JsonData GetJsonArray( JsonData jdata, string key )
		{
			// A key that holds an object or a scalar instead of an array also falls through to the
			// empty array.
			if ( IsExist( jdata, key ) && jdata[key].IsArray )
			{
				return jdata[key];
			}
			// A new empty array is made on each call, so callers can loop over Count without a
			// null test, and changes to it never reach the reply.
			JsonData empty = new JsonData();
			empty.SetJsonType( JsonType.Array );
			return empty;
		}

		public static JsonData GetJsonArrayObject( JsonData jdata, string key, int index )
		{
			// The index is not checked; for an absent key the empty array has no element to
			// return.
			return GetJsonArray( jdata, key )[index];
		}

		public static int GetJsonInt( JsonData jdata, string key )
		{
			// The long is narrowed with a plain cast, which in C#'s default unchecked context
			// keeps the low 32 bits: 4294967297 becomes 1.
			return (int)GetJsonLong( jdata, key );
		}

		public static long GetJsonLong( JsonData jdata, string key )
		{
			// An absent key gives 0L, the same as a reply that sends 0.
			return IsExist( jdata, key ) ? ToLong( jdata[key] ) : 0L;
		}

		/// <summary>The value itself, such as one element of an array.</summary>
		public static long GetJsonLong( JsonData jdata )
		{
			// Used for keyless values such as array elements; a null value reads as 0.
			return jdata != null ? ToLong( jdata ) : 0L;
		}

		public static string GetJsonString( JsonData jdata, string key )
		{
			if ( !IsExist( jdata, key ) )
			{
				return null;
			}
			// Values that are not strings are turned into text, so a number 12 reads as "12". An
			// absent key gives null, not an empty string.
			return jdata[key].IsString ? (string)jdata[key] : jdata[key].ToString();
		}

		public static bool GetJsonBool( JsonData jdata, string key )
		{
			if ( !IsExist( jdata, key ) )
			{
				return false;
			}
			JsonData value = jdata[key];
			// Non-boolean values go through ToLong: 1 or "1" reads true and 0 reads false. The
			// text "true" does not parse as a number, so it reads false.
			return value.IsBoolean ? (bool)value : ToLong( value ) != 0L;
		}

		public static ServerPlayerState AnalyzePlayerStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerPlayerState state = new ServerPlayerState();
			state.m_numEnergy			= GetJsonInt( obj, "numEnergy" );
			state.m_energyMax			= GetJsonInt( obj, "energyMax" );
			state.m_energyRenewsAt		= GetJsonTime( obj, "energyRenewsAt" );
			// The server sends seconds: 1800 becomes a 30-minute TimeSpan.
			state.m_energyRefreshTime	= TimeSpan.FromSeconds( GetJsonLong( obj, "energyRefreshTime" ) );
			state.m_numContinuesUsed	= GetJsonInt( obj, "numContinuesUsed" );
			state.m_totalDistance		= GetJsonLong( obj, "totalDistance" );
			state.m_numRings			= GetJsonInt( obj, "numRings" );
			state.m_numBuyRings			= GetJsonInt( obj, "numBuyRings" );
			state.m_numRedRings			= GetJsonInt( obj, "numRedRings" );
			state.m_numBuyRedRings		= GetJsonInt( obj, "numBuyRedRings" );
			state.m_mainChaoId			= GetJsonInt( obj, "mainChaoId" );
			state.m_subChaoId			= GetJsonInt( obj, "subChaoId" );
			state.m_chaoRingBonus		= GetJsonInt( obj, "chaoRingBonus" );
			state.m_numBuyEnergy		= GetJsonInt( obj, "numBuyEnergy" );
			state.m_totalHighScore		= GetJsonInt( obj, "totalHighScore" );
			state.m_nextWeeklyLeaderboard	= GetJsonTime( obj, "nextWeeklyLeaderboard" );
			state.m_maxDistance			= GetJsonLong( obj, "maxDistance" );
			state.m_selectCharacterId	= GetJsonInt( obj, "selectCharacterId" );
			state.m_numUnreadMessages	= GetJsonInt( obj, "numUnreadMessages" );
			state.m_numBonusMedal		= GetJsonInt( obj, "numBonusMedal" );
			// The nested values are written into the m_dailyChallengeData the new state already
			// holds, so that member must be non-null once the state is constructed.
			JsonData daily = GetObject( obj, "dailyChallengeData" );
			state.m_dailyChallengeData.m_missionId		= GetJsonInt( daily, "missionId" );
			state.m_dailyChallengeData.m_missionType	= GetJsonInt( daily, "missionType" );
			state.m_dailyChallengeData.m_missionContent	= GetJsonInt( daily, "missionContent" );
			state.m_dailyChallengeData.m_challengeType	= GetJsonInt( daily, "challengeType" );
			state.m_dailyChallengeData.m_characterId	= GetJsonInt( daily, "characterId" );
			state.m_dailyChallengeData.m_missionEndTime	= GetJsonTime( daily, "missionEndTime" );
			state.m_dailyChallengeData.m_challengeValue	= GetJsonInt( daily, "challengeValue" );
			// Items, chao and characters are appended to lists the new state already holds, not
			// assigned, so those lists must exist after construction.
			JsonData items = GetJsonArray( obj, "items" );
			for ( int i = 0; i < items.Count; ++i )
			{
				// Each array element is the item object itself, hence the empty key.
				state.m_items.Add( AnalyzeItemStateJson( items[i], string.Empty ) );
			}
			JsonData chao = GetJsonArray( obj, "chaoState" );
			for ( int i = 0; i < chao.Count; ++i )
			{
				ServerChaoState chaoState = new ServerChaoState();
				// Fills the chao's id first, because the Dealing test below compares that id.
				AnalyzeChaoDataJson( chao[i], string.Empty, chaoState );
				chaoState.NumInvite		= GetJsonInt( chao[i], "numInvite" );
				// The main chao is tested first, so a chao whose id matches both mainChaoId and
				// subChaoId becomes Leader. When mainChaoId is absent it reads 0, and a chao with
				// id 0 is then marked Leader.
				chaoState.Dealing		= ( chaoState.Id == state.m_mainChaoId ) ? ServerChaoState.ChaoDealing.Leader
										: ( chaoState.Id == state.m_subChaoId ) ? ServerChaoState.ChaoDealing.Sub : ServerChaoState.ChaoDealing.None;
				state.m_chaoStates.Add( chaoState );
			}
			JsonData characters = GetJsonArray( obj, "characterState" );
			for ( int i = 0; i < characters.Count; ++i )
			{
				ServerCharacterState characterState = new ServerCharacterState();
				characterState.Id		= GetJsonInt( characters[i], "characterId" );
				characterState.Level	= GetJsonInt( characters[i], "level" );
				// The status integer is cast as it is; in C# a value outside the enum's named
				// members is kept without error.
				characterState.Status	= (CharacterPossessionStatus)GetJsonInt( characters[i], "status" );
				characterState.BadgeId	= GetJsonInt( characters[i], "badgeId" );
				characterState.Cost		= GetJsonInt( characters[i], "cost" );
				characterState.m_badgeLevel		= GetJsonInt( characters[i], "badgeLevel" );
				characterState.m_badgeCost		= GetJsonInt( characters[i], "badgeCost" );
				characterState.m_numTokens		= GetJsonInt( characters[i], "numTokens" );
				characterState.m_currentUnlocks	= GetJsonInt( characters[i], "currentUnlocks" );
				characterState.m_tokenCost		= GetJsonInt( characters[i], "tokenCost" );
				state.m_characterStates.Add( characterState );
			}
			return state;
		}

		public static ServerItemState AnalyzeItemStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerItemState state = new ServerItemState();
			state.m_itemId	= GetJsonInt( obj, "itemId" );
			state.m_num		= GetJsonInt( obj, "numItem" );
			return state;
		}

		public static ServerPresentState AnalyzePresentStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerPresentState state = new ServerPresentState();
			state.m_itemId			= GetJsonInt( obj, "itemId" );
			state.m_num				= GetJsonInt( obj, "numItem" );
			state.m_additionalInfo1	= GetJsonInt( obj, "additionalInfo1" );
			state.m_additionalInfo2	= GetJsonInt( obj, "additionalInfo2" );
			return state;
		}

		public static ServerItemIncentiveState AnalyzeItemIncentiveStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerItemIncentiveState state = new ServerItemIncentiveState();
			state.m_itemId			= GetJsonInt( obj, "itemId" );
			state.m_num				= GetJsonInt( obj, "numItem" );
			state.m_inviteNum		= GetJsonInt( obj, "inviteNum" );
			state.m_additionalInfo1	= GetJsonInt( obj, "additionalInfo1" );
			state.m_additionalInfo2	= GetJsonInt( obj, "additionalInfo2" );
			return state;
		}

		public static ServerChaoPowerUpState AnalyzeChaoPowerUpStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerChaoPowerUpState state = new ServerChaoPowerUpState();
			state.chaoId		= GetJsonInt( obj, "chaoId" );
			state.powerUpLevel	= GetJsonInt( obj, "powerUpLevel" );
			JsonData costs = GetJsonArray( obj, "costTokenData" );
			// The array is sized to the element count, so an absent costTokenData gives a
			// zero-length array, not null.
			state.costTokenData	= new ServerItemState[costs.Count];
			for ( int i = 0; i < costs.Count; ++i )
			{
				state.costTokenData[i] = AnalyzeItemStateJson( costs[i], string.Empty );
			}
			// Read through GetJsonBool, so a number also works, with any nonzero value reading
			// true.
			state.powerUpAvailable	= GetJsonBool( obj, "powerUpAvailable" );
			state.numCostRedstar	= GetJsonInt( obj, "numCostRedstar" );
			return state;
		}

		public static ServerEnergyBoostData AnalyzeEnergyBoostDataJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerEnergyBoostData data = new ServerEnergyBoostData();
			data.m_type			= GetJsonInt( obj, "type" );
			data.m_effect1		= GetJsonInt( obj, "effect1" );
			data.m_effect2		= GetJsonInt( obj, "effect2" );
			data.m_effect3		= GetJsonInt( obj, "effect3" );
			data.m_effect4		= GetJsonInt( obj, "effect4" );
			data.m_effect5		= GetJsonInt( obj, "effect5" );
			data.m_isCampaign	= GetJsonBool( obj, "isCampaign" );
			return data;
		}

		public static ServerFriendEntry AnalyzeFriendEntryJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerFriendEntry entry = new ServerFriendEntry();
			entry.m_hspId		= GetJsonString( obj, "hspId" );
			entry.m_name		= GetJsonString( obj, "name" );
			entry.m_url			= GetJsonString( obj, "url" );
			// Cast to the flags enum as sent, so combined bits are kept together.
			entry.m_stateFlags	= (ServerFriendEntry.FriendStateFlags)GetJsonInt( obj, "stateFlags" );
			return entry;
		}

		public static ServerChaoRentalState AnalyzeChaoRentalStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerChaoRentalState state = new ServerChaoRentalState();
			state.FriendId		= GetJsonString( obj, "friendId" );
			state.Name			= GetJsonString( obj, "name" );
			state.Url			= GetJsonString( obj, "url" );
			state.NextRentalAt	= GetJsonLong( obj, "nextRentalAt" );
			// The chao fields come from the nested chaoData object and are written into the
			// ChaoData instance the new state already holds.
			AnalyzeChaoDataJson( obj, "chaoData", state.ChaoData );
			return state;
		}

		public static ServerGameFriendEntry AnalyzeGameFriendEntryJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerGameFriendEntry entry = new ServerGameFriendEntry();
			entry.m_hspId		= GetJsonString( obj, "hspId" );
			entry.m_name		= GetJsonString( obj, "name" );
			entry.m_url			= GetJsonString( obj, "url" );
			entry.m_stateFlags	= (ServerFriendEntry.FriendStateFlags)GetJsonInt( obj, "stateFlags" );
			entry.m_expireTime	= GetJsonLong( obj, "expireTime" );
			return entry;
		}

		/// <summary>
		/// The entry under the key, or null when the reply holds none.
		/// </summary>
		public static ServerLeaderboardEntry AnalyzeLeaderboardEntryJson( JsonData jdata, string key )
		{
			// Only a non-empty key can make this return null. With an empty key the entry is
			// always built from jdata, even a null jdata, and every field is then a default.
			if ( !string.IsNullOrEmpty( key ) && !IsExist( jdata, key ) )
			{
				return null;
			}
			JsonData obj = GetObject( jdata, key );
			ServerLeaderboardEntry entry = new ServerLeaderboardEntry();
			entry.m_hspId		= GetJsonString( obj, "hspId" );
			entry.m_name		= GetJsonString( obj, "name" );
			entry.m_url			= GetJsonString( obj, "url" );
			entry.m_score		= GetJsonInt( obj, "score" );
			entry.m_grade		= GetJsonInt( obj, "grade" );
			entry.m_gradeChanged	= GetJsonInt( obj, "gradeChanged" );
			// Both flags are read through GetJsonBool, so 0/1 numbers and true/false work alike.
			entry.m_isFromOutofRank	= GetJsonBool( obj, "isFromOutofRank" );
			entry.m_energyFlg	= GetJsonBool( obj, "energyFlg" );
			return entry;
		}

		public static ServerRankingItemState AnalyzeRankingItemStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerRankingItemState state = new ServerRankingItemState();
			state.m_rank	= GetJsonInt( obj, "rank" );
			state.m_itemId	= GetJsonInt( obj, "itemId" );
			state.m_num		= GetJsonInt( obj, "numItem" );
			return state;
		}

		public static ServerTokenExchangeData AnalyzeTokenExchangeDataJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerTokenExchangeData data = new ServerTokenExchangeData();
			data.m_exchangeItemId	= GetJsonInt( obj, "exchangeItemId" );
			// Reads the nested exchangeItem object; when it is absent the item has id 0 and amount
			// 0.
			data.m_exchangeItemData	= AnalyzeItemStateJson( obj, "exchangeItem" );
			JsonData costs = GetJsonArray( obj, "costItemList" );
			for ( int i = 0; i < costs.Count; ++i )
			{
				data.m_costItemList.Add( AnalyzeItemStateJson( costs[i], string.Empty ) );
			}
			return data;
		}

		public static ServerMileageBonus AnalyzeMileageBonusJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerMileageBonus bonus = new ServerMileageBonus();
			// type is assigned only when present, so an absent type keeps whatever default
			// ServerMileageBonus sets instead of being forced to 0.
			if ( IsExist( obj, "type" ) )
			{
				bonus.m_type = (ServerMileageBonus.emBonusType)GetJsonInt( obj, "type" );
			}
			// value, unlike type, is always assigned and reads 0 when absent.
			bonus.m_value = GetJsonInt( obj, "value" );
			return bonus;
		}

		public static ServerMileageState AnalyzeMileageStateJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerMileageState state = new ServerMileageState();
			JsonData maps = GetJsonArray( obj, "mapList" );
			for ( int i = 0; i < maps.Count; ++i )
			{
				ServerMileageMap map = new ServerMileageMap();
				map.Location		= GetJsonInt( maps[i], "location" );
				// Both int arrays are zero-length when their keys are absent.
				map.LandData		= GetJsonIntArray( maps[i], "landData" );
				map.MapData			= GetJsonIntArray( maps[i], "mapData" );
				map.StartDistance	= GetJsonInt( maps[i], "startDistance" );
				// Each map holds its own events, appended to map.EventList in the order of the
				// reply.
				JsonData events = GetJsonArray( maps[i], "eventList" );
				for ( int j = 0; j < events.Count; ++j )
				{
					ServerMileageEvent ev = new ServerMileageEvent();
					ev.EventType	= (ServerMileageEvent.emEventType)GetJsonInt( events[j], "eventType" );
					ev.Distance		= GetJsonInt( events[j], "distance" );
					ev.Content		= GetJsonInt( events[j], "content" );
					ev.Num			= GetJsonInt( events[j], "num" );
					ev.NumType		= (ServerConstants.NumType)GetJsonInt( events[j], "numType" );
					map.EventList.Add( ev );
				}
				state.mapList.Add( map );
			}
			JsonData friends = GetJsonArray( obj, "friendList" );
			for ( int i = 0; i < friends.Count; ++i )
			{
				ServerMileageFriendEntry friend = new ServerMileageFriendEntry();
				friend.m_name		= GetJsonString( friends[i], "name" );
				friend.m_distance	= GetJsonInt( friends[i], "distance" );
				state.friendList.Add( friend );
			}
			// The nested gameBonus object is read with the mileage bonus rules above, including
			// the kept default type.
			state.gameBonus			= AnalyzeMileageBonusJson( obj, "gameBonus" );
			state.currentMapIndex	= GetJsonInt( obj, "currentMapIndex" );
			state.currentDistance	= GetJsonInt( obj, "currentDistance" );
			state.prevMapIndex		= GetJsonInt( obj, "prevMapIndex" );
			state.prevDistance		= GetJsonInt( obj, "prevDistance" );
			return state;
		}

		public static ServerSpecialSaleItem AnalyzeSpecialSaleItemJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerSpecialSaleItem item = new ServerSpecialSaleItem();
			item.m_storeItemId	= GetJsonInt( obj, "storeItemId" );
			item.m_itemId		= GetJsonInt( obj, "itemId" );
			item.m_numItem		= GetJsonInt( obj, "numItem" );
			item.m_AddPerValue	= GetJsonInt( obj, "addPerValue" );
			item.m_bonusRate	= GetJsonInt( obj, "bonusRate" );
			item.m_priceDisp	= GetJsonString( obj, "priceDisp" );
			return item;
		}

		public static ServerWheelOptions AnalyzeWheelOptionsJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerWheelOptions options = new ServerWheelOptions();
			// Read as two separate arrays, each with the length the server sent.
			options.m_items				= GetJsonIntArray( obj, "items" );
			options.m_itemQuantities	= GetJsonIntArray( obj, "itemQuantities" );
			options.m_itemWon			= GetJsonInt( obj, "itemWon" );
			options.m_spinCost			= GetJsonInt( obj, "spinCost" );
			options.m_numRouletteToken	= GetJsonInt( obj, "numRouletteToken" );
			options.m_numRemaining		= GetJsonInt( obj, "numRemaining" );
			options.m_numJackpotRing	= GetJsonInt( obj, "numJackpotRing" );
			// The rank integer is cast to the enum unchanged.
			options.m_rouletteRank		= (ServerWheelOptions.WheelRank)GetJsonInt( obj, "rouletteRank" );
			return options;
		}

		public static ServerChaoWheelOptions AnalyzeChaoWheelOptionsJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerChaoWheelOptions options = new ServerChaoWheelOptions();
			options.Rarities	= GetJsonIntArray( obj, "rarities" );
			options.Cost		= GetJsonInt( obj, "cost" );
			options.SpinType	= (ServerConstants.ChaoSpinType)GetJsonInt( obj, "spinType" );
			options.IsValid		= GetJsonBool( obj, "isValid" );
			// The reply key is numSpecialEgg, in the singular.
			options.NumSpecialEggs	= GetJsonInt( obj, "numSpecialEgg" );
			return options;
		}

		public static ServerChaoSpinResult AnalyzeChaoSpinResultJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerChaoSpinResult result = new ServerChaoSpinResult();
			result.ItemWon				= GetJsonInt( obj, "itemWon" );
			result.NumRequiredSpEggs	= GetJsonInt( obj, "numRequiredSpEgg" );
			JsonData chao = GetJsonArray( obj, "acquiredChaoList" );
			for ( int i = 0; i < chao.Count; ++i )
			{
				ServerChaoData data = new ServerChaoData();
				// A new ServerChaoData is made for each element and filled in place by
				// AnalyzeChaoDataJson.
				AnalyzeChaoDataJson( chao[i], string.Empty, data );
				result.AcquiredChaoList.Add( data );
			}
			JsonData items = GetJsonArray( obj, "throwInList" );
			for ( int i = 0; i < items.Count; ++i )
			{
				result.ThrowInList.Add( AnalyzeItemStateJson( items[i], string.Empty ) );
			}
			return result;
		}

		public static ServerTutorialData AnalyzeTutorialDataJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerTutorialData data = new ServerTutorialData();
			data.id			= GetJsonInt( obj, "id" );
			data.isComplete	= GetJsonBool( obj, "isComplete" );
			return data;
		}

		public static ServerCampaignData AnalyzeCampaignDataJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerCampaignData data = new ServerCampaignData();
			data.campaignType	= GetJsonInt( obj, "campaignType" );
			data.iContent		= GetJsonInt( obj, "content" );
			data.iTargetId		= GetJsonInt( obj, "targetId" );
			data.beginDate		= GetJsonLong( obj, "beginDate" );
			data.endDate		= GetJsonLong( obj, "endDate" );
			return data;
		}

		public static ServerMessageEntry AnalyzeMessageEntryJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerMessageEntry entry = new ServerMessageEntry();
			entry.m_messageId		= GetJsonInt( obj, "messageId" );
			entry.m_messageType		= (ServerMessageEntry.MessageType)GetJsonInt( obj, "messageType" );
			// The sender id is read from the friendId key.
			entry.m_fromId			= GetJsonString( obj, "friendId" );
			entry.m_name			= GetJsonString( obj, "name" );
			entry.m_url				= GetJsonString( obj, "url" );
			entry.m_expireTime		= GetJsonLong( obj, "expireTime" );
			entry.m_serverTime		= GetJsonLong( obj, "serverTime" );
			entry.m_periodIncentive	= GetJsonBool( obj, "periodIncentive" );
			// The present is a nested object; when it is absent, every field of the present reads
			// 0.
			entry.m_presentState	= AnalyzePresentStateJson( obj, "present" );
			return entry;
		}

		public static ServerOperatorMessageEntry AnalyzeOperatorMessageEntryJson( JsonData jdata, string key )
		{
			JsonData obj = GetObject( jdata, key );
			ServerOperatorMessageEntry entry = new ServerOperatorMessageEntry();
			entry.m_messageId	= GetJsonInt( obj, "messageId" );
			entry.m_title		= GetJsonString( obj, "title" );
			entry.m_content		= GetJsonString( obj, "content" );
			entry.m_expireTime	= GetJsonLong( obj, "expireTime" );
			return entry;
		}

		/// <summary>
		/// The object under the key, the given object for an empty key, or an empty object.
		/// </summary>
		private static JsonData GetObject( JsonData jdata, string key )
		{
			// An empty key means the caller already holds the object, such as an array element. It
			// is returned unchecked, and if it is null or not an object, every later getter
			// returns its default because IsExist rejects it.
			if ( string.IsNullOrEmpty( key ) )
			{
				return jdata;
			}
			if ( IsExist( jdata, key ) )
			{
				// A present value that is not an object, such as a number, is returned as it is
				// and likewise reads as all defaults.
				return jdata[key];
			}
			// A new empty object, so nested reads such as dailyChallengeData can still be made on
			// it.
			JsonData empty = new JsonData();
			empty.SetJsonType( JsonType.Object );
			return empty;
		}

		/// <summary>
		/// Reads a chao's id, level, status, rarity and power-up level into data: a chao of the
		/// player's state, of a friend's rental or of a spin's result.
		/// </summary>
		private static void AnalyzeChaoDataJson( JsonData jdata, string key, ServerChaoData data )
		{
			// The caller supplies and owns data. Only these five members are written; all other
			// members keep their values.
			JsonData obj = GetObject( jdata, key );
			data.Id				= GetJsonInt( obj, "chaoId" );
			data.Level			= GetJsonInt( obj, "level" );
			data.Status			= (ServerChaoData.ChaoStatus)GetJsonInt( obj, "status" );
			data.Rarity			= GetJsonInt( obj, "rarity" );
			data.PowerUpLevel	= GetJsonInt( obj, "powerUpLevel" );
		}

		private static int[] GetJsonIntArray( JsonData jdata, string key )
		{
			JsonData array = GetJsonArray( jdata, key );
			int[] values = new int[array.Count];
			for ( int i = 0; i < values.Length; ++i )
			{
				// Each element goes through ToLong, so a non-numeric string element becomes 0. The
				// long is then narrowed as in GetJsonInt.
				values[i] = (int)ToLong( array[i] );
			}
			return values;
		}

		/// <summary>
		/// A time the server gives in seconds since 1970 (UTC), as a local time.
		/// </summary>
		private static DateTime GetJsonTime( JsonData jdata, string key )
		{
			// A missing key passes 0 to the conversion.
			return Utility.GetLocalDateTime( GetJsonLong( jdata, key ) );
		}

		private static long ToLong( JsonData value )
		{
			// A JsonData holds a single kind of value, so these tests pick the cast that matches
			// it.
			if ( value.IsInt )
			{
				return (int)value;
			}
			if ( value.IsLong )
			{
				return (long)value;
			}
			if ( value.IsDouble )
			{
				// Doubles are truncated toward zero: 3.9 gives 3 and -3.9 gives -3.
				return (long)(double)value;
			}
			if ( value.IsBoolean )
			{
				// true reads as 1 and false as 0.
				return (bool)value ? 1L : 0L;
			}
			long parsed;
			// Anything else, strings above all, is parsed from its text: "42" gives 42, while
			// "4.5" and "abc" give 0.
			return long.TryParse( value.ToString(), out parsed ) ? parsed : 0L;
		}
	}
}
