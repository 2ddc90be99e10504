using System.Collections;
using Belletra;

public class ServerEquipChao
{
	private const string SuccessEvent = "ServerEquipChao_Succeeded";
	private const string FailEvent = "ServerEquipChao_Failed";

	/// <summary>
	/// Sets a chao to go with the player, as leader or sub, or to stay; the reply's player state
	/// is copied into the shared one, which the success event carries.
	/// </summary>
	public static IEnumerator Process( int chaoId, ServerChaoState.ChaoDealing chaoDealing )
	{
		NetServerEquipChao net = new NetServerEquipChao( chaoId, chaoDealing );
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
