// Replacement of the UI library's TweenScale: tweens the object's local scale.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate( float factor, bool isFinished )
	{
		scale = from * ( 1f - factor ) + to * factor;
	}

	/// <summary>Scales the object from its scale now to scale over duration seconds.</summary>
	public static TweenScale Begin( GameObject go, float duration, Vector3 scale )
	{
		TweenScale tween = Begin<TweenScale>( go, duration );
		tween.from = tween.scale;
		tween.to = scale;
		if ( duration <= 0f )
		{
			tween.Sample( 1f, true );
			tween.enabled = false;
		}
		return tween;
	}
}
