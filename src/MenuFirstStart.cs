/*
 * Tracks, in static flags other code can poll, whether this start-up page has begun and whether it
 * has finished. Enabling the page marks it started and runs a coroutine. The coroutine waits for
 * the parent GuiTrigger's transition to end. If the player is a guest whose first tutorial is
 * done, it starts a guest login upgrade and waits until account mapping stops. Only then does it
 * mark completion and raise ServerGetNoticeInfo. OnGameReset clears both flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using static Belletra.Constants;


public class MenuFirstStart : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////
	// Class Member
	// Xeenが起動中か
	private static bool mIsStarted = false;
	public static bool IsStarted()
	{
		return mIsStarted;
	}
	// Xeenの起動が完了したか
	private static bool mIsComplete = false;
	/// <summary>
	/// Completion counts only while the started flag is also set.
	/// </summary>
	public static bool IsComplete()
	{
		return mIsStarted && mIsComplete;
	}


	////////////////////////////////////////////////////////////////////////////
	// Member
	// [SerializeField] 親となるGUITrigger
	[SerializeField] private GuiTrigger m_parentGuiTrigger = null;
	// 今受け取るイベントの配列
	private readonly string[] mInterestEvent = new string[]
	{
	};


	////////////////////////////////////////////////////////////////////////////
	// MonoBehaviour
	void OnEnable()
	{
		mIsStarted = true;

		// イベントの受け取り登録
		RegisterInterestEvent();

		// 次ページへの遷移準備ができるまで待つ
		StartCoroutine(Coroutin_BeginNextPage());
	}

	void Start()
	{
		// Registered in Start, apart from the list handled in OnEnable and OnDisable.
		EventDispatch.RegisterInterest("OnGameReset", this);
	}

	void OnDisable()
	{
		// イベントの受け取り登録解除
		UnregisterInterestEvent();
	}


	////////////////////////////////////////////////////////////////////////////
	// Event
	void RegisterInterestEvent()
	{
		for (int count = mInterestEvent.Length, i = 0;
			i < count;
			i++)
		{
			string eventName = mInterestEvent[i];
			EventDispatch.RegisterInterest(eventName, this);
		}
	}

	void UnregisterInterestEvent()
	{
		for (int count = mInterestEvent.Length, i = 0;
			i < count;
			i++)
		{
			string eventName = mInterestEvent[i];
			EventDispatch.UnregisterInterest(eventName, this);
		}
	}

	void Event_OnGameReset()
	{
		mIsStarted = false;
		mIsComplete = false;
	}

	IEnumerator Coroutin_BeginNextPage()
	{
		// Xeen起動の終了待ち
		do
		{
			// The do-while yields at least one frame before it checks the transition.
			yield return null;
		} while (m_parentGuiTrigger.Transition);

		// ゲスト未連携であれば強制連携チュートリアルを設定する
		if (SocialPlatform.IsGuest &
			MenuTutorialSystem.Instance.IsDone(Tutorial.emId._1))
		{
			SocialPlatform.LoginUpgradeGuest(false);
			do
			{
				yield return null;
			} while (SocialPlatform.IsAccountMapping | MenuServerLogin.IsAccountMapping);
		}

		// Xeen起動終了をSetup側に通知する
		mIsComplete = true;

		// お知らせ情報を取得するように通知する
		EventDispatch.GenerateEvent("ServerGetNoticeInfo");
	}
}
