/*
 * Reapplies the stored colour to a widget every frame, falling back to this object's own widget
 * when none is assigned.
 */
using UnityEngine;

public class NGUIWidgetColour : MonoBehaviour {
	
	public UIWidget m_targetWidget;
	
	public Color m_widgetColour = new Color(1.0f,1.0f,1.0f,1.0f);
	
	void Start () {
		
		if(m_targetWidget==null)
		{
			m_targetWidget = GetComponent<UIWidget>();
		}
	}

	void Update () {
		if(m_targetWidget == null)
		{
			return;
		}

		m_targetWidget.color = m_widgetColour;
	}
}
