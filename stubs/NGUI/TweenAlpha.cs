// Replacement of the UI library's TweenAlpha: tweens the alpha of the object's widget, or else of
// its panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate( float factor, bool isFinished )
	{
		float alpha = from * ( 1f - factor ) + to * factor;
		UIWidget widget = GetComponent<UIWidget>();
		UIPanel panel = GetComponent<UIPanel>();
		if ( widget != null )
		{
			widget.alpha = alpha;
		}
		else if ( panel != null )
		{
			panel.alpha = alpha;
		}
	}
}
