using UnityEngine;

/// <summary>
/// The loaded object's extent, which AdjustCamera frames.
/// </summary>
public partial class TestBoot_TestAssetBundle
{
	/// <summary>
	/// The corners of the box around the loaded object and all its parts, by their positions in the
	/// world; both zero when nothing is loaded.
	/// </summary>
	void GetBoundingSize( out Vector3 min, out Vector3 max )
	{
		min = Vector3.zero;
		max = Vector3.zero;
		if( null == mLoadObject ) {
			return;
		}

		Bounds bounds = new Bounds( mLoadObject.transform.position, Vector3.zero );
		foreach( Transform part in mLoadObject.GetComponentsInChildren<Transform>( true ) ) {
			bounds.Encapsulate( part.position );
		}
		min = bounds.min;
		max = bounds.max;
	}
}
