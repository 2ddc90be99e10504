/*
 * Coroutines for continuing a run, fetching mileage data and posting game results. Each one sends
 * a request, waits for it, copies the results into shared ServerInterface state and raises a
 * success event, or raises only the status code on failure. The mileage helpers build a fresh
 * ServerMileageState from the response and take totalDistance from the player state. They then
 * derive the current map position before copying the result into the shared mileage state.
 */
using UnityEngine;
using System.Collections;
using Belletra;

public class ServerContinue
{
	private const string SuccessEvent = "ServerContinue_Succeeded";
	private const string FailEvent = "ServerContinue_Failed";

	public static IEnumerator Process( int ContinueCount )
	{
		// WORKAROUND: 동일한 diffie-hellman 값으로 복호화키를 만들어버림으로써 발생하는 문제이니 1초만 지연
		float waitStartTime = Time.realtimeSinceStartup;
		while ( Time.realtimeSinceStartup - waitStartTime < 1.0f ) yield return null;

		NetServerContinue net = new NetServerContinue( ContinueCount );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			ServerPlayerState resultPlayerState = net.resultPlayerState;
			resultPlayerState.CopyTo( playerState );

			EventDispatch.GenerateEvent( SuccessEvent, playerState );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}

public class ServerGetMileageData
{
	private const string SuccessEvent = "ServerGetMileageData_Succeeded";
	private const string FailEvent = "ServerGetMileageData_Failed";

	public static IEnumerator Process()
	{
		NetServerGetMileageData net = new NetServerGetMileageData();
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerMileageState mileageState = ServerInterface.MileageState;
			ServerMileageState resultMileageState = MakeResultMileageState( net );
			resultMileageState.CopyTo( mileageState );

			EventDispatch.GenerateEvent( SuccessEvent, mileageState );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}

	static private ServerMileageState MakeResultMileageState( NetServerGetMileageData net )
	{
		ServerPlayerState playerState = ServerInterface.PlayerState;
		ServerMileageState resultMileageState = new ServerMileageState();
		net.resultMileageState.CopyTo( resultMileageState );
		// totalDistance comes from the local player state, not from the response, so PlayerState
		// must be current before this runs.
		resultMileageState.totalDistance = playerState.m_totalDistance;
		
		// 맵이 추가된 상태로 초기화 해야 한다.
		resultMileageState.currentMapIndex = resultMileageState.mapList.Count - 1;
		// The prev fields are set equal to the current ones, so after a fetch there is no pending
		// progress between the previous and current positions.
		resultMileageState.prevDistance = resultMileageState.currentDistance;
		resultMileageState.prevMapIndex = resultMileageState.currentMapIndex;

		return resultMileageState;
	}
}

public class ServerPostGameResults
{
    private const string SuccessEvent = "ServerPostGameResults_Succeeded";
    private const string FailEvent = "ServerPostGameResults_Failed";

