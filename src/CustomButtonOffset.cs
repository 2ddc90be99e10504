using UnityEngine;

/// <summary>
/// Attaching this script to a button will make it tween its position when something happens.
/// Different from TweenPosition as this script doesn't need an additional collider.
/// </summary>

public class CustomButtonOffset : MonoBehaviour
{
    /// <summary>
    /// Animation curve used for tweens.
    /// </summary>

    public AnimationCurve animationHover = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 1f),
        new Keyframe(1f, 1f, 1f, 0f));

    /// <summary>
    /// Offset applied to the mouse hover event, relative to the initial position.
    /// </summary>

    public Vector3 offsetHover = Vector3.zero;

    /// <summary>
    /// Duration of the tween, in seconds.
    /// </summary>

    public float durationHover = 0.3f;

    /// <summary>
    /// The root transform whose position should be tweened. If left empty, this game object's transform will be used.
    /// </summary>

    public Transform tweenTarget;

    /// <summary>
    /// Tween method used on hover.
    /// </summary>

    public UITweener.Method methodHover;

    /// <summary>
    /// Curve used on press; the hover curve is used on release.
    /// </summary>
    public AnimationCurve animationPress = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 1f),
        new Keyframe(1f, 1f, 1f, 0f));

    /// <summary>
    /// Offset applied to the press event, relative to the initial position.
    /// </summary>

    public Vector3 offsetPress = new Vector3(2f, -2f);

    /// <summary>
    /// Duration of the tween, in seconds.
    /// </summary>

    public float durationPress = 0.1f;

    /// <summary>
    /// Tween method used on press.
    /// </summary>

    public UITweener.Method methodPress;

    // Cached value
    private bool mStarted = false;
    /// <summary>
    /// Nothing in this class ever sets it, so OnEnable calls OnHover only if it is set elsewhere.
    /// </summary>
    private bool mHighlighted = false;
    private Vector3 mPos = Vector3.zero;

    void Start()
    {
        // Guarded because OnPress may call Start before Unity does, and the resting position must
        // be captured only once.
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null) tweenTarget = transform;
            mPos = tweenTarget.localPosition;
        }
    }

    void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

    void OnDisable()
    {
        if (mStarted && tweenTarget != null)
        {
            TweenPosition tc = tweenTarget.GetComponent<TweenPosition>();

            if (tc != null)
            {
                // On disable the target snaps back to its resting position and the tween stops.
                tc.position = mPos;
                tc.enabled = false;
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (!mStarted) Start();

            UITweener.Method method;
            AnimationCurve animcurve;
            float duration;
            Vector3 pos;
            if (isPressed == true)
            {
                method = methodPress;
                animcurve = animationPress;
                duration = durationPress;
                // Pressed goes to rest plus the press offset; release goes to the hover offset if
                // still highlighted, otherwise back to rest.
                pos = offsetPress + mPos;
            }
            else
            {
                method = methodHover;
                animcurve = animationHover;
                duration = durationHover;
                if (UICamera.IsHighlighted(gameObject) == true)
                {
                    pos = offsetHover + mPos;
                }
                else
                {
                    pos = mPos;
                }
            }
            TweenPosition tween = Begin(tweenTarget.gameObject, method, animcurve, duration, pos);
        }
    }

    /// <summary>
    /// Empty, so hover alone never moves the button.
    /// </summary>
    void OnHover(bool isOver) { }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static private TweenPosition Begin(GameObject go, UITweener.Method method, AnimationCurve animationCurve, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.method = method;
        comp.animationCurve = animationCurve;
        // Starts from where the target is now, so an interrupted tween continues without a jump.
        comp.from = comp.position;
        comp.to = pos;

        // A zero or negative duration jumps straight to the end and stops the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
