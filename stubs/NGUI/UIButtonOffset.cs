// Replacement of the UI library's UIButtonOffset: while the button is pressed it tweens to its
// position plus pressed, and back when released.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public Vector3 pressed = new Vector3( 2f, -2f, 0f );
	public float duration = 0.2f;

	private Vector3 m_position;
	private bool m_started;

	private void Start()
	{
		m_started = true;
		m_position = transform.localPosition;
	}

	private void OnPress( bool isPressed )
	{
		if ( enabled && m_started )
		{
			TweenPosition.Begin( gameObject, duration, isPressed ? m_position + pressed : m_position );
		}
	}
}
