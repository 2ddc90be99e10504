using LitJson;

namespace Belletra
{
	/// <summary>
	/// Gets both chao wheels: the normal one and the one paid with red star rings.
	/// </summary>
	public class NetServerGetChaoWheelOptions : NetBase
	{
		protected override void DoRequest()
		{
			SetAction( "Chao/getChaoWheelOptions" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultChaoWheelOptions		= NetUtil.AnalyzeChaoWheelOptionsJson( jdata, "chaoWheelOptions" );
			resultChaoWheelOptionsRSR	= NetUtil.AnalyzeChaoWheelOptionsJson( jdata, "chaoWheelOptionsRSR" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerGetChaoWheelOptions" );
		}

		public ServerChaoWheelOptions resultChaoWheelOptions { get; private set; }
		public ServerChaoWheelOptions resultChaoWheelOptionsRSR { get; private set; }
	}
}
