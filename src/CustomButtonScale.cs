using UnityEngine;

/// <summary>
/// Attaching this script to a button will make it tween its scale when something happens.
/// Different from TweenScale as this script doesn't need an additional collider.
/// </summary>

public class CustomButtonScale : MonoBehaviour
{
    /// <summary>
    /// Animation curve used for tweens.
    /// </summary>

    public AnimationCurve animationHover = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 1f),
        new Keyframe(1f, 1f, 1f, 0f));

    /// <summary>
    /// Scale applied on the mouse hover event, relative to the initial scale.
    /// </summary>

    public Vector3 scaleHover = new Vector3(1.1f, 1.1f, 1.1f);

    /// <summary>
    /// Duration of the tween, in seconds.
    /// </summary>

    public float durationHover = 0.3f;

    /// <summary>
    /// The root transform whose scale should be tweened. If left empty, this game object's transform will be used.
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
    /// Scale applied on the press event, relative to the initial scale.
    /// </summary>

    public Vector3 scalePress = new Vector3(1.05f, 1.05f, 1.05f);

    /// <summary>
    /// Duration of the tween, in seconds.
    /// </summary>

    public float durationPress = 0.05f;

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
    private Vector3 mScale = Vector3.one;

    void Start()
    {
        // Guarded because OnPress may call Start early, and the resting scale must be captured
        // only once.
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null) 
                tweenTarget = transform;
            mScale = tweenTarget.localScale;
        }
    }

    void OnEnable() 
    { 
        if (mStarted && mHighlighted) 
            OnHover(UICamera.IsHighlighted(gameObject)); 
    }

    void OnDisable()
    {
        if (mStarted && tweenTarget != null)
        {
            TweenScale tc = tweenTarget.GetComponent<TweenScale>();

            if (tc != null)
            {
                // On disable the target snaps back to its resting scale and the tween stops.
                tc.scale = mScale;
                tc.enabled = false;
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (!mStarted) 
                Start();

            UITweener.Method method;
            AnimationCurve animcurve;
            float duration;
            Vector3 scale;
            if (isPressed == true)
            {
                method = methodPress;
                animcurve = animationPress;
                duration = durationPress;
                // Scales are multiplied component by component rather than added.
                scale = Vector3.Scale(mScale, scalePress);
            }
            else
            {
                method = methodHover;
                animcurve = animationHover;
                duration = durationHover;
                if (UICamera.IsHighlighted(gameObject) == true)
                {
                    scale = Vector3.Scale(mScale, scaleHover);
                }
                else
                {
                    scale = mScale;
                }
            }
            TweenScale tween = Begin(tweenTarget.gameObject, method, animcurve, duration, scale);
        }
    }

    /// <summary>
    /// Empty, so hover alone never changes the scale.
    /// </summary>
    void OnHover(bool isOver) { }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static private TweenScale Begin(GameObject go, UITweener.Method method, AnimationCurve animationCurve, float duration, Vector3 scale)
    {
        TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
        comp.method = method;
        comp.animationCurve = animationCurve;
        // Starts from the current scale so an interrupted tween does not jump.
        comp.from = comp.scale;
        comp.to = scale;

        // A zero or negative duration applies the final scale at once.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
