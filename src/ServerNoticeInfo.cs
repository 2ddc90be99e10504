/*
 * Keeps the server's notice list and tracks in PlayerPrefs which notices the player has seen.
 * Process fetches into the shared ServerInterface.NoticeInfo instance, keeping in-period notices
 * not taken by ServerNoticeMessage, sorted by priority. IsChecked reads per-notice "Date" and
 * "Show" keys written by SaveChecked and SaveNotShowFlag. The constructor subscribes to the
 * success, fail and game reset events; success moves the menu to the landing page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Belletra;

/// <summary>
/// お知らせ情報の管理クラス.
/// </summary>
public class ServerNoticeInfo
{
#region Constant
	private const string SuccessEvent	= "ServerGetNoticeInfo_Succeeded";
	private const string FailEvent		= "ServerGetNoticeInfo_Failed";
#endregion
#region Variable
	/// <summary>
	/// お知らせ情報の取得判定.
	/// </summary>
	bool m_isGetNoticeInfo = false;

	/// <summary>
	/// お知らせ情報リスト.
	/// </summary>
	List<NetNoticeItem> m_noticeItems;
#endregion
#region Function
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ServerNoticeInfo()
	{
		m_noticeItems = new List<NetNoticeItem>();

		EventDispatch.RegisterInterest(SuccessEvent, this);
		EventDispatch.RegisterInterest(FailEvent, this);
		EventDispatch.RegisterInterest("OnGameReset", this);
	}

	/// <summary>
	/// 全てのお知らせ情報を消化済みかどうかの判定.
	/// </summary>
	public bool IsAllChecked()
	{
		if(m_isGetNoticeInfo == false)
		{
			// Until a fetch has succeeded the answer is false, even when the list is empty, so an
			// unfetched state never reads as all seen.
			return false;
		}

		bool isAllChecked = true;

		int count = m_noticeItems.Count;

		for(int i = 0; i < count; ++i)
		{
			// The loop visits every item with no early exit; an empty fetched list gives true.
			isAllChecked &= IsChecked(m_noticeItems[i]);
		}

		return isAllChecked;
	}

	/// <summary>
	/// 指定したお知らせ情報を確認済みかどうか.
	/// </summary>
	public bool IsChecked(NetNoticeItem item)
	{
		bool isChcked = true;

		string isNotShowStr = string.Empty;

		isNotShowStr = PlayerPrefs.GetString(MakeKey(item, "Show"));

		// A "1" stored by SaveNotShowFlag marks the notice as checked no matter what date was
		// saved.
		if (isNotShowStr == "1")
		{
			return isChcked;
		}

		string defaultStr = "0";

		string checkedDateStr = string.Empty;

		checkedDateStr = PlayerPrefs.GetString(MakeKey(item, "Date"), defaultStr);

		if(item.IsEveryDay())
		{

			if(checkedDateStr == defaultStr)
			{
				isChcked = false;
			}
			else
			{
				DateTime checkedDate = Utility.GetLocalDateTime(Int64.Parse(checkedDateStr));

				DateTime serverTime = Utility.GetLocalDateTime(Utility.GetCurrentUnixTime());

				// Every-day notices count as checked only when the saved time and now share day,
				// month and year after conversion by Utility.GetLocalDateTime; saved at 23:59 and
				// checked at 00:01 the next day gives false.
				if (checkedDate.Day  != serverTime.Day)		isChcked = false;
				if (checkedDate.Month != serverTime.Month)	isChcked = false;
				if (checkedDate.Year != serverTime.Year)		isChcked = false;
			}
		}
		else if(item.IsOnce())
		{

			if(checkedDateStr == defaultStr)
			{
				isChcked = false;
			}
			else
			{
				isChcked = true;
			}
		}

		// Notices that are neither every-day nor once keep the initial true, so they never show as
		// unchecked.
		return isChcked;
	}

	/// <summary>
	/// 指定したお知らせ情報をキーに情報を保存.
	/// </summary>
	public void SaveChecked(NetNoticeItem item, bool isNotShow)
	{
		if (item != null)
		{
			long unixTime = Utility.GetCurrentUnixTime();

			PlayerPrefs.SetString(MakeKey(item, "Date"), unixTime.ToString());

			PlayerPrefs.Save();

			SaveNotShowFlag(item, isNotShow);
		}
	}

	/// <summary>
	/// 指定したお知らせ情報の確認済み情報をリセット.
	/// </summary>
	private void ResetChecked(NetNoticeItem item)
	{
		if (item != null)
		{
			PlayerPrefs.DeleteKey(MakeKey(item, "Date"));
			ResetNotShowFlag(item);
		}
	}

	/// <summary>
	/// 次回以降表示しないフラグを保存.
	/// </summary>
	public void SaveNotShowFlag(NetNoticeItem item, bool isNotShow)
	{
		if (item != null)
		{
			if(isNotShow)
			{
				PlayerPrefs.SetString(MakeKey(item, "Show"), "1");

				PlayerPrefs.Save();
			}
			else
			{
				// Clearing stores an empty string instead of deleting the key; IsChecked only
				// compares with "1", so both read as not hidden.
				PlayerPrefs.SetString(MakeKey(item, "Show"), string.Empty);

				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// 次回以降表示しないフラグをリセット.
	/// </summary>
	private void ResetNotShowFlag(NetNoticeItem item)
	{
		if (item != null)
		{
			PlayerPrefs.DeleteKey(MakeKey(item, "Show"));
		}
	}

	/// <summary>
	/// キー作成.
	/// </summary>
	private string MakeKey(NetNoticeItem item, string key)
	{
		// The id is zero-padded to eight digits, so id 42 with key "Date" gives
		// "Notice_Date_00000042".
		return "Notice_" + key + "_" + item.Id.ToString("d8");
	}

	/// <summary>
	/// お知らせ情報数取得.
	/// </summary>
	public int GetInfoCount()
	{
		return m_noticeItems.Count;
	}

	/// <summary>
	/// 指定のお知らせ情報取得.
	/// </summary>
	public NetNoticeItem GetInfo(int index)
	{
		NetNoticeItem item = null;

		if(m_noticeItems.Count > index)
		{
			item = m_noticeItems[index];
		}

		return item;
	}

	/// <summary>
	/// 情報のクリア.
	/// </summary>
	public void Clear()
	{
		m_noticeItems.Clear();
		m_isGetNoticeInfo = false;
	}

	/// <summary>
	/// お知らせ情報取得
	/// </summary>
	public static IEnumerator Process()
	{
		var instance = ServerInterface.NoticeInfo;

		NetServerGetNoticeInfo net = new NetServerGetNoticeInfo();
		
		// 送信
		net.Request();
		
		// Responseを待っている.
		while (net.IsExecuting())
		{
			yield return null;
		}

		// The list is cleared before the result is checked, so a failed request leaves no notices
		// and the fetched flag false.
		instance.Clear();

		if (net.IsSucceeded())
		{
			instance.m_isGetNoticeInfo = true;

			int count = net.GetInfoCount();

			for(int i = 0; i < count; ++i)
			{
				NetNoticeItem item = net.GetInfo(i);

				if(Utility.IsServerTimeWithinPeriod(item.Start, item.End))
				{
					// Items that ServerNoticeMessage accepts by id are stored there instead and
					// left out of this list.
					if (!ServerInterface.NoticeMessage.Add(item))
					{
						instance.m_noticeItems.Add(item);
					}
				}
			}

			// 優先度順に並び替え
			instance.m_noticeItems.Sort((NetNoticeItem a, NetNoticeItem b) => {
				// Subtraction orders by ascending Priority, so a lower value comes first.
				return a.Priority - b.Priority;
			});

			EventDispatch.GenerateEvent(SuccessEvent);
		}
		else
		{
			EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
		}
	}

#region EventDispatch-Function
	/// <summary>
	/// お知らせ情報取得成功通知を受け取ったとき
	/// </summary>
	void Event_ServerGetNoticeInfo_Succeeded()
	{
		MenuStack.MoveToLandingPage();
	}
	
	/// <summary>
	/// お知らせ情報取得失敗通知が来た時
	/// </summary>
	void Event_ServerGetNoticeInfo_Failed(ServerInterface.StatusCode statusCode)
	{
	}

	void Event_OnGameReset()
	{
		var instance = ServerInterface.NoticeInfo;

		instance.m_isGetNoticeInfo = false;
		instance.m_noticeItems.Clear();
	}
#endregion
#endregion
}
