using System.Collections;
using Belletra;

public class ServerGetDailyMissionData
{
	private const string SuccessEvent = "ServerGetDailyMissionData_Succeeded";
	private const string FailEvent = "ServerGetDailyMissionData_Failed";

	/// <summary>
	/// The success event carries the daily challenge's bonuses and the days the player has played
	/// it in a row.
	/// </summary>
	public static IEnumerator Process()
	{
		NetServerGetDailyMissionData net = new NetServerGetDailyMissionData();
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			EventDispatch.GenerateEvent( SuccessEvent, net.resultIncentiveList, net.resultNumContinue );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
