// Replacement of the UI library's UIButtonTween: plays the tweens of tweenTarget (the button itself
// when empty) and of its children, in playDirection (Toggle reverses the direction each tween
// plays in); a tap (OnClick) plays them.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;

	private void OnClick()
	{
		Play( true );
	}

	public void Play( bool forward )
	{
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		foreach ( UITweener tween in target.GetComponentsInChildren<UITweener>( true ) )
		{
			if ( playDirection == AnimationOrTween.Direction.Toggle )
			{
				tween.Toggle();
			}
			else
			{
				tween.Play( forward == ( playDirection == AnimationOrTween.Direction.Forward ) );
			}
		}
	}
}
