/*
 * Fetches the item wheel and parses the object under wheelOptions. If that object is absent, every
 * wheel field reads as 0 or as an empty array.
 */
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Gets the item wheel.
	/// </summary>
	public class NetServerGetWheelOptions : NetBase
	{
		protected override void DoRequest()
		{
			SetAction( "Spin/getWheelOptions" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultWheelOptions = NetUtil.AnalyzeWheelOptionsJson( jdata, "wheelOptions" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerGetWheelOptions" );
		}

		public ServerWheelOptions resultWheelOptions { get; private set; }
	}
}
