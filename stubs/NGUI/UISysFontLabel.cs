// Replacement of the system-font label of the UI library's font plug-in: a widget that shows a text
// in the device's own font.
using UnityEngine;

public class UISysFontLabel : UIWidget
{
	[SerializeField] private string m_text = "";

	public string Text
	{
		get { return m_text; }
		set { m_text = value; }
	}
}
