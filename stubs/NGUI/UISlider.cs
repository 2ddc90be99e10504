// Replacement of the UI library's UISlider: holds a value from 0 to 1, such as a progress bar's.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] private float m_value = 1f;

	public float sliderValue
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01( value ); }
	}
}
