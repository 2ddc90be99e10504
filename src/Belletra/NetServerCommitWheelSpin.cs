using LitJson;

namespace Belletra
{
	/// <summary>
	/// Spins the item wheel. The reply gives the player state and the wheel with the segment won.
	/// </summary>
	public class NetServerCommitWheelSpin : NetBase
	{
		protected override void DoRequest()
		{
			SetAction( "Spin/commitWheelSpin" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultPlayerState	= NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
			resultWheelOptions	= NetUtil.AnalyzeWheelOptionsJson( jdata, "wheelOptions" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerCommitWheelSpin" );
		}

		public ServerPlayerState resultPlayerState { get; private set; }
		public ServerWheelOptions resultWheelOptions { get; private set; }
	}
}
