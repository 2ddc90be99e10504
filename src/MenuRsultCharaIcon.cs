/*
 * Result-screen character icon: Init loads the character image by id and, on success, sets the
 * image and level label and flags IsDownloaded; a failed load changes nothing.
 */
using UnityEngine;
using Belletra;

public class MenuRsultCharaIcon : MonoBehaviour
{
	#region Serialize Properties
	[SerializeField]
	private UILabel m_levelLabel;

	[SerializeField]
	private UITexture m_charaImage;
	#endregion
	
	public bool IsDownloaded
	{
		get { return m_isDownloaded; }
	}
	
	private bool m_isDownloaded;
	
	void OnEnable()
	{
		TweenPosition tween = GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.Reset();
			tween.enabled = true;
		}
	}
	
	public void Init(int id, int level)
	{
		int index = Constants.GetIdIndex(id);
		// Example: level 20 with a max level of 20 shows "Max"; below the max the number is shown.
		string levelText = (level >= Belletra.DataMediator.GetCharacterMaxLevelByIndex(index)) ? "Max" : level.ToString();
		// 実体
		if (id > 0)
		{
			// Only a positive id loads; the success callback fills the icon and sets IsDownloaded.
			Belletra.DLCManager.Instance.Load(id, delegate(AssetBundleResult result)
			{
				Texture tex = result.Texture;
				SetCharaImage(tex);
				SetLevel(levelText);
				m_isDownloaded = true;
			},
			delegate(Belletra.AssetBundleResult result)
			{
			});
		}
	}
	
	public void SetCharaImage(Texture tex)
	{
		if (m_charaImage != null)
		{
			if (tex != null)
			{
				this.m_charaImage.mainTexture = tex;
				this.m_charaImage.active = true;
			}
			else
			{
				this.m_charaImage.active = false;
			}
		}
	}

	public void SetLevel(int level)
	{
		// Non-positive levels hide the label.
		if (level > 0)
			SetLevel(level.ToString());
		else
			SetLevel(string.Empty);
	}
	public void SetLevel(string level)
	{
		if (m_levelLabel != null)
		{
			if(level != string.Empty)
			{
				m_levelLabel.text = "Lv." + level;
				m_levelLabel.active = true;
			}
			else
			{
				m_levelLabel.active = false;
			}
		}
	}
}
