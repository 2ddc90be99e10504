/*
 * Builds a vertical list of ability rows. Each row is cloned from a template under a parent object
 * and linked to a draggable camera. Rows are stacked by their index, and ClearAbilityText destroys
 * them and restarts the index at zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuHomeAbilityList : MonoBehaviour
{
	[SerializeField]
	UIDraggableCamera m_draggableCamera = null;

	[SerializeField]
	GameObject m_parentObject = null;

	[SerializeField]
	MenuHomeAbilityInfo m_infoTemplate = null;

	int m_index = 0;

	[SerializeField]
	float m_margin = 9.0f;

	List<MenuHomeAbilityInfo> m_abilityList = new List<MenuHomeAbilityInfo>();

	public void AddAbilityText(int id, string text)
	{
		MenuHomeAbilityInfo abilityInfo = MakeAbilityInfoObject( "Ability" + m_index ) ;
		
		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(abilityInfo.gameObject.transform);
		Vector3 pos = abilityInfo.gameObject.transform.position;
		// The offset grows with m_index. Index 2 moves down by twice the cloned row's world-space
		// height, then by a further 2 * m_margin local units (18 with the default of 9).
		float height = bounds.size.y * m_index;
		pos.y -= height;
		abilityInfo.gameObject.transform.position = pos;
		
		Vector3 localPos = abilityInfo.gameObject.transform.localPosition;
		localPos.y -= m_margin * m_index;
		abilityInfo.gameObject.transform.localPosition = localPos;
		
		// A non-positive id deactivates the row, but the row still takes an index and a place in
		// the list.
		abilityInfo.SetContent(id, text);
		
		m_abilityList.Add(abilityInfo);
		
		m_index++;
	}
	
	public void ClearAbilityText()
	{
		for( int i = 0; i < m_abilityList.Count; i++)
		{
			MenuHomeAbilityInfo homeInfo = m_abilityList[i];
			homeInfo.Clear();
			// Unity's Destroy is deferred to the end of the frame, so the rows remain in the scene
			// until then.
			Object.Destroy(homeInfo.gameObject);
		}
		m_abilityList.Clear() ;
		
		m_index = 0;
	}

	private MenuHomeAbilityInfo MakeAbilityInfoObject(string name)
	{
		GameObject newobj = NGUITools.AddChild(m_parentObject, m_infoTemplate.gameObject);
		newobj.name = name;
		MenuHomeAbilityInfo abilityInfo = newobj.GetComponent<MenuHomeAbilityInfo>();
		// Points the row's UIDragCamera at the list's camera, so dragging a row moves that camera.
		UIDragCamera drag = newobj.GetComponent<UIDragCamera>();
		drag.draggableCamera = m_draggableCamera;

		return abilityInfo;
	}

	// Use this for initialization
	protected virtual void Start()
	{

	}
}
