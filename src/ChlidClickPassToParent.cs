using UnityEngine;

/// <summary>
/// Sits on a button inside a list row and passes a click on it up to the list's page: the row (the
/// nearest parent that is a list entry, a UIDragPanelContents) goes with the named event, which the
/// page listens for.
/// </summary>
public class ChlidClickPassToParent : MonoBehaviour
{
	[SerializeField]
	private string m_eventName = "OnFriendInviteListItemAction";	// or "OnFriendMessageListItemAction"

	private void OnClick()
	{
		UIDragPanelContents row = NGUITools.FindInParents<UIDragPanelContents>(gameObject);
		if (row != null)
		{
			EventDispatch.GenerateEvent(m_eventName, row.gameObject);
		}
	}
}
