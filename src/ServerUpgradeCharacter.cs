using System.Collections;
using Belletra;

public class ServerUpgradeCharacter
{
	private const string SuccessEvent = "ServerUpgradeCharacter_Succeeded";
	private const string FailEvent = "ServerUpgradeCharacter_Failed";

	/// <summary>
	/// The reply's player state is copied into the shared one, which the success event carries.
	/// </summary>
	public static IEnumerator Process( int characterId, int abilityId, int abilityLevel )
	{
		NetServerUpgradeCharacter net = new NetServerUpgradeCharacter( characterId, abilityId, abilityLevel );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			net.resultPlayerState.CopyTo( playerState );

			EventDispatch.GenerateEvent( SuccessEvent, playerState );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
