// Replacement of the UI library's UIGrid: places its active children in cells, in rows (horizontal)
// or columns (vertical) of maxPerLine cells (0: one line), by name when sorted.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool repositionNow = false;

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if ( repositionNow )
		{
			Reposition();
		}
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = new List<Transform>();
		foreach ( Transform child in transform )
		{
			if ( child.gameObject.activeSelf )
			{
				children.Add( child );
			}
		}
		if ( sorted )
		{
			children.Sort( ( a, b ) => string.CompareOrdinal( a.name, b.name ) );
		}
		int x = 0;
		int y = 0;
		foreach ( Transform child in children )
		{
			float depth = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3( cellWidth * x, -cellHeight * y, depth )
				: new Vector3( cellWidth * y, -cellHeight * x, depth );
			if ( ++x >= maxPerLine && maxPerLine > 0 )
			{
				x = 0;
				++y;
			}
		}
	}
}
