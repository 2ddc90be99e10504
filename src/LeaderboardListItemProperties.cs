/*
 * Holds the inspector-assigned widgets of one list row used under a MenuLeaderboard or a
 * MenuGameFriends and exposes them read-only, so a menu can fill in the score, name, rank, reward,
 * avatar and energy buttons. SetPanelType chooses which of four background panels is shown. The
 * private handlers pass presses up the transform hierarchy: sending energy goes to a
 * MenuLeaderboard, requesting energy to a MenuGameFriends, and loading more to whichever of the
 * two is found. Every handler expects the pressed object two levels below the row root, and the
 * row root directly under the menu object.
 */
using UnityEngine;

public class LeaderboardListItemProperties : MonoBehaviour
{
	[SerializeField]
	private GameObject m_infoObj;
	
	[SerializeField]
	private GameObject m_moreObj;
	
	[SerializeField]
	private GameObject m_sendEnergyBtn;
	
	[SerializeField]
	private GameObject m_requestEnergyBtn;
	
	[SerializeField]
	private GameObject m_comeBackIcon;
	
	[SerializeField]
	private GameObject m_energySentIcon;
	
	[SerializeField]
	private UILabel m_scoreLabel;
	
	[SerializeField]
	private Belletra.UISysFontSetting m_nameLabel;
	
	[SerializeField]
	private UILabel m_rankLabel;
	
	[SerializeField]
	private UISprite m_rankSprite;
	
	[SerializeField]
	private UILabel m_rewardLabel;
	
	[SerializeField]
	private UITexture m_rewardTexture;
	
	[SerializeField]
	private UISprite m_rewardPanel;
	
	[SerializeField]
	private UITexture m_avatarTexture;

	/// <summary>
	/// These four panels are the targets of SetPanelType and have no public getter, so within this
	/// class their visibility changes only through that method.
	/// </summary>
	[SerializeField]
	private UISprite m_defaultPanel;

	[SerializeField]
	private UISprite m_playerHilitePanel;

	[SerializeField]
	private GameObject m_playerUnrankedPanel;

	[SerializeField]
	private GameObject m_playerFirstPlacePanel;

	[SerializeField]
	private UILabel m_moreLabel;
	
	[SerializeField]
	private GameObject m_throbberObj;
	
	public GameObject InfoObj {
		get {
			return m_infoObj;
		}
	}
	
	public GameObject MoreObj {
		get {
			return m_moreObj;
		}
	}

	public GameObject SendEnergyBtn {
		get {
			return m_sendEnergyBtn;
		}
	}

	public GameObject RequestEnergyBtn {
		get {
			return m_requestEnergyBtn;
		}
	}

	public GameObject ComeBackIcon {
		get {
			return m_comeBackIcon;
		}
	}
	
	public GameObject EnergySentIcon {
		get {
			return m_energySentIcon;
		}
	}

	public UILabel ScoreLabel {
		get {
			return m_scoreLabel;
		}
	}
	
	public Belletra.UISysFontSetting NameLabel {
		get {
			return m_nameLabel;
		}
	}
	
	public UILabel RankLabel {
		get {
			return m_rankLabel;
		}
	}
	
	public UISprite RankSprite {
		get {
			return m_rankSprite;
		}
	}
	
	public UILabel RewardLabel {
		get {
			return m_rewardLabel;
		}
	}
	
	public UITexture RewardTexture {
		get {
			return m_rewardTexture;
		}
	}
	
	public UISprite RewardPanel {
		get {
			return m_rewardPanel;
		}
	}
	
	public UITexture AvatarTexture {
		get {
			return m_avatarTexture;
		}
	}
	
	public UILabel MoreLabel {
		get {
			return m_moreLabel;
		}
	}
	
	public GameObject ThrobberObj {
		get {
			return m_throbberObj;
		}
	}

	public enum PanelType
	{
		Default,
		PlayerHilite,
		PlayerUnranked,
		PlayerFirstPlace	
	}

	/// <summary>
	/// Activates each panel only when its enum value matches, so exactly one panel is shown and the
	/// other three are hidden. SetActiveRecursively applies to each panel's whole subtree, so
	/// children follow. For example, PlayerUnranked leaves only m_playerUnrankedPanel active. The
	/// last field is already a GameObject, so it needs no .gameObject step.
	/// </summary>
	public void SetPanelType(PanelType type)
	{
		m_defaultPanel.gameObject.SetActiveRecursively(type == PanelType.Default);

		m_playerHilitePanel.gameObject.SetActiveRecursively(type == PanelType.PlayerHilite);

		m_playerUnrankedPanel.gameObject.SetActiveRecursively(type == PanelType.PlayerUnranked);

		m_playerFirstPlacePanel.SetActiveRecursively(type == PanelType.PlayerFirstPlace);
	}

	private void Trigger_SendEnergy(GameObject callerObject)
	{
		// Sending energy is routed only to a MenuLeaderboard, and the row root two levels up is
		// passed as the entry.
		MenuLeaderboard menu = callerObject.transform.parent.parent.parent.GetComponent<MenuLeaderboard>();
		menu.Trigger_SendEnergy(callerObject.transform.parent.parent.gameObject);
	}

	private void Trigger_RequestEnergy(GameObject callerObject)
	{
		// Requesting energy is routed only to a MenuGameFriends, using the same hierarchy walk as
		// sending.
		MenuGameFriends menu = callerObject.transform.parent.parent.parent.GetComponent<MenuGameFriends>();
		menu.Trigger_RequestEnergy(callerObject.transform.parent.parent.gameObject);
	}

	/// <summary>
	/// Looks for MenuGameFriends first and returns as soon as one is found. It checks for
	/// MenuLeaderboard only when that component is absent on the menu object. If neither is
	/// present, the press does nothing.
	/// </summary>
	private void Trigger_More(GameObject callerObject)
	{
		MenuGameFriends gameFriendsMenu = callerObject.transform.parent.parent.parent.GetComponent<MenuGameFriends>();
		if( null != gameFriendsMenu )
		{
			gameFriendsMenu.Trigger_OnMoreLoadListItemAction();
			return;
		}

		MenuLeaderboard leaderboardMenu = callerObject.transform.parent.parent.parent.GetComponent<MenuLeaderboard>();
		if( null != leaderboardMenu )
		{
			leaderboardMenu.Trigger_OnMoreLoadListItemAction();
			return;
		}
	}
}
