/*
 * Requests the player state and parses the object under playerState through NetUtil. An absent
 * object yields a state whose read fields are all 0.
 */
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Gets the player state.
	/// </summary>
	public class NetServerRetrievePlayerState : NetBase
	{
		protected override void DoRequest()
		{
			SetAction( "Player/getPlayerState" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultPlayerState = NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerRetrievePlayerState" );
		}

		public ServerPlayerState resultPlayerState { get; private set; }
	}
}
