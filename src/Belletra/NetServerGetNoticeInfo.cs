/*
 * Fetches the notices and keeps them in a private list that callers read by count and by index.
 * Each element's fields are read one at a time, with absent values as 0 or null. The display type
 * is cast straight from the integer dispType.
 */
using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Gets the notices to show the player.
	/// </summary>
	public class NetServerGetNoticeInfo : NetBase
	{
		/// <summary>
		/// Created with the object and only appended to on success, so GetInfoCount is 0 before any
		/// reply arrives.
		/// </summary>
		private List<NetNoticeItem> m_items = new List<NetNoticeItem>();

		protected override void DoRequest()
		{
			SetAction( "Message/getNoticeInfo" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			JsonData notices = NetUtil.GetJsonArray( jdata, "noticeList" );
			for ( int i = 0; i < notices.Count; ++i )
			{
				NetNoticeItem item = new NetNoticeItem();
				item.Id			= NetUtil.GetJsonInt( notices[i], "id" );
				item.Message	= NetUtil.GetJsonString( notices[i], "message" );
				item.ImageId	= NetUtil.GetJsonInt( notices[i], "imageId" );
				item.Start		= NetUtil.GetJsonLong( notices[i], "start" );
				item.End		= NetUtil.GetJsonLong( notices[i], "end" );
				item.Priority	= NetUtil.GetJsonInt( notices[i], "priority" );
				item.Display	= (NetNoticeItem.DisplayType)NetUtil.GetJsonInt( notices[i], "dispType" );
				m_items.Add( item );
			}
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerGetNoticeInfo" );
		}

		public int GetInfoCount()
		{
			return m_items.Count;
		}

		/// <summary>
		/// The index is not range-checked here; it must be below GetInfoCount().
		/// </summary>
		public NetNoticeItem GetInfo( int index )
		{
			return m_items[index];
		}
	}
}
