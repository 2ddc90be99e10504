/*
 * Sends a character id and a token count to unlock that character, and keeps the player state from
 * the reply. The constructor's values are written as the two action parameters and are passed in
 * the same order to the event that GenerateRequest raises.
 */
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Unlocks a character with a number of tokens. The reply gives the player state.
	/// </summary>
	public class NetServerUnlockCharacter : NetBase
	{
		public NetServerUnlockCharacter( int characterId, int numTokens )
		{
			paramCharacterId	= characterId;
			paramNumTokens		= numTokens;
		}

		protected override void DoRequest()
		{
			SetAction( "Character/unlockCharacter" );
			WriteActionParamValue( "characterId", paramCharacterId );
			// numTokens is sent as given; nothing on this side compares it with the tokens the
			// player holds.
			WriteActionParamValue( "numTokens", paramNumTokens );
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
			EventDispatch.GenerateEvent( "ServerUnlockCharacter", paramCharacterId, paramNumTokens );
		}

		public int paramCharacterId { get; set; }
		public int paramNumTokens { get; set; }

		public ServerPlayerState resultPlayerState { get; private set; }
	}
}
