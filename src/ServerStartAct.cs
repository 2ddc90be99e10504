using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerStartAct
{
	private const string SuccessEvent = "ServerStartAct_Succeeded";
	private const string FailEvent = "ServerStartAct_Failed";

	/// <summary>
	/// The reply's player state is copied into the shared one; the success event carries it with the
	/// run's mileage bonus and chao token.
	/// </summary>
	public static IEnumerator Process( List<int> modifiers, string rentalFriendId, int energyBoost, bool talkFlag )
	{
		NetServerStartAct net = new NetServerStartAct( modifiers, rentalFriendId, energyBoost, talkFlag );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			net.resultPlayerState.CopyTo( playerState );

			EventDispatch.GenerateEvent( SuccessEvent, playerState, net.resultMileageBonus, net.resultSkillTokenId );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
