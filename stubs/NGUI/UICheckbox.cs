// Replacement of the UI library's UICheckbox: a box that a click checks and unchecks. Each change of
// its state sends functionName, with the new state, to eventReceiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	private bool m_checked;

	private void Awake()
	{
		m_checked = startsChecked;
	}

	public bool isChecked
	{
		get { return m_checked; }
		set
		{
			if ( m_checked == value )
			{
				return;
			}
			m_checked = value;
			if ( eventReceiver != null && !string.IsNullOrEmpty( functionName ) )
			{
				eventReceiver.SendMessage( functionName, m_checked, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	private void OnClick()
	{
		if ( enabled )
		{
			isChecked = !m_checked;
		}
	}
}
