using UnityEngine;

/// <summary>
/// A button that moves the menu to a page: a tap moves MenuStack to DestinationPage, in place of
/// the current page when m_replaceCurrentPage is set. A null destination goes back to the page
/// under the current one.
/// </summary>
public class MoveToPageProperties : MonoBehaviour
{
	[SerializeField]
	private GuiTrigger m_destinationPage = null;

	[SerializeField]
	private bool m_replaceCurrentPage = false;

	public GuiTrigger DestinationPage
	{
		get { return m_destinationPage; }
		set { m_destinationPage = value; }
	}

	public bool ReplaceCurrentPage
	{
		get { return m_replaceCurrentPage; }
	}

	private void OnClick()
	{
		MenuStack.MoveToPage(m_destinationPage, m_replaceCurrentPage);
	}
}
