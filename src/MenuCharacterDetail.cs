/*
 * Holds the detail panel for one character: name, comment, a cost shown plainly or as a campaign
 * before and after pair, a level-max state, a lock state, and one ability line per label. Callers
 * drive it through property setters, each storing the value and updating the matching UI objects.
 * Ability lines are added one at a time, with repeated ids skipped, and are cleared all together.
 * Start resets the name, cost, lock state and abilities.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuCharacterDetail : MonoBehaviour 
{
	// 能力表示文字最大数
	private const int ABILITY_NUM = 5;

	// 能力表示文字配列
	[SerializeField]
	private UILabel[] m_abilityText = new UILabel[ABILITY_NUM];

	// 名前表示文字
	[SerializeField]
	private UILabel m_nameText;

	// コスト表示文字
	[SerializeField]
	private UILabel m_costText;
	
	// キャンペーン時のBefore表示文字
	[SerializeField]
	private UILabel m_campaignBeforeCostText;
	
	// キャンペーン時のAfter表示文字
	[SerializeField]
	private UILabel m_campaignAfterCostText;
	
	// コスト表示を囲っている円
	[SerializeField]
	private UISprite m_costRingObject;

	// コスト文字
	[SerializeField]
	private GameObject m_costObject;
	
	// コストのキャンペーン適用前後文言
	[SerializeField]
	private GameObject m_costNotCampaignObject;
	[SerializeField]
	private GameObject m_costCampaignObject;
	
	// キャラクター未解放テキスト
	[SerializeField]
	private GameObject m_unlockObject;
	
	// レベルアップボタン
	[SerializeField]
	private MenuCharacterLvupButton m_lvupButton;

	// コメント
	[SerializeField]
	private UILabel m_commentText;

	// 能力の次に表示する文字の番号
	private int m_index;
	
	// コスト
	private int m_cost;
	
	// キャンペーン時 レベルアップ費用
	private int m_campaignCost;

	// レベルが最大になったかどうか
	private bool m_isLevelMax;
	
	// キャラクター開放状態かどうか
	private bool m_unlock;
	
	// 同じ能力を多重表示しないために保持しておく
	private Dictionary<int, string> m_abilityTextDic = new Dictionary<int, string>();
	
	/// <summary>
	/// 名前取得・設定
	/// </summary>
	public string Name
	{
		get
		{
			return m_nameText.text;
		}
		set
		{
			if (null != m_nameText)
			{
				m_nameText.text = value;
			}
		}
	}
	
	/// <summary>
	/// キャラクターコメント取得・設定
	/// </summary>
	public string Comment
	{
		get
		{
			return m_commentText.text;
		}
		set
		{
			if (null != m_commentText)
			{
				// An empty comment disables the label but keeps its previous text.
				if(string.Empty == value)
				{
					m_commentText.enabled = false;
				}
				else
				{					
					m_commentText.text = value;
					m_commentText.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// コスト取得・設定
	/// </summary>
	public int Cost
	{
		get 
		{
			return m_cost; 
		}
		set 
		{
			m_cost = value;
			if (null != m_costText)
			{
				// Zero or less shows --- in both the plain label and the campaign-before label.
				// m_campaignBeforeCostText is written without its own check, so it must be
				// assigned whenever m_costText is.
				if( 0 < m_cost )
				{
					m_costText.text = m_cost.ToString();
					m_campaignBeforeCostText.text = m_cost.ToString();
				}
				else
				{
					m_costText.text = "---";
					m_campaignBeforeCostText.text = "---";
				}
			}
		}
	}
	
	/// <summary>
	/// キャンペーン時のコスト取得・設定
	/// </summary>
	public int CampaignCost
	{
		get 
		{
			return m_campaignCost; 
		}
		set 
		{
			m_campaignCost = value;
			if (null != m_campaignAfterCostText)
			{
				// A positive campaign price swaps the plain cost group for the campaign group and
				// shows the new price. Otherwise the plain group comes back and the after label
				// reads ---.
				if( 0 < m_campaignCost )
				{
					if(null != m_costNotCampaignObject){
						m_costNotCampaignObject.SetActive(false);
					}
					if(null != m_costCampaignObject){
						m_costCampaignObject.SetActive(true);
					}
					m_campaignAfterCostText.text = m_campaignCost.ToString();
				}
				else
				{
					if(null != m_costNotCampaignObject){
						m_costNotCampaignObject.SetActive(true);
					}
					if(null != m_costCampaignObject){
						m_costCampaignObject.SetActive(false);
					}
					m_campaignAfterCostText.text = "---";
				}
			}
		}
	}

	/// <summary>
	/// レベルMAXかの取得・設定
	/// </summary>
	public bool LevelMax
	{
		get 
		{
			return m_isLevelMax; 
		}
		set 
		{
			m_isLevelMax = value;

			// At max level the cost and the level-up button are hidden; setting false shows both
			// again.
			bool active = !m_isLevelMax;
			if (null != m_costObject)
			{
				m_costObject.SetActive(active);
			}

			if (null != m_lvupButton)
			{
				m_lvupButton.gameObject.SetActive(active);
			}
		}
	}
	
	/// <summary>
	/// キャラクター開放状態かの取得・設定
	/// </summary>
	public bool Unlock
	{
		get 
		{
			return m_unlock; 
		}
		set 
		{
			m_unlock = value;
			if(true == m_unlock)
			{
				if (null != m_unlockObject)
				{
					m_unlockObject.SetActive(false);
				}
			}
			else
			{
				if (null != m_unlockObject)
				{
					m_unlockObject.SetActive(true);
				}
			}

			// The level-up button's lock state follows this panel's. m_lvupButton has no null
			// check here, so it must be assigned.
			m_lvupButton.Unlock = m_unlock;
		}
	}
	
	/// <summary>
	/// 能力文字設定
	/// </summary>
	/// <param name="id"> 比較用ID</param>
	/// <param name="text">能力のテキスト</param>
	public void AddAbilityText(int id, string text)
	{
		// 設定可能量を超えていたら設定を行わない
		if(m_abilityText.Length <= m_index){
			// Once every label is used, further text is dropped; with five labels, the sixth
			// distinct id returns here.
			return;
		}

		// 同じ能力は表示しない
		if(m_abilityTextDic.ContainsKey(id)){
			// A repeated id is ignored even if its text differs, and it uses no label.
			return;
		}
		
		// 能力表示
		m_abilityText[m_index].text = text;
		m_abilityText[m_index].enabled = true;

		// 同じ能力を表示しないように記録
		m_abilityTextDic.Add(id, text);

		// 次のインデックスに移動
		++m_index;
	}

	/// <summary>
	/// 能力文字消去
	/// </summary>
	public void ClearAbilityText()
	{
		// 先頭インデックスに
		m_index = 0;

		// 同じ能力表示チェック用記録を削除
		m_abilityTextDic.Clear();
		
		// Every label is blanked and disabled, so AddAbilityText refills them from the first.
		for(int i=0; i<m_abilityText.Length; ++i)
		{
			m_abilityText[i].text = string.Empty;
			m_abilityText[i].enabled = false;
		}
	}

	/// <summary> 
	/// 初期化
	/// </summary>
	protected virtual void Start()
	{
		// 値をクリア
		this.Name = string.Empty;
		// Cost 0 shows ---. Unlock false shows the lock text and gives the level-up button its
		// locked look.
		this.Cost = 0;
		this.Unlock = false;
		this.ClearAbilityText();
	}
}
