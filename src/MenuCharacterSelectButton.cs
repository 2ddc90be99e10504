/*
 * Backs one button per character type. Enabling it loads that character's picture, a click stores
 * its type as the current selection, and each OnCharacterSelect event shows its selected frame
 * only when its type is the current one.
 */
using UnityEngine;
using Belletra;

public class MenuCharacterSelectButton : MonoBehaviour 
{
	[SerializeField]
	private UITexture m_charaImage;
	
	[SerializeField]
	private UISprite m_selectedImage;
	
	[SerializeField]
	private Characters.Type m_character;

	private int m_charaId;

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Start()
	{
		EventDispatch.RegisterInterest("OnCharacterSelect", this);
	}

	/// <summary>
	/// ボタンが押された
	/// </summary>
	private void OnClick()
	{
		MenuCharacterWindow.CurrentCharacterSelection = m_character;
	}

	void OnEnable()
	{
		// Image ids use the CHARACTER_IMAGE category, and the load runs again on every enable.
		m_charaId = Constants.MakeId((int)(Constants.Category.CHARACTER_IMAGE), (int)m_character);

		DLCManager.Instance.Load(m_charaId, delegate(AssetBundleResult result)
		{
			Texture tex = result.Texture;
			SetCharaImage(tex);
		}, delegate (AssetBundleResult result)
		{
		}
			);
	}

	/// <summary>
	/// キャラテクスチャの設定
	/// </summary>
	private void SetCharaImage(Texture tex)
	{
		if(m_charaImage != null)
		{
			// A null texture hides the image instead of leaving the old one.
			if(tex != null)
			{
				m_charaImage.mainTexture = tex;		
				m_charaImage.enabled = true;
			}
			else
			{
				m_charaImage.enabled = false;
			}
		}
	}

	/// <summary>
	/// キャラクター選択イベント
	/// </summary>
    void Event_OnCharacterSelect()
    {
        if (m_selectedImage != null) 
		{
			bool isSelected = (m_character == MenuCharacterWindow.CurrentCharacterSelection);
            m_selectedImage.enabled = isSelected;
        }
    }
}
