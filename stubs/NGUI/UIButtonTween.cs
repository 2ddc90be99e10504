// Replacement of the UI library's UIButtonTween: plays the tweens of tweenTarget (the button itself
// when empty) and of its children.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;

	public void Play( bool forward )
	{
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		foreach ( UITweener tween in target.GetComponentsInChildren<UITweener>( true ) )
		{
			tween.Play( forward );
		}
	}
}
