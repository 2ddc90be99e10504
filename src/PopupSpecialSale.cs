/*
 * Special-sale popup: SetContent pushes a copy of each sale item and, a frame later, shows the top
 * one, loading its image when it has an item id and looking up the matching store entry. The buy
 * button closes the dialog, waits for the dialog transition to end, requests the purchase, runs
 * the buy callback and clears the button events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class PopupSpecialSale : PopupBase
{
	/// <summary>
	/// Initial capacity of the content stack; pushing more items still works.
	/// </summary>
	const int ContentPoolSize = 10;

	[SerializeField] GameObject m_itemInfo;
	[SerializeField] UILabel m_num;
	[SerializeField] UILabel m_text;
	[SerializeField] UILabel m_price;
	[SerializeField] UITexture m_image;
	[SerializeField] UILabel m_numBegin;
	[SerializeField] NumImage m_numAfter;
	[SerializeField] UISprite[] m_bgGlow = new UISprite[2];

	/// <summary>
	/// Items are only peeked, never popped, so the most recently pushed item is the one shown.
	/// </summary>
	private Stack<ServerSpecialSaleItem> m_stackedContent = new Stack<ServerSpecialSaleItem>(ContentPoolSize);
	private int m_storeItemId = 0;
	/// <summary>
	/// Static, so the most recent lookup is shared by all instances and used by the purchase
	/// coroutine.
	/// </summary>
	public static StoreContent.StoreEntry storeEntry = new StoreContent.StoreEntry();

	TriggerEvent m_triggerBuyButton = null;
	public TriggerEvent TriggerBuyButton
	{
		set { m_triggerBuyButton = value; }
	}

	AudioClip m_audioClipObject;
	public AudioClip AudioClipObject
	{
		set { m_audioClipObject = value; }
	}

	public void SetImage(Texture tex)
	{
		bool isSetTex = false;
		if (m_image != null)
		{
			if (tex != null)
			{
				this.m_image.mainTexture = tex;
				isSetTex = true;
			}
			else
				isSetTex = false;

			// The glow sprites follow the image and show only when a texture is set; every
			// m_bgGlow entry must be non-null.
			this.m_image.active = isSetTex;
			for (int i = 0; i < m_bgGlow.Length; i++)
				m_bgGlow[i].enabled = isSetTex;
		}
	}

	public void SetNum(int num)
	{
		if (m_num != null)
		{
			m_num.text = "x" + num.ToString();
			m_num.active = true;
		}
	}

	public void SetText(string text)
	{
		if (m_text != null)
		{
			if (text != string.Empty)
			{
				m_text.text = text;
				m_text.active = true;
			}
			else
				m_text.active = false;
		}
	}

	public void SetPrice(int price)
	{
		SetPrice(price.ToString());
	}

	public void SetPrice(string price)
	{
		if (m_price != null)
		{
			m_price.text = price;
			m_price.active = true;
		}
	}

	public void SetBonus(int begin, int after)
	{
		if (m_numBegin != null)
		{
			// Example: begin 20 shows "+20%"; an after value of 0 or less hides the number image.
			m_numBegin.text = "+" + begin + "%";
		}
		if (m_numAfter != null)
		{
			if (after > 0)
			{
				m_numAfter.Num = after;
				m_numAfter.enabled = true;
			}
			else
				m_numAfter.enabled = false;
		}
	}

	public void SetContent(ServerSpecialSaleItem specialSaleItem)
	{
		// Pushes a new object filled by CopyTo rather than the caller's instance.
		ServerSpecialSaleItem newContent = new ServerSpecialSaleItem();
		specialSaleItem.CopyTo(newContent);
		m_stackedContent.Push(newContent);		// 積む
		StartCoroutine(StartPendingActivation());
	}

	IEnumerator StartPendingActivation()
	{
		yield return null;		//m_itemInfoでNull参照になるのを回避
		UpdateContent();
	}

	private void UpdateContent()
	{
		// Skipped while inactive; the item stays on the stack but is shown only after a later
		// push.
		if (!gameObject.active)
			return;

		// m_num and m_text are not required here because their setters check for null themselves.
		if ((m_itemInfo == null) || (m_image == null) || (m_price == null) || (m_numBegin == null) || (m_numAfter == null))
			return;

		// アイテムを取り出し 参照するだけ。削除しない
		ServerSpecialSaleItem topEntry = m_stackedContent.Peek();		// Peekはスタックのてっぺんのオブジェクトを返すのみ

		// Positive item id: the info is hidden while the image loads; both callbacks fill the text
		// and reveal the info, and the failure path leaves the image as it was.
		if (topEntry.m_itemId > 0)
		{
			m_itemInfo.SetActive(false);
			m_storeItemId = topEntry.m_storeItemId;
			storeEntry = StoreContent.GetStoreEntryByStoreId(StoreContent.emGroup.SpecialSale, m_storeItemId);

			if (m_audioClipObject != null)
				Audio.PlayClip(m_audioClipObject, false);

			Belletra.DLCManager.Instance.Load(topEntry.m_itemId, delegate(AssetBundleResult result)
			{
				Texture tex = result.Texture;
				SetImage(tex);
				SetNum(topEntry.m_numItem);
				SetText(string.Empty);
				SetBonus(topEntry.m_AddPerValue, topEntry.m_bonusRate);
				SetPrice(topEntry.m_priceDisp);
				m_itemInfo.SetActive(true);
			}
				, delegate(Belletra.AssetBundleResult result)
				{
					SetNum(topEntry.m_numItem);
					SetText(string.Empty);
					SetBonus(topEntry.m_AddPerValue, topEntry.m_bonusRate);
					SetPrice(topEntry.m_priceDisp);
					m_itemInfo.SetActive(true);
				}
			);
		}
		else
		{
			// No item id: image and glow are hidden and the info is shown at once.
			SetImage(null);
			SetNum(topEntry.m_numItem);
			SetText(string.Empty);
			SetBonus(topEntry.m_AddPerValue, topEntry.m_bonusRate);
			SetPrice(topEntry.m_priceDisp);
			m_itemInfo.SetActive(true);
		}
	}

	private void Trigger_BuyButton()
	{
		CloseDialog();
		// The purchase waits until the close transition ends so it does not overlap the closing
		// dialog; the wait runs on the dialog stack, as the popup goes inactive once closed.
		DialogStack.StartStackCoroutine(IsDialogTransitionCoroutine());
	}

	IEnumerator IsDialogTransitionCoroutine()
	{
		do
		{
			yield return null;
		} while (DialogStack.IsDialogTransition());

		// Uses the static entry, which holds the last sale item looked up.
		if (storeEntry != null)
		{
			StorePurchases.RequestPurchase(storeEntry, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem);
		}

		if (m_triggerBuyButton != null)
		{
			m_triggerBuyButton();
		}

		ClearButtonEvent();
	}

	/// <summary>
	/// Clears the buy callback along with the base class's events.
	/// </summary>
	protected override void ClearButtonEvent()
	{
		base.ClearButtonEvent();
		m_triggerBuyButton = null;
	}
}
