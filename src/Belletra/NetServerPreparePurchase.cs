using LitJson;

namespace Belletra
{
	/// <summary>
	/// Tells the server that the player is about to buy a store item; the reply is only its status.
	/// </summary>
	public class NetServerPreparePurchase : NetBase
	{
		public NetServerPreparePurchase( int storeItemId )
		{
			paramStoreItemId = storeItemId;
		}

		protected override void DoRequest()
		{
			SetAction( "Store/preparePurchase" );
			WriteActionParamValue( "storeItemId", paramStoreItemId );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerPreparePurchase", paramStoreItemId );
		}

		public int paramStoreItemId { get; set; }
	}
}
