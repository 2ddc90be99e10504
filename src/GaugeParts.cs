using UnityEngine;

/// <summary>
/// A gauge with its text: Play moves the bar from one fill to another over m_playTime seconds.
/// </summary>
public class GaugeParts : MonoBehaviour
{
	[SerializeField] private UILabel m_label;		// テキスト
	[SerializeField] private UISlider m_gauge;		// ゲージ
	[SerializeField] private float m_playTime = 1.0f;

	private float m_from;
	private float m_to;
	private float m_time;
	private bool m_playing = false;

	public void SetText(string text)
	{
		if (m_label != null)
		{
			m_label.text = text;
		}
	}

	/// <summary>
	/// Shows the fill from (0 to 1) and moves it to to.
	/// </summary>
	public void Play(float from, float to)
	{
		m_from = from;
		m_to = to;
		m_time = 0.0f;
		m_playing = true;
		SetFill(from);
	}

	private void Update()
	{
		if (m_playing)
		{
			m_time += IndependantTimeDelta.Delta;
			float rate = (m_playTime > 0.0f) ? Mathf.Min(m_time / m_playTime, 1.0f) : 1.0f;
			SetFill(m_from + (m_to - m_from) * rate);
			m_playing = (rate < 1.0f);
		}
	}

	private void SetFill(float fill)
	{
		if (m_gauge != null)
		{
			m_gauge.sliderValue = fill;
		}
	}
}
