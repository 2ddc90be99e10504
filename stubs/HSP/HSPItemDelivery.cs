// Stand-in for the social-platform SDK's HSPItemDelivery: only its callback type and item type are
// used; as nothing is bought, no item is ever delivered.
using System.Collections.Generic;

public class HSPItemDelivery
{
	public class HSPItemInfo
	{
		private HSPItemInfo()
		{
		}

		public string GetItemId()
		{
			return "";
		}

		public long GetItemSequence()
		{
			return 0;
		}

		public int GetQuantity()
		{
			return 0;
		}
	}

	public interface HSPRequestItemDeliveryCB
	{
		void OnRequestItemDelivery( HSPResult result, long transactionId, List<HSPItemInfo> itemInfoList, string receipt );
	}
}
