/*
 * Reads the daily challenge's bonus table and the player's count of days in a row from the reply.
 * The list is made anew on each success. Each element gives how many days in a row earn it, the
 * item id and the amount, and any missing field reads as 0.
 */
using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Gets the daily challenge's bonuses and the days the player has played it in a row.
	/// </summary>
	public class NetServerGetDailyMissionData : NetBase
	{
		protected override void DoRequest()
		{
			SetAction( "Game/getDailyMissionData" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultIncentiveList = new List<ServerDailyChallengeIncentive>();
			// Without incentiveList the loop body never runs, and resultIncentiveList is empty,
			// not null.
			JsonData incentives = NetUtil.GetJsonArray( jdata, "incentiveList" );
			for ( int i = 0; i < incentives.Count; ++i )
			{
				ServerDailyChallengeIncentive incentive = new ServerDailyChallengeIncentive();
				incentive.m_numIncentiveCont	= NetUtil.GetJsonInt( incentives[i], "numIncentiveCont" );
				incentive.m_itemId				= NetUtil.GetJsonInt( incentives[i], "itemId" );
				incentive.m_num					= NetUtil.GetJsonInt( incentives[i], "numItem" );
				resultIncentiveList.Add( incentive );
			}
			// Read from the top level of the reply, not from an incentive element.
			resultNumContinue = NetUtil.GetJsonInt( jdata, "numDailyChalCont" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerGetDailyMissionData" );
		}

		public List<ServerDailyChallengeIncentive> resultIncentiveList { get; private set; }
		public int resultNumContinue { get; private set; }
	}
}
