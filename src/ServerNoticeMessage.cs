/*
 * Maps a fixed set of special notice ids to their notice items so their message text can be looked
 * up by id. Add(info) stores the item only when its id matches one of the constants and returns
 * whether it did; ServerNoticeInfo uses that result to keep such items out of its own list.
 */
using System.Collections.Generic;

using Belletra;

public class ServerNoticeMessage
{
	public const int CAMPAIGN_MESSAGE_ID		= 100000;
	public const int SPIN_GUID_MESSAGE_ID		= 110000;
	public const int CHAO_SPIN_GUID_MESSAGE_ID	= 120000;

	public const int CHAO_SPIN_NORMAL_BADGE_MESSAGE_ID	= 121000;
	public const int CHAO_SPIN_RSR_BADGE_MESSAGE_ID	= 121001;

	public const int CHAO_SPIN_NORMAL_NOTE_MESSAGE_ID	= 122000;
	public const int CHAO_SPIN_SPECIAL_NOTE_MESSAGE_ID	= 122001;

	public const int MILEAGE_GUID_MESSAGE_ID = 130000;

	public const int CHAO_TOKEN_NOTE_MESSAGE_ID = 140000;

	Dictionary<int, NetNoticeItem> m_dic;

	public ServerNoticeMessage()
	{
		m_dic = new Dictionary<int, NetNoticeItem>();
	}
	
	public bool Add(int id, NetNoticeItem info)
	{
		if (m_dic.ContainsKey(id))
		{
			// A repeated id replaces the stored item, so the latest notice wins; this overload
			// always returns true.
			m_dic[id] = info;
		}
		else
		{
			m_dic.Add(id, info);
		}

		return true;
	}

	public bool Add(NetNoticeItem info)
	{
		switch (info.Id)
		{
		case CHAO_SPIN_NORMAL_BADGE_MESSAGE_ID:
			return Add(CHAO_SPIN_NORMAL_BADGE_MESSAGE_ID, info);
			
		case CHAO_SPIN_RSR_BADGE_MESSAGE_ID:
			return Add(CHAO_SPIN_RSR_BADGE_MESSAGE_ID, info);

		case CHAO_SPIN_NORMAL_NOTE_MESSAGE_ID:
			return Add(CHAO_SPIN_NORMAL_NOTE_MESSAGE_ID, info);
			
		case CHAO_SPIN_SPECIAL_NOTE_MESSAGE_ID:
			return Add(CHAO_SPIN_SPECIAL_NOTE_MESSAGE_ID, info);

		case CAMPAIGN_MESSAGE_ID:
			return Add(CAMPAIGN_MESSAGE_ID, info);
			
		case SPIN_GUID_MESSAGE_ID:
			return Add(SPIN_GUID_MESSAGE_ID, info);
			
		case CHAO_SPIN_GUID_MESSAGE_ID:
			return Add(CHAO_SPIN_GUID_MESSAGE_ID, info);

		case MILEAGE_GUID_MESSAGE_ID:
			return Add(MILEAGE_GUID_MESSAGE_ID, info);
			
		case CHAO_TOKEN_NOTE_MESSAGE_ID:
			return Add(CHAO_TOKEN_NOTE_MESSAGE_ID, info);
		}

		// Any other id is not stored.
		return false;
	}
	
	public string GetMessage(int id)
	{
		NetNoticeItem item = null;

		if(m_dic.TryGetValue(id, out item))
		{
			return item.Message;
		}

		// An id never added gives an empty string rather than null.
		return string.Empty;
	}
}
