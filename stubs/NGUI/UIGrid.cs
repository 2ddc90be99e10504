// Replacement of the UI library's UIGrid: places its active children in a row of cells cellWidth
// apart, by name when sorted.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool sorted = false;

	private void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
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
		for ( int x = 0; x < children.Count; ++x )
		{
			children[x].localPosition = new Vector3( cellWidth * x, 0f, children[x].localPosition.z );
		}
	}
}