    public static IEnumerator Process(INTzlQbhnv results)
    {
		NetServerPostGameResults net = new NetServerPostGameResults(results);
		net.Request();
		while ( net.IsExecuting() ) yield return null;

        if (net.IsSucceeded() == true)
        {
			ServerPlayerState playerState = ServerInterface.PlayerState;
			ServerPlayerState resultPlayerState = net.resultPlayerState;
			resultPlayerState.CopyTo( playerState );

			ServerWheelOptions wheelOptions = ServerInterface.WheelOptions;
			ServerWheelOptions resultWheelOptions = net.resultWheelOptions;
			resultWheelOptions.CopyTo( wheelOptions );

			ServerMileageState mileageState = ServerInterface.MileageState;
			// This runs after the player state CopyTo, so totalDistance in the new mileage state
			// comes from the player state this response just supplied.
			ServerMileageState resultMileageState = MakeResultMileageState(net, playerState);
			resultMileageState.CopyTo( mileageState );

			ServerSpecialSaleItem specialSaleItem = ServerInterface.SpecialSaleItem;
			ServerSpecialSaleItem resultSpecialSaleItem = MakeResultSpecialSaleItem(net);
			if( resultSpecialSaleItem != null )
			{
				resultSpecialSaleItem.CopyTo( specialSaleItem );
			}

			int resultBeforeNumEvaluation = net.resultBeforeNumEvaluationGold;

			System.Collections.Generic.List<ServerItemState> dailyMissionBonusList = ServerInterface.DailyMissionBonusList;
			dailyMissionBonusList.Clear();
			int resultDailyMissionIncentives = net.resultDailyMissionIncentives;
			for ( int i = 0; i < resultDailyMissionIncentives; i++ )
			{
				ServerItemState dailyMissionIncentive = net.GetResultDailyMissionIncentive( i );
				dailyMissionBonusList.Add( dailyMissionIncentive );
			}

		    System.Collections.Generic.List<ServerMileageIncentive> mileageIncentiveList = ServerInterface.MileageState.incentiveList;
		    // The list is cleared after the mileage state has been copied, so the shared incentive
		    // list ends up holding exactly this response's incentives. Each incentive is added
		    // both there and to a new list that goes to the event.
		    mileageIncentiveList.Clear();
		    int resultMileageIncentives = net.resultMileageIncentives;
		    System.Collections.Generic.List<ServerMileageIncentive> resultMileageIncentiveList = new System.Collections.Generic.List<ServerMileageIncentive>(resultMileageIncentives);
		    for (int i = 0; i < resultMileageIncentives; i++)
		    {
			    ServerMileageIncentive mileageIncentive = net.GetResultMileageIncentive(i);
			    resultMileageIncentiveList.Add(mileageIncentive);
                mileageIncentiveList.Add(mileageIncentive);
			}

			EventDispatch.GenerateEvent( SuccessEvent, playerState, wheelOptions, mileageState, resultBeforeNumEvaluation, dailyMissionBonusList, resultMileageIncentiveList );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
    }

	static private ServerMileageState MakeResultMileageState( NetServerPostGameResults net, ServerPlayerState playerState )
	{
		ServerMileageState resultMileageState = new ServerMileageState();
		net.resultMileageState.CopyTo( resultMileageState );
		resultMileageState.totalDistance = playerState.m_totalDistance;

		// Adds this run's mileage to the previous position and walks the maps from prevMapIndex,
		// subtracting each map's Goal distance until the remainder falls short of one. Example:
		// prevDistance 300 plus paramMileage 500 gives 800. A map with its Goal at 600 leaves 200,
		// and a next map with its Goal at 1000 stops there with currentDistance 200. If no map
		// stops the walk, the current fields keep the values copied from the response.
		int distance = resultMileageState.prevDistance + (int)net.paramMileage;
		for ( int i = resultMileageState.prevMapIndex; i < resultMileageState.mapList.Count; ++i )
		{
			// A map with no Goal event keeps eventDistance 0, so it is passed over without
			// reducing distance while distance is not negative.
			int eventDistance = 0;

			// 서버는 1개의 Goal Event만 가진다
			ServerMileageMap map = resultMileageState.mapList[ i ];
			for ( int j = 0; j < map.EventList.Count; ++j )
			{
				ServerMileageEvent ev = map.EventList[ j ];
				if ( ev.EventType == ServerMileageEvent.emEventType.Goal )
				{
					eventDistance = ev.Distance;
					break;
				}
			}

			if ( distance < eventDistance )
			{
				// 현재 스텝을 설정
				resultMileageState.currentMapIndex = i;
				resultMileageState.currentDistance = distance;
				break;
			}
		
			distance -= eventDistance;
		}
		
		return resultMileageState;
	}

	static private ServerSpecialSaleItem MakeResultSpecialSaleItem( NetServerPostGameResults net )
	{
		// 활성 중인 특별할인 아이템 리턴(C#에서 new는 0값 초기화라 괜찮음)
		ServerSpecialSaleItem saleitem	= new ServerSpecialSaleItem();
		// When the response has no sale item, a new default-constructed item is returned instead
		// of null.
		if( net.resultSpecialSaleItem != null )
		{
			net.resultSpecialSaleItem.CopyTo( saleitem );
		}

		return saleitem;
	}
}
