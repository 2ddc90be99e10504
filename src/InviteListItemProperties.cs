/*
 * Holds the inspector-assigned widgets of one friend invite list row and exposes them read-only.
 * These are the info and more objects, the invite button, the avatar, the name, more and guid
 * labels, and the throbber. Its private handlers pass presses to a MenuNewInviteFriends found
 * three levels up the transform hierarchy.
 */
using UnityEngine;

public class InviteListItemProperties : MonoBehaviour
{
	[SerializeField]
	private GameObject m_infoObj;
	
	[SerializeField]
	private GameObject m_moreObj;
	
	[SerializeField]
	private GameObject m_inviteButton;
	
	[SerializeField]
	private UITexture m_avatarTexture;
	
	[SerializeField]
	private Belletra.UISysFontSetting m_nameLabel;
	
	[SerializeField]
	private UILabel m_moreLabel;
	
	[SerializeField]
	private UILabel m_guidLabel;
	
	[SerializeField]
	private GameObject m_throbberObj;
	
	public GameObject infoObj
	{
		get
		{
			return m_infoObj;
		}
	}
	
	public GameObject moreObj
	{
		get
		{
			return m_moreObj;
		}
	}
	
	public GameObject inviteButton
	{
		get
		{
			return m_inviteButton;
		}
	}
	
	public UITexture avatarTexture
	{
		get
		{
			return m_avatarTexture;
		}
	}
	
	public Belletra.UISysFontSetting nameLabel
	{
		get
		{
			return m_nameLabel;
		}
	}
	
	public UILabel moreLabel
	{
		get
		{
			return m_moreLabel;
		}
	}
	
	public UILabel guidLabel
	{
		get
		{
			return m_guidLabel;
		}
	}
	
	public GameObject throbberObj
	{
		get
		{
			return m_throbberObj;
		}
	}
	
	private void Trigger_Invite(GameObject callerObject)
	{
		// Expects the pressed object two levels below the row root, and the row root directly
		// under the menu object. The menu receives the row root, not the button.
		MenuNewInviteFriends menu = callerObject.transform.parent.parent.parent.GetComponent<MenuNewInviteFriends>();
		menu.Trigger_OnFriendInviteListItemAction(callerObject.transform.parent.parent.gameObject);
	}
	
	private void Trigger_More(GameObject callerObject)
	{
		// Same three-level walk, but no row object is passed.
		MenuNewInviteFriends menu = callerObject.transform.parent.parent.parent.GetComponent<MenuNewInviteFriends>();
		menu.Trigger_OnMoreLoadListItemAction();
	}
}
