// Replacement of the UI library's UITweener: moves a value linearly from its start to its end over
// duration seconds of the engine's unscaled clock, forward or back. When it reaches the end it stops
// (disables itself) and sends callWhenFinished to eventReceiver. Subclasses apply the value.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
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
		OnUpdate( m_factor );
		if ( finished )
		{
			enabled = false;
			if ( eventReceiver != null && !string.IsNullOrEmpty( callWhenFinished ) )
			{
				eventReceiver.SendMessage( callWhenFinished, this, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	protected abstract void OnUpdate( float factor );

	/// <summary>Plays towards the end (forward) or back towards the start.</summary>
	public void Play( bool forward )
	{
		m_forward = forward;
		enabled = true;
	}

	/// <summary>Goes back to where the current direction starts: the start forward, the end back.</summary>
	public void Reset()
	{
		m_factor = m_forward ? 0f : 1f;
		OnUpdate( m_factor );
	}
}
