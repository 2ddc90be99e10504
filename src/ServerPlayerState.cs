using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player as the server holds them: energy, continues, distance run, records, character, daily
/// challenge, items and chao.
/// </summary>
public class ServerPlayerState
{
	public int m_numEnergy;							// free energy to start runs with
	public int m_numBuyEnergy;						// bought energy, spent after the free
	public int m_energyMax;							// energy comes back over time up to this
	public DateTime m_energyRenewsAt;				// when the next energy comes back
	public TimeSpan m_energyRefreshTime;			// time for one energy to come back
	public int m_numContinuesUsed;					// continues used in the current run
	public long m_totalDistance;					// distance run in all runs
	public int m_numRings;							// rings got free
	public int m_numBuyRings;						// rings bought
	public int m_numRedRings;						// red star rings got free
	public int m_numBuyRedRings;					// red star rings bought
	public int m_mainChaoId;						// the chao set as leader, 0 for none
	public int m_subChaoId;							// the chao set as support, 0 for none
	public int m_chaoRingBonus;						// percent more rings that the player's chao give
	public int m_totalHighScore;					// best score of one run
	public DateTime m_nextWeeklyLeaderboard;		// when the weekly ranking starts again
	public long m_maxDistance;						// longest run
	public int m_selectCharacterId;					// the character the player runs with
	public int m_numUnreadMessages;
	public int m_numBonusMedal;						// bonus medals earned, each lights one on the home page
	public ServerDailyChallengeData m_dailyChallengeData = new ServerDailyChallengeData();
	public List<ServerItemState> m_items = new List<ServerItemState>();
	public List<ServerChaoState> m_chaoStates = new List<ServerChaoState>();
	public List<ServerCharacterState> m_characterStates = new List<ServerCharacterState>();

	/// <summary>The free energy, as the screens name it.</summary>
	public int m_numFreeEnergy { get { return m_numEnergy; } set { m_numEnergy = value; } }

	public void CopyTo( ServerPlayerState to )
	{
		to.m_numEnergy			= m_numEnergy;
		to.m_energyMax			= m_energyMax;
		to.m_energyRenewsAt		= m_energyRenewsAt;
		to.m_energyRefreshTime	= m_energyRefreshTime;
		to.m_numContinuesUsed	= m_numContinuesUsed;
		to.m_totalDistance		= m_totalDistance;
		to.m_numRings			= m_numRings;
		to.m_numBuyRings		= m_numBuyRings;
		to.m_numRedRings		= m_numRedRings;
		to.m_numBuyRedRings		= m_numBuyRedRings;
		to.m_mainChaoId			= m_mainChaoId;
		to.m_subChaoId			= m_subChaoId;
		to.m_chaoRingBonus		= m_chaoRingBonus;
		to.m_numBuyEnergy		= m_numBuyEnergy;
		to.m_totalHighScore		= m_totalHighScore;
		to.m_nextWeeklyLeaderboard	= m_nextWeeklyLeaderboard;
		to.m_maxDistance		= m_maxDistance;
		to.m_selectCharacterId	= m_selectCharacterId;
		to.m_numUnreadMessages	= m_numUnreadMessages;
		to.m_numBonusMedal		= m_numBonusMedal;
		m_dailyChallengeData.CopyTo( to.m_dailyChallengeData );
		to.m_items				= new List<ServerItemState>( m_items );
		to.m_chaoStates			= new List<ServerChaoState>( m_chaoStates );
		to.m_characterStates	= new List<ServerCharacterState>( m_characterStates );
	}

	/// <summary>
	/// Brings the energy up to now, as the server would: one more for each refresh time that has
	/// passed since it renewed, up to the maximum.
	/// </summary>
	public void RefreshFakeState()
	{
		DateTime now = DCTime.GetCurrentTime();
		while ( m_numEnergy < m_energyMax && m_energyRenewsAt <= now && m_energyRefreshTime > TimeSpan.Zero )
		{
			m_numEnergy++;
			m_energyRenewsAt += m_energyRefreshTime;
		}
	}

	/// <summary>
	/// The player's number of an item becomes the state's; an item not held yet is added.
	/// </summary>
	public void UpdateItemState( ServerItemState state )
	{
		ServerItemState held = m_items.Find( item => item.m_itemId == state.m_itemId );
		if ( held != null )
		{
			held.m_num = state.m_num;
		}
		else
		{
			m_items.Add( state );
		}
	}

	/// <summary>
	/// How many of the item the player holds; 0 for one not held.
	/// </summary>
	public int GetNumItemById( int itemId )
	{
		ServerItemState held = m_items.Find( item => item.m_itemId == itemId );
		return held != null ? held.m_num : 0;
	}

	/// <summary>
	/// The item id of the kind of run item: 120000 on, in the kinds' order.
	/// </summary>
	public static int GetItemID( ServerConstants.RunModifierType type )
	{
		return 120000 + (int)type;
	}

	/// <summary>
	/// The player's chao of that id, or null.
	/// </summary>
	public ServerChaoState ChaoStateById( int id )
	{
		return m_chaoStates.Find( chao => chao.Id == id );
	}

	public int GetChaoStateArrayCount()
	{
		return m_chaoStates.Count;
	}

	/// <summary>
	/// The player's chao at that place in the list, in the server's order.
	/// </summary>
	public ServerChaoState ChaoStateByArrayIndex( int index )
	{
		return m_chaoStates[ index ];
	}

	/// <summary>
	/// The ring bonus of the player's chao as a fraction: 0.3 for 30 percent.
	/// </summary>
	public float GetChaoRingBonus()
	{
		return m_chaoRingBonus / 100.0f;
	}

	/// <summary>
	/// The ring bonus as the screens write it in percent, without the sign.
	/// </summary>
	public string GetChaoRingBonusPercentText()
	{
		return m_chaoRingBonus.ToString();
	}

	/// <summary>
	/// The player's character of the type; a state with id 0 for one the list lacks.
	/// </summary>
	public ServerCharacterState CharacterState( Characters.Type type )
	{
		ServerCharacterState state = m_characterStates.Find( character => Belletra.Constants.GetIdIndex( character.Id ) == (int)type );
		return ( state != null ) ? state : new ServerCharacterState();
	}

	public void Dump()
	{
		Debug.Log( string.Format( "PlayerState: energy {0}/{1}, renews at {2:yyyy-MM-dd HH:mm:ss} every {3}, continues used {4}, total distance {5}",
			m_numEnergy, m_energyMax, m_energyRenewsAt, m_energyRefreshTime, m_numContinuesUsed, m_totalDistance ) );
		foreach ( ServerItemState item in m_items )
		{
			Debug.Log( string.Format( "  item {0} x {1}", item.m_itemId, item.m_num ) );
		}
		foreach ( ServerChaoState chao in m_chaoStates )
		{
			Debug.Log( string.Format( "  chao {0} level {1} {2} rarity {3} power up {4}", chao.Id, chao.Level, chao.Status, chao.Rarity, chao.PowerUpLevel ) );
		}
	}
}
