// Replacement of the UI library's NGUITools: adds children.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of prefab made a child of parent, at the parent's origin with scale one.</summary>
	public static GameObject AddChild( GameObject parent, GameObject prefab )
	{
		GameObject child = (GameObject)Object.Instantiate( prefab );
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		return child;
	}
}
