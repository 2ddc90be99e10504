/*
 * Asks the server to set one ability of one character to a given level, and keeps the player state
 * it returns. The three constructor values are written as action parameters in the order
 * character, ability, level. GenerateRequest raises its event with the values in that same order.
 */
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Raises an ability of a character to a level. The reply gives the player state.
	/// </summary>
	public class NetServerUpgradeCharacter : NetBase
	{
		public NetServerUpgradeCharacter( int characterId, int abilityId, int abilityLevel )
		{
			paramCharacterId	= characterId;
			paramAbilityId		= abilityId;
			paramAbilityLevel	= abilityLevel;
		}

		protected override void DoRequest()
		{
			SetAction( "Character/upgradeCharacter" );
			WriteActionParamValue( "characterId", paramCharacterId );
			WriteActionParamValue( "abilityId", paramAbilityId );
			// The level is passed through as given. The parsed reply is the only record of the
			// state that results.
			WriteActionParamValue( "abilityLevel", paramAbilityLevel );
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
			EventDispatch.GenerateEvent( "ServerUpgradeCharacter", paramCharacterId, paramAbilityId, paramAbilityLevel );
		}

		public int paramCharacterId { get; set; }
		public int paramAbilityId { get; set; }
		public int paramAbilityLevel { get; set; }

		public ServerPlayerState resultPlayerState { get; private set; }
	}
}
