/*
 * Shows a speed-up indicator whenever OnSpeedUp arrives by activating a child and replaying its
 * tweeners. A sound plays once m_SeDelay seconds have passed, counted in Update. OnAnimationEnd
 * hides the child and raises OnSpeedDisplayEnd.
 */
using UnityEngine;

public class SpeedUpDisplay : MonoBehaviour {
    [SerializeField]
    GameObject m_child;
    [SerializeField]
    AudioClip m_speedUpSE;

    bool m_isPlaySe;
    float m_seTimeCount = 0.0f;
    [SerializeField]
    float m_SeDelay = 0.5f;

	// Use this for initialization
    void Start() {
        EventDispatch.RegisterInterest("OnSpeedUp", this);    
        
        m_isPlaySe = false;
	}

    void Update() {
        if (m_speedUpSE != null && m_isPlaySe) {
            m_seTimeCount += Time.deltaTime;
            // A new event restarts the count, so rapid speed-ups play the sound once, m_SeDelay
            // seconds after the last event.
            if (m_seTimeCount > m_SeDelay) {
                m_isPlaySe = false;
                Audio.PlayClip(m_speedUpSE, false);
            }
        }
    }

    void Event_OnSpeedUp() {
        m_isPlaySe = true;
        m_seTimeCount = 0.0f;
        
        m_child.SetActive(true);

        RestartTweeners();   
    }

    void RestartTweeners() {
        // Tweeners are fetched on each event rather than cached.
        UITweener[] uitweener = m_child.GetComponents<UITweener>();
        for (int i = 0; i < uitweener.Length; i++) {
            uitweener[i].Reset();
            uitweener[i].Play(true);            
        }
    }

    void OnAnimationEnd() {
        EventDispatch.GenerateEvent("OnSpeedDisplayEnd");
        m_child.SetActive(false);
    }
}
