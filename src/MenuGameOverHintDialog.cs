/*
 * When clicked, shows a jackpot hint popup if Belletra.Utility.IsAcrossDay reports true for its
 * PlayerPrefs key, and afterwards shows the next results screen. A coroutine waits for the popup
 * to be hidden before moving on.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ゲームオーバー後に出る、
/// ジャックポット入手を知らせるダイアログ
/// </summary>
public class MenuGameOverHintDialog : ResultsFlowScreen
{
	private const string PREF_KEY = "MenuGameOverHintDialog_Time" ;

	// ダイアログ表示中はTrue
	private bool m_isOpen = false;

	// タッチをするので画面を起動すると
	// ダイアログ処理を呼び出す
	// 処理が終わったら次
	void OnClick()
	{
		// 開いている否かのフラグ
		if (m_isOpen) {
			// Clicks alternate: a click made while m_isOpen is true only clears the flag and
			// starts nothing.
			m_isOpen = false;
			return;
		}
		else
		{
			m_isOpen = true;
		}

		// コルーチンスタート
		StartCoroutine( DoDialog() ) ;
	}

	//--------------------------------------------------------------
	// DoDialogの処理
	//--------------------------------------------------------------
	private IEnumerator DoDialog()
	{
		if(Belletra.Utility.IsAcrossDay(PREF_KEY))
		{
			bool isHintDialog = true;

			string message = LanguageStrings.First.GetString("SONICHINT_JACKPOT");

			PopupHint dialog = PopupBase.Create<PopupHint>(DialogStack.Type.HintPopup, false);
			dialog.SetMessageContent(message);
			dialog.TriggerOnHidden = () => {
				isHintDialog = false;
			};

			// Waits frame by frame until the popup's TriggerOnHidden callback clears the flag.
			while (isHintDialog) {
				yield return null;
			}
		}
		else
		{
			yield return null;
		}

		// Both branches end here; without the popup, the coroutine waits one frame first.
		m_nextScreen.ShowScreen();
	}

}
