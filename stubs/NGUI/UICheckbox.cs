// Replacement of the UI library's UICheckbox: a box that a click checks and unchecks.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = false;

	private bool m_checked;

	private void Awake()
	{
		m_checked = startsChecked;
	}

	public bool isChecked
	{
		get { return m_checked; }
		set { m_checked = value; }
	}

	private void OnClick()
	{
		if ( enabled )
		{
			m_checked = !m_checked;
		}
	}
}
