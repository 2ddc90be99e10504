/*
 * Result-screen chao icon: Init loads the chao's image through the download manager and, on
 * success, sets the image, level text and rarity sprites and flags IsDownloaded. A failed load
 * changes nothing. OnEnable restarts an attached position tween.
 */
using UnityEngine;
using Belletra;

public class MenuRsultChaoIcon : MonoBehaviour
{
	#region Serialize Properties
	[SerializeField]
	private UILabel m_levelLabel;

	[SerializeField]
	private UITexture m_chaoImage;
	
	[SerializeField]
	private UISprite m_rarityImage;

	[SerializeField]
	private UISprite m_rarityBgImage;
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
	
	public void Init(int id, int level,int rarity)
	{
		// "Max" when the owned chao is at max level, else the number; the text is built before
		// loading and captured by the callback.
		string levelText = Belletra.DataMediator.GetOwnChaoIsMaxLevelById(id) ? "Max" : level.ToString();
		// 実体
		if (id > 0)
		{
			// The chao's index is made into a downloadable item id with category 41.
			int itemId = Constants.MakeId(41, Constants.GetIdIndex(id));
			// Only a positive id starts a load; the failure callback does nothing, so IsDownloaded
			// stays false.
			Belletra.DLCManager.Instance.Load(itemId, delegate(AssetBundleResult result)
			{
				Texture tex = result.Texture;
				SetChaoImage(tex);
				SetLevel(levelText);
				SetRarity(rarity);
				m_isDownloaded = true;
			},
			delegate(Belletra.AssetBundleResult result)
			{
			});
		}
	}
	
	public void SetChaoImage(Texture tex)
	{
		if (m_chaoImage != null)
		{
			if (tex != null)
			{
				this.m_chaoImage.mainTexture = tex;
				this.m_chaoImage.active = true;
			}
			else
			{
				this.m_chaoImage.active = false;
			}
		}
	}

	/// <summary>
	/// Zero or negative levels hide the label through the string overload.
	/// </summary>
	public void SetLevel(int level)
	{
		if (level > 0)
			SetLevel(level.ToString());
		else
			SetLevel(string.Empty);
	}
	public void SetLevel(string level)
	{
		if (m_levelLabel != null)
		{
			// An empty string hides the label; any other text is shown after "Lv.", for example
			// "Lv.Max".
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
	
	public void SetRarity(int rarity)
	{
		if (m_rarityImage != null)
		{
			// Rarity 0 hides the badge and uses the plain frame; 1 and 2 choose the R and SR
			// sprites; other values leave both images as they were.
			switch (rarity)
			{
			case 0:
				m_rarityImage.enabled = false;
				break;
			case 1:
				m_rarityImage.spriteName = "icon_rare_r_00";
				m_rarityImage.enabled = true;
				break;
			case 2:
				m_rarityImage.spriteName = "icon_rare_sr_00";
				m_rarityImage.enabled = true;
				break;
			}
		}
		if (m_rarityBgImage != null)
		{
			switch (rarity)
			{
			case 0:
				m_rarityBgImage.spriteName = "frame_chao_n_00";
				m_rarityBgImage.enabled = true;
				break;
			case 1:
				m_rarityBgImage.spriteName = "frame_chao_r_00";
				m_rarityBgImage.enabled = true;
				break;
			case 2:
				m_rarityBgImage.spriteName = "frame_chao_sr_00";
				m_rarityBgImage.enabled = true;
				break;
			}
		}
	}
}
