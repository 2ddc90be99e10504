/*
 * Fetches the items that are priced in rings and turns each element into an item id and a cost.
 * The list is rebuilt on each reply.
 */
using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Gets the items that the player can buy with rings, with their prices.
	/// </summary>
	public class NetServerGetRingItemList : NetBase
	{
		protected override void DoRequest()
		{
			SetAction( "Store/getRingItemList" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultRingItemList = new List<ServerRingItemState>();
			JsonData items = NetUtil.GetJsonArray( jdata, "ringItemList" );
			for ( int i = 0; i < items.Count; ++i )
			{
				ServerRingItemState state = new ServerRingItemState();
				state.m_itemId	= NetUtil.GetJsonInt( items[i], "itemId" );
				// The cost comes from the reply's price key; a missing price reads as 0.
				state.m_cost	= NetUtil.GetJsonInt( items[i], "price" );
				resultRingItemList.Add( state );
			}
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerGetRingItemList" );
		}

		public List<ServerRingItemState> resultRingItemList { get; private set; }
	}
}
