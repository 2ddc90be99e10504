// Replacement of the UI library's UIButtonScale: while the button is pressed it tweens to its scale
// times pressed, and back when released.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Vector3 pressed = new Vector3( 1.05f, 1.05f, 1.05f );
	public float duration = 0.2f;

	private Vector3 m_scale;
	private bool m_started;

	private void Start()
	{
		m_started = true;
		m_scale = transform.localScale;
	}

	private void OnPress( bool isPressed )
	{
		if ( enabled && m_started )
		{
			Vector3 to = isPressed ? Vector3.Scale( m_scale, pressed ) : m_scale;
			TweenScale.Begin( gameObject, duration, to );
		}
	}
}
