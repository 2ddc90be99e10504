/*
 * Plays a short bump on a target transform when a GUI transition finishes. Start records the
 * target's rest position and scale once, and PlayAnimation calls Start itself if that has not
 * happened yet. The position and scale tweens each use their own method, curve and duration.
 * Disabling stops listening, writes the recorded rest pose into both tweens and disables them.
 */
using UnityEngine;

/// <summary>
/// GUIトランジション完了時に発生するリアクション
/// </summary>
public class TransitionReaction : MonoBehaviour {

	/// <summary>
	/// With NGUI tweens the curve maps time to the blend toward the target, so this default rises
	/// to full at half time and returns to the start by the end.
	/// </summary>
	public  AnimationCurve animationOffset = new AnimationCurve(
		new Keyframe(0.0f, 0.0f),
		new Keyframe(0.5f, 1.0f),
		new Keyframe(1.0f, 0.0f));
	public Vector3 fromOffset = Vector3.zero;
	public Vector3 toOffset   = Vector3.zero;

	public float durationOffset = 0.3f;

	public Transform tweenTarget = null;
	
	public UITweener.Method methodOffset;
	
	public AnimationCurve animationScale = new AnimationCurve(
		new Keyframe(0.0f, 0.0f), 
		new Keyframe(0.5f, 1.0f),
		new Keyframe(1.0f, 0.0f));	
	public Vector3 fromScale = Vector3.one;
	public Vector3 toScale = new Vector3(1.1f, 1.1f, 1.1f);

	public float durationScale = 0.3f;
	
	public UITweener.Method methodScale;

	private Vector3 mOffset = Vector3.zero;
	private Vector3 mScale  = Vector3.one;
	
	/// <summary>
	/// Ensures the rest pose is captured exactly once, whether Start is run by Unity or by
	/// PlayAnimation.
	/// </summary>
	private bool mStarted       = false;

	void Start()
	{
		if (!mStarted)
		{
			mStarted = true;

			if (tweenTarget == null)
			{
				tweenTarget = transform;
			}	
			
			// Captured once, so later changes to the target's rest pose are not picked up.
			mOffset = tweenTarget.localPosition;
			mScale = tweenTarget.localScale;
		}
	}
	
	void OnEnable()
	{
		EventDispatch.RegisterInterest("OnGuiTransition", this);
	}
	
	void OnDisable()
	{
		EventDispatch.UnregisterInterest("OnGuiTransition", this );

		if (mStarted && tweenTarget != null)
		{
			TweenPosition tweenPosition = tweenTarget.GetComponent<TweenPosition>();
			if( tweenPosition != null )
			{
				// Restores the pose captured in Start rather than any value the tween reached.
				tweenPosition.position = mOffset;
				tweenPosition.enabled = false;
			}
		}

		if (mStarted && tweenTarget != null)
		{
			TweenScale tweenScale = tweenTarget.GetComponent<TweenScale>();
			if( tweenScale != null )
			{
				tweenScale.scale = mScale;
				tweenScale.enabled = false;
			}
		}
	}

	void Update()
	{
	}

	void Event_OnGuiTransition(bool started)
	{
		// Only the end of a transition triggers the animation; its start is ignored.
		if (started)
		{
			return;
		}

		PlayAnimation();
	}

	void PlayAnimation()
	{
		// Checks this component's own enabled flag, so a disabled reaction does not play.
		if (enabled)
		{
			if (!mStarted)
			{
				Start();
			}

			{
				UITweener.Method method   = methodOffset;
				AnimationCurve   curve    = animationOffset;
				float	         duration = durationOffset;
				// toOffset is added to the rest position, while toScale below multiplies the rest
				// scale per axis: a rest scale of 2 with 1.1 gives 2.2.
				Vector3          to       = mOffset + toOffset;

				// Begin starts the tween from the object's current local position, so a tween that
				// is already running continues from wherever it has reached.
				TweenPosition tween = TweenPosition.Begin(tweenTarget.gameObject, duration, to);
				tween.method         = method;
				tween.animationCurve = curve;
			}

			{
				UITweener.Method method   = methodScale;
				AnimationCurve   curve    = animationScale;
				float	         duration = durationScale;
				Vector3          to       = Vector3.Scale(mScale, toScale);
				

				TweenScale tween = TweenScale.Begin(tweenTarget.gameObject, duration, to);
				tween.method         = method;
				tween.animationCurve = curve;
			}
		}
	}
}
