/*
 * Keeps a vertical list of item rows cloned from a template, with one row per item id. AddItem
 * reinitialises the existing row when an id repeats, and otherwise appends a new row offset by its
 * index. ClearItem destroys all rows, and SetButtonEnable gates every row's button at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuHomeItemList : MonoBehaviour
{
	[SerializeField]
	UIDraggableCamera m_draggableCamera = null;

	[SerializeField]
	GameObject m_parentObject = null;

	[SerializeField]
	MenuItemInfo m_infoTemplate = null;

	int m_index = 0;

	[SerializeField]
	float m_margin = 9.0f;

	List<MenuItemInfo> m_itemList = new List<MenuItemInfo>();
	public List<MenuItemInfo> itemList {get {return m_itemList;}}

	public void AddItem(MenuItemInfo.OnSelect onSelect, int id, int num, int cost)
	{
		// A repeated id re-runs Init on the existing row and adds no new row, so m_index counts
		// distinct items only.
		MenuItemInfo existingInfo = m_itemList.Find( (info) => { return info.ItemId == id; } );
		if(existingInfo != null)
		{
			existingInfo.Init(onSelect, id, num, cost);
			return;
		}

		MenuItemInfo itemInfo = MakeItemInfoObject( "Item" + m_index ) ;

		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(itemInfo.gameObject.transform);
		Vector3 pos = itemInfo.gameObject.transform.position;
		// Row i moves down by i row heights in world space, plus i * m_margin local units. Index 1
		// drops one height plus 9 units by default.
		float height = bounds.size.y * m_index;
		pos.y -= height;
		itemInfo.gameObject.transform.position = pos;
		
		Vector3 localPos = itemInfo.gameObject.transform.localPosition;
		localPos.y -= m_margin * m_index;
		itemInfo.gameObject.transform.localPosition = localPos;
		
		itemInfo.Init(onSelect, id, num, cost);
		// New rows are enabled explicitly after Init; reused rows are left as they are.
		itemInfo.enabled = true;
		
		m_itemList.Add(itemInfo);
		
		m_index++;
	}

	public void ClearItem()
	{
		for( int i = 0; i < m_itemList.Count; i++)
		{
			MenuItemInfo itemInfo = m_itemList[i];
			Object.Destroy(itemInfo.gameObject);
		}
		m_itemList.Clear() ;
		
		m_index = 0;
	}
	
	public void SetButtonEnable(bool enable)
	{
		for( int i = 0; i < m_itemList.Count; i++)
		{
			MenuItemInfo itemInfo = m_itemList[i];
			// Passing true restores only the buttons whose IsEnableButton is true, while passing
			// false disables every button.
			itemInfo.SetButtonEnable(itemInfo.IsEnableButton && enable);
		}
	}

	private MenuItemInfo MakeItemInfoObject(string name)
	{
		GameObject newobj = NGUITools.AddChild(m_parentObject, m_infoTemplate.gameObject);
		newobj.name = name;
		MenuItemInfo itemInfo = newobj.GetComponent<MenuItemInfo>();
		// Searches the children for UIDragCamera, whereas the ability list reads it from the root
		// object.
		UIDragCamera drag = newobj.GetComponentInChildren<UIDragCamera>();
		drag.draggableCamera = m_draggableCamera;

		return itemInfo;
	}

	// Use this for initialization
	protected virtual void Start()
	{

	}
}
