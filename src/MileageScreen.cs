/*
 * A results chain step for the mileage map whose close button ends the results flow with a game
 * reset back to the menu. ShowScreen arms m_requestResetOnClose. The first close while armed may
 * offer a special sale popup instead. The popup's close button, a finished purchase or a plain
 * close each lead to ResetGame, which resets, saves and disarms both flags.
 */
using UnityEngine;
using System.Collections;
public class MileageScreen : ResultsFlowScreen
{
    private bool m_requestResetOnClose = false;
    /// <summary>
    /// Limits the special sale popup to one offer per armed cycle, so a second close while still
    /// armed goes straight to the reset.
    /// </summary>
    private bool m_checkSpecialSale = false;

//  リザルト後プレクエ表示、リボン問題修正のためのブロッカー。
	[SerializeField]
	public GuiButtonBlocker m_buttonBlocker;
	
	public override bool ShowScreen( )
    {
        MenuMileageWindow.RequestGetMileageData = false;
        base.ShowScreen();

        m_requestResetOnClose = true;
        return true;
    }

	// Implementation of mileage window close button callback
	private void Trigger_ClosePage()
    {
        if (m_requestResetOnClose)
        {
            bool isSpecialSale = ServerInterface.SpecialSaleItem.m_itemId > 0;

            if (isSpecialSale == true && m_checkSpecialSale == false)
            {
                // 特別セール購入ダイアログを表示
                PopupSpecialSale popup = PopupBase.Create<PopupSpecialSale>(DialogStack.Type.SpecialSalePopup);
                popup.SetContent(ServerInterface.SpecialSaleItem);
                popup.TriggerBuyButton = () => { StartCoroutine(IsPurchaseInProgressCoroutine(popup)); };
                popup.VisibleCloseButton = true;
                popup.TriggerCloseButton = () => 
                {
                    StartCoroutine(ResetGame(0.5f));
                    if (MenuMileageMapCamera.Instance.CurrentMap != null)
                    {
                        MenuMileageMapCamera.Instance.CurrentMap.RemovePopup(popup);
                    }
                };
                popup.VisibleOkButton = false;
                popup.VisibleBackButton = false;
                if (MenuMileageMapCamera.Instance.CurrentMap != null)
                {
                    MenuMileageMapCamera.Instance.CurrentMap.AddPopup(popup);
                }

                m_checkSpecialSale = true;
            }
            else
            {
                StartCoroutine(ResetGame(0.5f));
            }

            // Blocks input through the assigned blocker once a reset path is taken;
            // OnTweenFinished lifts the block.
            if (m_buttonBlocker != null)	{ m_buttonBlocker.Blocked = true; }
        }
        else
        {
            // When not armed, the close only moves the menu stack to no page, with no reset.
            MenuStack.MoveToPage(null, false);
        }
	}

    private IEnumerator IsPurchaseInProgressCoroutine(PopupBase popup)
    {
        // The do-while always waits at least one frame before its first check, then polls every
        // frame until no purchase is in progress.
        do
        {
            yield return null;
        } while (StorePurchases.IsPurchaseInProgress() == true);

        StartCoroutine(ResetGame(0.5f));
        if (MenuMileageMapCamera.Instance.CurrentMap != null)
        {
            MenuMileageMapCamera.Instance.CurrentMap.RemovePopup(popup);
        }
    }

    private IEnumerator ResetGame(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // A pending communication-error reset takes the event route instead of a direct reset to
        // the menu.
        if (CommunicationErrorWatcher.Instance.IsWaitReset)
        {
            EventDispatch.GenerateEvent("RequestGameReset");
        }
        else
        {
            GameState.RequestReset(GameState.Mode.Menu);
        }
        PropertyStore.Save();

        m_requestResetOnClose = false;
        m_checkSpecialSale = false;
    }

    /// <summary>
    /// トゥイーン終了時に通知
    /// </summary>
    bool m_isFinish = false;
    /// <summary>
    /// Acts on every second notification: the first only sets m_isFinish, and the second lifts the
    /// button block and clears the flag.
    /// </summary>
    private void OnTweenFinished()
    {
        if (!m_isFinish)
        {
            m_isFinish = true;
        }
        else
        {
            if (m_buttonBlocker != null)	{ m_buttonBlocker.Blocked = false; }
            m_isFinish = false;
        }
    }
}
