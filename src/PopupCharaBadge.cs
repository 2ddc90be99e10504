/*
 * Shows a popup describing one character's badge: its picture, name, level, held count, price with
 * or without a campaign discount, up to four ability lines, and which action button to offer. A
 * caller pushes a character state and campaign with SetContent. One frame later a coroutine peeks
 * the newest entry and fills the labels from data lookups. It then loads the picture
 * asynchronously and reveals the info block only when that load succeeds. The Equip and Remove
 * buttons run the callbacks set through the write-only properties and then close the popup;
 * ClearButtonEvent drops those callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class PopupCharaBadge : PopupBase {

	/// <summary>
	/// Initial capacity of the content stack; the stack still grows past it.
	/// </summary>
	private const int ContentPoolSize = 10;

	/// <summary>
	/// The numeric values double as indexes into m_buttonObject. SetButtonType activates only the
	/// object whose index equals the value, so that array must be ordered Ok, Equip, Remove.
	/// </summary>
	public enum emOkButtonType {
		Ok = 0,				// OKボタンのみ
		Equip,				// 装備ボタンと戻るボタン
		Remove,				// 外すボタンと戻るボタン
	}

	//! 能力値ラベルオブジェクト
	[SerializeField]
	private UILabel[] m_abilityLabel = new UILabel[4];
	private const int ABILITY_NUM = 4;
	//! チャラオブジェクト
	[SerializeField]
	private GameObject m_charaInfo;

	[SerializeField]
	private UILabel m_nameLabel;

	[SerializeField]
	private UILabel m_levelLabel;

	//! Ship 購入コスト(カンペーン無)用ラベルオブジェクト
	[SerializeField]
	private GameObject m_notCampaign;

	//! Ship 購入コスト(カンペーン有)用ラベルオブジェクト
	[SerializeField]
	private GameObject m_campaign;

	//! Ship 購入コストラベルオブジェクト
	[SerializeField]
	private UILabel m_notCampaignCostLabel;

	//! Ship 贈ったリング(カンペーン有)ラベルオブジェクト
	[SerializeField]
	private UILabel m_campaignBeforeCostLabel;

	[SerializeField]
	private UILabel m_campaignAfterCostLabel;

	//! Ringイメージ用テクスチャオブジェクト
	[SerializeField] 
	private UITexture m_image;

	[SerializeField] 
	private UILabel m_numLabel;

	[SerializeField]
	private GameObject[] m_buttonObject;
	
	// バッジ
	[SerializeField]
	private MenuBadge m_saleBadge;

	private AudioClip m_audioClipObject;

	private TriggerEvent m_triggerEquipButton;

	private TriggerEvent m_triggerRemoveButton;

	public AudioClip AudioClipObject { set{ m_audioClipObject = value; } }

	public TriggerEvent TriggerEquipButton { set { m_triggerEquipButton = value; } }

	public TriggerEvent TriggerRemoveButton { set { m_triggerRemoveButton = value; } }

	/// <summary>
	/// One queued display request. Nothing in this class pops the stack, so the most recent push is
	/// the entry that gets shown.
	/// </summary>
	class Content
	{
		public bool m_active;
		
		public ServerCharacterState m_state;

		public ServerCampaignData m_campaign;
	}
	
	private Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);

	private Content m_topEntryContent;
	
    protected override void Start()
	{
		base.Start();
	}

	//! [OK]ボタン挙動
	protected override void Trigger_OkButton()
	{
		base.Trigger_OkButton();
	}
	
    //! [Close]ボタン挙動
	protected override void Trigger_CloseButton()
	{
		base.Trigger_CloseButton();
	}

	//! [Equip]ボタン挙動
	private void Trigger_EquipButton()
	{
		// The callback runs before the popup closes; with none set, the button only closes it.
		if(m_triggerEquipButton != null)
			m_triggerEquipButton();

		Trigger_CloseButton();
	}
	
	//! [Remove]ボタン挙動
	private void Trigger_RemoveButton()
	{
		if(m_triggerRemoveButton != null)
			m_triggerRemoveButton();

		Trigger_CloseButton();
	}
	
	//! アイコンセット
	public void SetImage(Texture tex)
	{
		SetImage(tex, Color.white);
	}
	
	//! アイコンセット
	public void SetImage(Texture tex, Color color)
	{
		// A null texture hides the image without clearing it, so the earlier texture stays
		// assigned but invisible.
		if (m_image != null) {
			if(tex != null) {
				m_image.mainTexture			= tex;
				m_image.color	= color;
				m_image.active				= true;
			}
			else {
				m_image.active				= false;
			}
		}
	}

	//! Name セット
	public void SetName(string name)
	{
		if (m_nameLabel != null) {
			// Only an exactly empty string hides the label; any other value, including null,
			// passes the check and is assigned as text.
			if(name != string.Empty) {
				m_nameLabel.text			= name;
				m_nameLabel.active			= true;
			}
			else {
				m_nameLabel.active			= false;
			}
		}
	}
	
	//! Level Set
	public void SetLevel(int level)
	{
		// Levels of 0 or below become an empty string, which hides the label; 3 becomes "3" and
		// shows "Lv.3".
		if(level > 0) {
			SetLevel(level.ToString());
		}
		else {
			SetLevel(string.Empty);
		}
	}
	
	//! Level Set
	public void SetLevel(string level)
	{
		if (m_levelLabel != null) {
			if(level != string.Empty) {
				// The prefix is added here, so SetLevel("Max") shows "Lv.Max".
				m_levelLabel.text			= "Lv." + level;
				m_levelLabel.active			= true;
			}
			else {
				m_levelLabel.active			= false;
			}
		}
	}

	//! 保有数セット
	public void SetNum(int num)
	{
		if(m_numLabel != null) {
			if(num > 0) {
				m_numLabel.text = "x" + num.ToString();
				m_numLabel.gameObject.SetActive(true);
			}
			else {
				m_numLabel.gameObject.SetActive(false);
			}
		}
	}

	//! 購入コストセット
	public void SetCost(int cost)
	{
		SetCost(cost, 0);
	}

	//! 購入コストセット
	public void SetCost(int cost, int campaignCost)
	{
		// A positive campaign cost selects the campaign group, showing both prices (cost 300
		// before, 200 after) and hiding the plain group. Otherwise the plain group shows only when
		// cost is above 0, so SetCost(0) hides both groups.
		if(campaignCost > 0 ) {
			if(m_campaign != null) {
				m_campaign.SetActive(true);
				if(m_campaignBeforeCostLabel != null) {
					m_campaignBeforeCostLabel.text	= cost.ToString();
				}
				if(m_campaignAfterCostLabel  != null) {
					m_campaignAfterCostLabel.text	= campaignCost.ToString();
				}
			}
			if(m_notCampaign != null) {
				m_notCampaign.SetActive(false);
			}
		}
		else {
			if(m_notCampaign != null) {
				if(cost > 0 ) {
					if(m_notCampaignCostLabel != null) {
						m_notCampaignCostLabel.text	= cost.ToString();
					}
					m_notCampaign.SetActive(true);
				}
				else {
					m_notCampaign.SetActive(false);
				}
			}
			if(m_campaign != null) {
				m_campaign.SetActive(false);
			}
		}
	}
	
	public void SetAbility(int index, string text)
	{
		if(m_abilityLabel != null) {
			// Indexes at or past the array length are ignored.
			if(m_abilityLabel.Length > index) {
				if(m_abilityLabel[index] != null) {
					m_abilityLabel[index].text = text;
				}
			}
		}
	}

	//! [OK][Equip][Remove]ボタン表示変更
	public void SetButtonType(emOkButtonType type)
	{
		// Type Ok (0) activates element 0 and deactivates the rest; any element past index 2 is
		// always switched off.
		for(int i = 0; i < m_buttonObject.Length; i++) {
			if(m_buttonObject[i] != null) {
				m_buttonObject[i].SetActive(i == (int)type);
			}
		}
	}
	
	//! バッジ
	public void SetBadges( bool visible )
	{
		// This toggles the MenuBadge component's enabled flag, not its GameObject.
		if( m_saleBadge != null ) {
			if (visible) {
				m_saleBadge.enabled = true;
			}
			else {
				m_saleBadge.enabled = false;
			}
		}
	}
	
	public void SetContent(
			ServerCharacterState state,
			ServerCampaignData campaign)
	{
		var content					= new Content();
		content.m_active			= true;
		content.m_state		= state;
		content.m_campaign			= campaign;
		
		// Display is deferred by one frame through the coroutine; each coroutine peeks the top, so
		// several calls in one frame all show the last pushed entry.
		m_stackedContent.Push(content);
		
		StartCoroutine(StartPendingActivation());
	}
	
	private IEnumerator StartPendingActivation()
	{
		yield return null;
		
		UpdateContent();
	}
	
	private void UpdateContent()
	{
		// If the popup is inactive when the frame passes, nothing is shown and this method
		// schedules no retry.
		if(gameObject.active == false) {
			return;
		}

		if(m_charaInfo == null
		|| m_image == null
		|| m_nameLabel == null
		|| m_levelLabel == null) {
			return;
		}

		// Peek leaves the entry on the stack; it is stored in m_topEntryContent, which the next
		// methods read.
		m_topEntryContent			= m_stackedContent.Peek();
		
		UpdateInfoFromContent(m_topEntryContent);
	}
	
	private void UpdateInfoFromContent(Content content)
	{
		// Reads m_topEntryContent instead of the argument; both hold the same entry when reached
		// from UpdateContent.
		UpdateMainSkillInfoFromContent(m_topEntryContent);
	}
	
	private void UpdateMainSkillInfoFromContent(Content content)
	{
		ServerCharacterState		state	= content.m_state;
		// A null state gives id 0 and is skipped by the check below.
		int							id		= state != null ? state.Id : 0;
		
		// The info block stays inactive until the picture load succeeds, so it appears together
		// with the new picture.
		if(state != null) {
			// ここで情報を取得して、表示にはそれを使う
			m_charaInfo.SetActive(false);
			
			SetName(DataMediator.GetBadgeNameById(state.BadgeId));

			int level = state.GetBadgeLevel();
			int max_level = DbManager.Instance.GetDbCharacterMaxLevel(id);

			// At or above the database maximum, for example level 5 with max 5, the label reads
			// "Lv.Max".
			if(level >= max_level)
			{
				SetLevel("Max");
			}
			else
			{
				SetLevel(level);
			}
			//新しく充足者か否か
			bool hideInfo = false;

			///ステータスが判断可能な場合はバッジレベルで、所持数をしないようにする
			if(state.Status == CharacterPossessionStatus.Locked)
			{
				// A locked character whose badge level is 0 or less is shown hidden: no count, no
				// price, OK only, picture in grey.
				hideInfo	= level <= 0;			//バッジレベルが0以下だった場合は、チャラ伏字にします
			}
			else 
			{
				// An owned character is hidden when its id is the current character's.
				if(id == Constants.MakeId(Constants.ItemType.characters, (int)CharacterManager.CurrentCharacter))
				{
					hideInfo = true;
				}
			}

			// An owned badge (num above 0) shows its count and no price; an unowned one shows the
			// normal and campaign prices.
			if(!hideInfo) {
				int num			= ServerInterface.PlayerState.GetNumItemById(state.BadgeId);
				SetNum(num);
				if(num > 0) {
					SetCost(0);
				}
				else {
					SetCost(state.GetBadgeCost(), state.GetCampaignBadgeCost());
				}

			}
			else
			{
				SetNum(0);
				SetCost(0);
			}

			// The sale badge depends only on the campaign price, not on hideInfo.
			SetBadges(state.GetCampaignBadgeCost() > 0);

			int badge_id = state.BadgeId;
			int i=0;
			int num_ability = DataMediator.GetBadgeAbilityCountById(badge_id);
			int count=0;
			
			// Every label is cleared first, then those below the ability count are refilled. With
			// 2 abilities and 4 labels, labels 0 and 1 get text and 2 and 3 stay empty. count
			// always equals i when it is used, so text lands at the same index.
			for( i=0; i<m_abilityLabel.Length; i++ ){
				SetAbility(i, string.Empty);
				
				
				if( i < num_ability ){
					int ability_id = DataMediator.GetBadgeAbilityIdById(badge_id,i);
					int ability_level	= DataMediator.GetBadgeAbilityLevelById(badge_id,i);
					string ability		= DataMediator.GetAbilityExplanationById(ability_id, badge_id, ability_level);
					SetAbility( count, ability);
					count+=1;
				}
			}

			// Hidden badges get OK only, the badge whose id equals the window's selectId offers
			// Remove, and all others offer Equip.
			if (hideInfo) {
				SetButtonType (emOkButtonType.Ok);
			} 
			else if (id == MenuCharaBadgeWindow.Instance.selectId) {
				SetButtonType (emOkButtonType.Remove);
			} 
			else {
				SetButtonType (emOkButtonType.Equip);
			}

			// The success callback captures hideInfo and greys the picture for hidden badges. The
			// failure callback does nothing, so m_charaInfo stays inactive.
			DLCManager.Instance.Load(badge_id
			, delegate(AssetBundleResult result)
			{
				Texture tex	= result.Texture;

				Color color	= hideInfo ? Color.grey : Color.white;

				SetImage(tex, color);
				m_charaInfo.SetActive(true);
			}
			, delegate(AssetBundleResult result)
			{
			}
			);
		}
	}
	
	protected override void Clear()
	{
		base.Clear();
		
		// After a reset only the OK button is showing.
		SetButtonType (emOkButtonType.Ok);
	}
	
	protected override void ClearButtonEvent()
	{
		base.ClearButtonEvent();
		// With both callbacks dropped, a later Equip or Remove press only closes the popup.
		TriggerEquipButton	= null;
		TriggerRemoveButton	= null;
	}
}
