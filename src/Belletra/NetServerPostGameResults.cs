/*
 * Posts one run's score, rings, distance and suspended flag, taken from the INTzlQbhnv object
 * given to the constructor, and parses the large reply. The player state, item wheel and mileage
 * state are built even when their parts are absent, with defaults in their place. The special sale
 * item is set only when the reply holds one; otherwise it is null. The two incentive lists are
 * private and read through count properties and indexed getters. paramMileage reads the distance
 * from the same results object each time it is asked.
 */
using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Posts the results of a run. The reply gives the player state, the item wheel, the mileage
	/// course, any special sale, the rewards of the daily mission and of the mileage course, and the
	/// evaluation before the run.
	/// </summary>
	public class NetServerPostGameResults : NetBase
	{
		public NetServerPostGameResults( INTzlQbhnv results )
		{
			paramResults = results;
		}

		protected override void DoRequest()
		{
			SetAction( "Game/postGameResults" );
			WriteActionParamValue( "score", paramResults.m_score );
			WriteActionParamValue( "numRings", paramResults.m_numRings );
			WriteActionParamValue( "distance", paramResults.m_distance );
			// The suspended flag is sent under the key closed.
			WriteActionParamBool( "closed", paramResults.m_isSuspended );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultPlayerState				= NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
			resultWheelOptions				= NetUtil.AnalyzeWheelOptionsJson( jdata, "wheelOptions" );
			resultMileageState				= NetUtil.AnalyzeMileageStateJson( jdata, "mileageState" );
			// IsExist is tested first so that an absent sale gives null. Without that test the
			// Analyze reader would return an object with every field at 0.
			resultSpecialSaleItem			= NetUtil.IsExist( jdata, "specialSaleItem" ) ? NetUtil.AnalyzeSpecialSaleItemJson( jdata, "specialSaleItem" ) : null;
			// 0 when the reply omits it.
			resultBeforeNumEvaluationGold	= NetUtil.GetJsonInt( jdata, "beforeNumEvaluationGold" );

			// Both lists are made new on each success. Their counts read 0 before one because the
			// properties treat null as empty.
			m_dailyMissionIncentiveList = new List<ServerItemState>();
			JsonData daily = NetUtil.GetJsonArray( jdata, "dailyMissionIncentiveList" );
			for ( int i = 0; i < daily.Count; ++i )
			{
				m_dailyMissionIncentiveList.Add( NetUtil.AnalyzeItemStateJson( daily[i], string.Empty ) );
			}
			m_mileageIncentiveList = new List<ServerMileageIncentive>();
			JsonData mileage = NetUtil.GetJsonArray( jdata, "mileageIncentiveList" );
			for ( int i = 0; i < mileage.Count; ++i )
			{
				m_mileageIncentiveList.Add( new ServerMileageIncentive() );
			}
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerPostGameResults", paramResults );
		}

		public INTzlQbhnv paramResults { get; set; }

		/// <summary>
		/// The distance the run went on the mileage course.
		/// </summary>
		public long paramMileage { get { return paramResults.m_distance; } }

		public ServerPlayerState resultPlayerState { get; private set; }
		public ServerWheelOptions resultWheelOptions { get; private set; }
		public ServerMileageState resultMileageState { get; private set; }
		public ServerSpecialSaleItem resultSpecialSaleItem { get; private set; }
		public int resultBeforeNumEvaluationGold { get; private set; }

		private List<ServerItemState> m_dailyMissionIncentiveList;
		private List<ServerMileageIncentive> m_mileageIncentiveList;

		public int resultDailyMissionIncentives { get { return m_dailyMissionIncentiveList == null ? 0 : m_dailyMissionIncentiveList.Count; } }
		public int resultMileageIncentives { get { return m_mileageIncentiveList == null ? 0 : m_mileageIncentiveList.Count; } }

		/// <summary>
		/// The indexes are not range-checked; read the matching count first, and call these only
		/// after a successful reply.
		/// </summary>
		public ServerItemState GetResultDailyMissionIncentive( int index )	{ return m_dailyMissionIncentiveList[index]; }
		public ServerMileageIncentive GetResultMileageIncentive( int index )	{ return m_mileageIncentiveList[index]; }
	}
}
