// Replacement of the UI library's TweenAlpha: tweens the alpha of the object's widget.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate( float factor )
	{
		UIWidget widget = GetComponent<UIWidget>();
		if ( widget != null )
		{
			widget.alpha = from * ( 1f - factor ) + to * factor;
		}
	}
}
