// Replacement of the UI library's NGUITools: adds children, destroys objects and finds a component in
// an object's parents.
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

	/// <summary>Destroys the object at the end of the frame, taking it out of its parent now.</summary>
	public static void Destroy( Object obj )
	{
		GameObject go = obj as GameObject;
		if ( go != null )
		{
			go.transform.parent = null;
		}
		Object.Destroy( obj );
	}

	/// <summary>The T on go or on the nearest of its parents that has one, or null.</summary>
	public static T FindInParents<T>( GameObject go ) where T : Component
	{
		for ( Transform t = go != null ? go.transform : null; t != null; t = t.parent )
		{
			T found = t.GetComponent<T>();
			if ( found != null )
			{
				return found;
			}
		}
		return null;
	}
}
