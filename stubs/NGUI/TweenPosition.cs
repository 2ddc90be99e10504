// Replacement of the UI library's TweenPosition: tweens the object's local position.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate( float factor, bool isFinished )
	{
		position = from * ( 1f - factor ) + to * factor;
	}

	/// <summary>Moves the object from where it is to pos over duration seconds.</summary>
	public static TweenPosition Begin( GameObject go, float duration, Vector3 pos )
	{
		TweenPosition tween = Begin<TweenPosition>( go, duration );
		tween.from = tween.position;
		tween.to = pos;
		if ( duration <= 0f )
		{
			tween.Sample( 1f, true );
			tween.enabled = false;
		}
		return tween;
	}
}
