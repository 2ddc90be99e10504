/*
 * Fetches energy boost entries as a coroutine and hands each one to the shared EnergyBoostState
 * through Regist, without clearing that state first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerGetEnergyBoostList
{
	private const string SuccessEvent = "ServerGetEnergyBoostList_Succeeded";
	private const string FailEvent = "ServerGetEnergyBoostList_Failed";

	public static IEnumerator Process()
	{
		NetServerGetEnergyBoostList net = new NetServerGetEnergyBoostList();

		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerEnergyBoostState energyBoostState = ServerInterface.EnergyBoostState;

			int resultEnergyBoostLists = net.resultLists;
			for ( int i = 0; i < resultEnergyBoostLists; i++ )
			{
				ServerEnergyBoostData energyBoostData = net.GetResultEnergyBoostData( i );
				energyBoostState.Regist( energyBoostData );
			}

			// The success event carries no data; listeners read ServerInterface.EnergyBoostState,
			// which has been updated by this point.
			EventDispatch.GenerateEvent( SuccessEvent );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
