/*
 * Shows a help balloon after its enter tween finishes, then replays the scale tweens and cycles to
 * the next localized text every five seconds when more than one text key is set.
 */
using UnityEngine; // GameObject.

public class MenuBalloonHelp : MonoBehaviour
{
	[SerializeField] UILabel m_label;
	[SerializeField] UISprite m_sprite;
	[SerializeField] string[] m_textLabel;
	const float CHANGE_SECOND = 5f;
	TweenScale[] m_tweenScale;
	/// <summary>
	/// Set on each enable so that only the first tween finish after enabling starts the cycle;
	/// later finishes, including those from StartAnim's own tweens, are ignored.
	/// </summary>
	bool m_isEnter = false;
	int m_textIndex = 0;
	/// <summary>
	/// A negative value means the cycle has not started; StartAnim sets it to 0 and Update counts
	/// up from there.
	/// </summary>
	float m_time = -1f;

	void OnEnable()
	{
		if(m_tweenScale == null) {
			m_tweenScale = GetComponentsInChildren<TweenScale>();
		}
		m_textIndex = 0;
		m_time = -1f;
		m_sprite.gameObject.SetActive(false);
		m_label.gameObject.SetActive(false);
		m_isEnter = true;
	}

	void OnTweenFinished()
	{
		if(m_isEnter) {
			StartAnim();
			m_isEnter = false;
		}
	}

	void StartAnim()
	{
		m_sprite.gameObject.SetActive(true);
		m_label.gameObject.SetActive(true);
		for(int i = 0; i < m_tweenScale.Length; i++) {
			m_tweenScale[i].enabled = true;
			m_tweenScale[i].Reset();
			m_tweenScale[i].Play(true);
		}
		m_label.text = LanguageStrings.First.GetString(m_textLabel[m_textIndex]);
		m_textIndex++;
		if(m_textIndex >= m_textLabel.Length) {
			m_textIndex = 0;
		}
		m_time = 0f;
	}

	void Update()
	{
		if(m_time >= 0f && m_textLabel.Length > 1) {
			m_time += Time.deltaTime;
			if(m_time > CHANGE_SECOND) {
				StartAnim();
			}
		}
	}
}
