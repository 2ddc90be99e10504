/*
 * Shows a reward item icon: Init hides the count and effect sprites, then loads the item texture
 * by id through DLCManager. On success it shows the texture, the count image that matches the
 * number's digit count and the effect sprites. Selecting the icon opens a reward popup with a
 * localized message for the item.
 */
using UnityEngine; // GameObject.
using System;

using Belletra;

public class MenuSpinItemIcon : MonoBehaviour
{
	[SerializeField] UITexture	m_itemImage;
	[SerializeField] NumImage[]	m_itemNumImage;
	[SerializeField] UISprite[]	m_effectImage = new UISprite[2];
	int		m_itemId;
	int		m_itemNum;
	
	public void Init(int id, int num, bool effect)
	{
		m_itemId = id;
		m_itemNum = num;
		SetNum(0);
		SetEffect(false);

		// The failure callback does nothing, so after a failed load the count and effect stay
		// hidden.
		DLCManager.Instance.Load(m_itemId,
			delegate (AssetBundleResult result) 
			{
				Texture texture = result.Texture;
				SetItemImage(texture);
				SetNum(m_itemNum);
				SetEffect(effect);
			},
			delegate(AssetBundleResult result)
			{
			});
	}

	private void SetItemImage(Texture tex)
	{
		if(m_itemImage != null) {
			if(tex != null) {
				m_itemImage.mainTexture = tex;
				m_itemImage.enabled = true;
			} else {
				m_itemImage.enabled = false;
			}
		}
	}
	private void SetNum(int num)
	{
		int digit = 0;
		int tmpNum = num;
		// Counts decimal digits, so 25 gives 2 and 0 gives 0.
		while(tmpNum > 0) {
			tmpNum /= 10;
			digit++;
		}
		SetNum(digit, num);
	}
	private void SetNum(int digit, int num)
	{
		if(m_itemNumImage != null) {
			for(int i = 0; i < m_itemNumImage.Length; i++) {
				if(m_itemNumImage[i] != null) {
					// Entry i serves numbers with i+1 digits, so 25 enables only entry 1; a num of
					// 1 or less yields -1, which never matches, so every count image is hidden.
					int imageDigits = (num > 1 ? i+1 : -1);
					if(imageDigits == digit) {
						m_itemNumImage[i].Num = num;
						m_itemNumImage[i].enabled = true;
					} else {
						m_itemNumImage[i].enabled = false;
					}
				}
			}
		}
	}
	private void SetEffect(bool effect)
	{
		for(int i = 0; i < m_effectImage.Length; i++) {
			if(m_effectImage[i] != null) {
				m_effectImage[i].enabled = effect;
			}
		}
	}
	private void Trigger_SelectIcon()
	{
		int itemId = m_itemId;
		int itemNum = m_itemNum;
		// The dialog key is built from the item id, so id 5 looks up DIALOG_5.
		string	message = LanguageStrings.First.GetString("DIALOG_" + itemId.ToString());
	
		PopupReward popup = PopupBase.Create<PopupReward>(DialogStack.Type.RewardPopup);
		popup.SetContent(itemId, message, itemNum);
		popup.VisibleOkButton = true;
		popup.VisibleCloseButton = false;
		popup.VisibleBackButton = false;
	}
}
