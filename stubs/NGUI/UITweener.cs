// Replacement of the UI library's UITweener: moves a value from its start to its end over duration
// seconds of the engine's unscaled clock, forward or back. When it reaches the end it stops
// (disables itself) and sends callWhenFinished to eventReceiver. Subclasses apply the value.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public Method method = Method.Linear;
	public AnimationCurve animationCurve = new AnimationCurve( new Keyframe( 0f, 0f, 0f, 1f ), new Keyframe( 1f, 1f, 1f, 0f ) );
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float m_factor;
	private bool m_forward = true;

	private void Update()
	{
		float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
		m_factor += m_forward ? step : -step;
		bool finished = m_forward ? m_factor >= 1f : m_factor <= 0f;
		m_factor = Math.Max( 0f, Math.Min( 1f, m_factor ) );
		Sample( m_factor, finished );
		if ( finished )
		{
			enabled = false;
			if ( eventReceiver != null && !string.IsNullOrEmpty( callWhenFinished ) )
			{
				eventReceiver.SendMessage( callWhenFinished, this, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	/// <summary>Applies the value at factor (0 start, 1 end) through the method and the curve.</summary>
	public void Sample( float factor, bool isFinished )
	{
		float value = Mathf.Clamp01( factor );
		const float halfPi = (float)Math.PI * 0.5f;
		switch ( method )
		{
			case Method.EaseIn:
				value = 1f - (float)Math.Sin( halfPi * ( 1f - value ) );
				break;
			case Method.EaseOut:
				value = (float)Math.Sin( halfPi * value );
				break;
			case Method.EaseInOut:
				value = value - (float)Math.Sin( value * 4f * halfPi ) / ( 4f * halfPi );
				break;
		}
		OnUpdate( animationCurve != null ? animationCurve.Evaluate( value ) : value, isFinished );
	}

	protected abstract void OnUpdate( float factor, bool isFinished );

	/// <summary>Plays towards the end (forward) or back towards the start.</summary>
	public void Play( bool forward )
	{
		m_forward = forward;
		enabled = true;
	}

	/// <summary>Reverses the direction it plays in; from its start it plays towards the end.</summary>
	public void Toggle()
	{
		m_forward = !( m_factor > 0f ) || !m_forward;
		enabled = true;
	}

	/// <summary>Goes back to where the current direction starts: the start forward, the end back.</summary>
	public void Reset()
	{
		m_factor = m_forward ? 0f : 1f;
		Sample( m_factor, false );
	}

	/// <summary>Plays the object's tween of type T from its start, adding one when there is none.</summary>
	public static T Begin<T>( GameObject go, float duration ) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.m_factor = 0f;
		tween.m_forward = true;
		tween.method = Method.Linear;
		tween.animationCurve = new AnimationCurve( new Keyframe( 0f, 0f, 0f, 1f ), new Keyframe( 1f, 1f, 1f, 0f ) );
		tween.eventReceiver = null;
		tween.callWhenFinished = null;
		tween.enabled = true;
		return tween;
	}
}
