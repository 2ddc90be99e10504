/*
 * Sends a request for energy to the friend whose id the constructor takes. It keeps the parsed
 * player state and the request's expiry time from the reply.
 */
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Asks a friend for energy; the reply gives the player state and when the request lapses.
	/// </summary>
	public class NetServerRequestEnergy : NetBase
	{
		public NetServerRequestEnergy( string friendId )
		{
			paramFriendId = friendId;
		}

		protected override void DoRequest()
		{
			SetAction( "Message/requestEnergy" );
			WriteActionParamValue( "friendId", paramFriendId );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultPlayerState = NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
			// Kept as the raw long the server sends; it is 0 when expireTime is missing.
			resultExpireTime = NetUtil.GetJsonLong( jdata, "expireTime" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerRequestEnergy", paramFriendId );
		}

		public string paramFriendId { get; set; }
		public ServerPlayerState resultPlayerState { get; private set; }
		public long resultExpireTime { get; private set; }
	}
}
