/*
 * Puts its object on the shoreline layer, destroying it when shore lines are unsupported.
 */
using UnityEngine;

public class ShoreLine : MonoBehaviour 
{
	void Start ()
	{
		this.gameObject.layer = 	LayerMask.NameToLayer("shoreline");
		var enableShoreline = FeatureSupport.IsSupported("Shore Line");
		if (enableShoreline == false)
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
