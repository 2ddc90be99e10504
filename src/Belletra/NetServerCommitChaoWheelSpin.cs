/*
 * Asks the game server to spin a chao wheel of the given type through NetBase's request flow.
 * DoRequest names the action and writes the spin type, and DoDidSuccess, reached only on an Ok
 * reply, fills the four result properties from the reply's parts.
 */
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Spins a chao wheel. The reply gives what it won, both chao wheels and the player state.
	/// </summary>
	public class NetServerCommitChaoWheelSpin : NetBase
	{
		public NetServerCommitChaoWheelSpin( ServerConstants.ChaoSpinType chaoSpinType )
		{
			paramChaoSpinType = chaoSpinType;
		}

		protected override void DoRequest()
		{
			SetAction( "Chao/commitChaoWheelSpin" );
			// The enum is sent as its integer value.
			WriteActionParamValue( "chaoSpinType", (int)paramChaoSpinType );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultPlayerState			= NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
			resultChaoWheelOptions		= NetUtil.AnalyzeChaoWheelOptionsJson( jdata, "chaoWheelOptions" );
			resultChaoWheelOptionsRSR	= NetUtil.AnalyzeChaoWheelOptionsJson( jdata, "chaoWheelOptionsRSR" );
			resultChaoWheelResult		= NetUtil.AnalyzeChaoSpinResultJson( jdata, "chaoSpinResult" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			// Carries the stored spin type, so a resend after a failure repeats the same spin.
			EventDispatch.GenerateEvent( "ServerCommitChaoWheelSpin", paramChaoSpinType );
		}

		public ServerConstants.ChaoSpinType paramChaoSpinType { get; set; }

		/// <summary>
		/// Set only by DoDidSuccess, so after a failed request these keep whatever they held
		/// before.
		/// </summary>
		public ServerPlayerState resultPlayerState { get; private set; }
		public ServerChaoWheelOptions resultChaoWheelOptions { get; private set; }
		public ServerChaoWheelOptions resultChaoWheelOptionsRSR { get; private set; }
		public ServerChaoSpinResult resultChaoWheelResult { get; private set; }
	}
}
