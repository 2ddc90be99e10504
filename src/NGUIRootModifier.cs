using UnityEngine;

public class NGUIRootModifier : MonoBehaviour {
	
	// We use 2272 because our window is constrained by a horizontal fit, we don't want to see anymore than that on screen
	private const float ExpectedHeight = 2272.0f;
	private const float ExpectedWidth = 640.0f;
	
	void Start () {
		float hwratio = (float)Screen.height/(float)Screen.width;	
		
		float deviceHwRatio = 3.55f;
			
		// Some devices aren't 3:55:1 for their h:w ratio, so lets leave it well alone
				
		if(hwratio > deviceHwRatio)
		{
			// This applies only to displays taller than 3.55:1 and over 2272 pixels high, where
			// the root height follows the real screen height.
			if(Screen.height > ExpectedHeight)
			{
				UIRoot root = GetComponent<UIRoot>();
			
				if(root!=null)
				{
					root.manualHeight = Screen.height;
				}
			}
		}
	}

	void Update () {
	}
}
