/*
 * Keeps one static tally of free and bought energy, plus the time the next free unit is due. Once
 * started, the component registers with EventDispatch for server success events. Each handler that
 * receives a player state copies its energy fields into the static properties. Login sets the
 * refill interval from server settings, and an award event adds free units locally. Callers poll
 * UpdateEnergy with a cap to grant the refills that have come due.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnergyStorage : MonoBehaviour
{
	private static bool s_storageCreated = false;
	/// <summary>
	/// Interval between free refills; it stays 30 seconds until login replaces it with the server
	/// setting.
	/// </summary>
	private static TimeSpan RefreshTime = new TimeSpan( 0, 0, 30 );
	public static int CountFree { get; private set; }
	public static int CountBuy { get; private set; }
	/// <summary>
	/// Bought units count toward the cap, but refills only ever raise CountFree.
	/// </summary>
	public static int Count { get { return CountFree + CountBuy; } }
	public static DateTime RenewsAt { get; private set; }

	void Start()
	{
		s_storageCreated = true;
		EventDispatch.RegisterInterest( "ServerLogin_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerRetrievePlayerState_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerCommitWheelSpin_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerStartAct_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerPostGameResults_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerUpgradeCharacter_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerUpgradeCharacter_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerUpdateMessage_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerSendInvite_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerPurchase_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerRedStarExchange_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerCommitChaoWheelSpin_Succeeded", this );
		EventDispatch.RegisterInterest( "OnEnergyAwarded", this );
		CountFree = 0;
		CountBuy = 0;
		RenewsAt = DateTime.MinValue;
	}

	void OnDestroy()
	{
		s_storageCreated = false;
	}

	void Update()
	{
	}

	private void UpdateState( ServerPlayerState playerState )
	{
		CountFree = playerState.m_numFreeEnergy;
		CountBuy = playerState.m_numBuyEnergy;
		RenewsAt = playerState.m_energyRenewsAt;
	}

	static bool CanAddEnergy( int maxEnergy )
	{
		// A refill is due only below the cap, and only when a renewal time has been set and has
		// already passed; DateTime.MinValue, set in Start, has zero ticks and so blocks refills.
		return
			(Count < maxEnergy) &&
			(0 < RenewsAt.Ticks) &&
			(RenewsAt <= Belletra.Utility.GetCurrentTime());
	}

	static public void UpdateEnergy( int maxEnergy )
	{
		bool check = EnergyStorage.CanAddEnergy( maxEnergy );
		if( check )
		{
			// Example: cap 5, Count 3, RefreshTime 30 s, RenewsAt 70 s ago. The first pass gives 4
			// and moves RenewsAt to 40 s ago, the second gives 5 at 10 s ago, then the cap ends
			// the loop.
			while( check )
			{
				CountFree++;
				RenewsAt += RefreshTime;
				check = EnergyStorage.CanAddEnergy( maxEnergy );
			}
			// The next refill is timed from now, so time left over from the last interval (10 s in
			// the example) is dropped; when nothing was due, RenewsAt is left unchanged.
			RenewsAt = Belletra.Utility.GetCurrentTime() + RefreshTime;
		}
	}

	private void Event_OnEnergyAwarded( int energyToAward )
	{
		// Added without checking the cap, so Count can exceed maxEnergy until the next player
		// state overwrites it.
		CountFree += energyToAward;
	}

	private void Event_ServerLogin_Succeeded()
	{
		RefreshTime = TimeSpan.FromSeconds( ServerInterface.SettingState.m_energyRefreshTime );
	}

	private void Event_ServerRetrievePlayerState_Succeeded( ServerPlayerState playerState )
	{
		UpdateState( playerState );
	}

	private void Event_ServerCommitWheelSpin_Succeeded( ServerPlayerState playerState, ServerWheelOptions wheelOptions )
	{
		// Each server handler from here on ignores its other arguments and only reapplies the
		// player state.
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerStartAct_Succeeded( ServerPlayerState playerState, ServerMileageBonus mileageBonus, int skillTokenId )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerPostGameResults_Succeeded( ServerPlayerState playerState, ServerWheelOptions wheelOptions, ServerMileageState mileageState, int beforeEvaluation, List<ServerItemState> dailyMissionIncentiveList, List<ServerMileageIncentive> mileageIncentiveList )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerUpgradeCharacter_Succeeded( ServerPlayerState playerState )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerUpdateMessage_Succeeded( ServerPlayerState playerState, List<ServerPresentState> presentList, List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerSendInvite_Succeeded( ServerPlayerState playerState, List<ServerPresentState> incentiveList )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerPurchase_Succeeded( ServerPlayerState playerState )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerRedStarExchange_Succeeded( ServerPlayerState playerState )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}

	private void Event_ServerCommitChaoWheelSpin_Succeeded( ServerPlayerState playerState, ServerChaoWheelOptions chaoWheelOptions, ServerChaoSpinResult resultChaoSpinResult )
	{
		Event_ServerRetrievePlayerState_Succeeded( playerState );
	}
}
