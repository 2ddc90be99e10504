/*
 * Plays on-screen effects for spring gestures: a success effect chosen by the current aerial
 * count, or a miss effect with an optional sound. Start gathers every UITweener component from
 * each group's objects into one list per group. Each Play method activates its group's objects and
 * resets and replays those cached tweeners, while the matching End method deactivates the objects.
 * The event registration made in Start is undone in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class GestureEffectHUD : MonoBehaviour {
    /// <summary>
    /// There are three success groups, one for each aerial count from 1 to 3, plus one miss group,
    /// each paired with its cached tweener list.
    /// </summary>
    [SerializeField]
    GameObject[] m_gesture_success_effect00;
    private List<UITweener> m_gesture_success_tweener00;
    [SerializeField]
    GameObject[] m_gesture_success_effect01;
    private List<UITweener> m_gesture_success_tweener01;
    [SerializeField]
    GameObject[] m_gesture_success_effect02;
    private List<UITweener> m_gesture_success_tweener02;
    [SerializeField]
    GameObject[] m_gesture_miss_effect;
    private List<UITweener> m_gesture_miss_tweener;

    [SerializeField]
    AudioClip m_trickMissSE;



	// Use this for initialization
    void Start () {
        // Tweeners are collected only once here, so components added to these objects later are
        // never replayed.
        EventDispatch.RegisterInterest("OnSingleSpringGestureSuccess", this);
        EventDispatch.RegisterInterest("SpringGestureFailure", this);

        //success
        m_gesture_success_tweener00 = new List<UITweener>();
        for (int i = 0; i < m_gesture_success_effect00.Length; i++) {
            UITweener[] uitweener = m_gesture_success_effect00[i].GetComponents<UITweener>();
            for (int j = 0; j < uitweener.Length; j++) {
                m_gesture_success_tweener00.Add(uitweener[j]);
            }
        }

        m_gesture_success_tweener01 = new List<UITweener>();
        for (int i = 0; i < m_gesture_success_effect01.Length; i++) {
            UITweener[] uitweener = m_gesture_success_effect01[i].GetComponents<UITweener>();
            for (int j = 0; j < uitweener.Length; j++) {
                m_gesture_success_tweener01.Add(uitweener[j]);
            }
        }

        m_gesture_success_tweener02 = new List<UITweener>();
        for (int i = 0; i < m_gesture_success_effect02.Length; i++) {
            UITweener[] uitweener = m_gesture_success_effect02[i].GetComponents<UITweener>();
            for (int j = 0; j < uitweener.Length; j++) {
                m_gesture_success_tweener02.Add(uitweener[j]);
            }
        }
        
        //miss
        m_gesture_miss_tweener = new List<UITweener>();
        for (int i = 0; i < m_gesture_miss_effect.Length; i++) {
            UITweener[] uitweener = m_gesture_miss_effect[i].GetComponents<UITweener>();
            for (int j = 0; j < uitweener.Length; j++) {
                m_gesture_miss_tweener.Add(uitweener[j]);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy() {
        EventDispatch.UnregisterInterest("OnSingleSpringGestureSuccess", this);
        EventDispatch.UnregisterInterest("SpringGestureFailure", this);
    }

    void PlayGestureMissEffect() {
        // The sound is optional; the visual effect plays even without a clip.
        if (m_trickMissSE != null) {
            Audio.PlayClip(m_trickMissSE, false);
        }

        for( int i = 0; i < m_gesture_miss_effect.Length; i++ ){
            m_gesture_miss_effect[i].SetActive(true);
        }
        // Each tweener is enabled and reset before playing, so a repeated gesture restarts the
        // animation from its start.
        for (int i = 0; i < m_gesture_miss_tweener.Count; i++) {
            m_gesture_miss_tweener[i].enabled = true;
            m_gesture_miss_tweener[i].Reset();
            m_gesture_miss_tweener[i].Play(true);
        }
    }

    /// <summary>
    /// Only hides the objects; the tweeners are left as they are and are restarted on the next
    /// play.
    /// </summary>
    void EndGestureMissEffect() {
        for (int i = 0; i < m_gesture_miss_effect.Length; i++) {
            m_gesture_miss_effect[i].SetActive(false);
        }
    }

    void PlayGestureEffect00() {
        for (int i = 0; i < m_gesture_success_effect00.Length; i++) {
            m_gesture_success_effect00[i].SetActive(true);
        }
        for (int i = 0; i < m_gesture_success_tweener00.Count; i++) {
            m_gesture_success_tweener00[i].enabled = true;
            m_gesture_success_tweener00[i].Reset();
            m_gesture_success_tweener00[i].Play(true);
        }
    }

    void EndGestureEffect00() {
        for (int i = 0; i < m_gesture_success_effect00.Length; i++) {
            m_gesture_success_effect00[i].SetActive(false);
        }
    }

    void PlayGestureEffect01() {
        for (int i = 0; i < m_gesture_success_effect01.Length; i++) {
            m_gesture_success_effect01[i].SetActive(true);
        }
        for (int i = 0; i < m_gesture_success_tweener01.Count; i++) {
            m_gesture_success_tweener01[i].enabled = true;
            m_gesture_success_tweener01[i].Reset();
            m_gesture_success_tweener01[i].Play(true);
        }
    }

    void EndGestureEffect01() {
        for (int i = 0; i < m_gesture_success_effect01.Length; i++) {
            m_gesture_success_effect01[i].SetActive(false);
        }
    }

    void PlayGestureEffect02() {
        for (int i = 0; i < m_gesture_success_effect02.Length; i++) {
            m_gesture_success_effect02[i].SetActive(true);
        }
        for (int i = 0; i < m_gesture_success_tweener02.Count; i++) {
            m_gesture_success_tweener02[i].enabled = true;
            m_gesture_success_tweener02[i].Reset();
            m_gesture_success_tweener02[i].Play(true);
        }
    }

    void EndGestureEffect02() {
        for (int i = 0; i < m_gesture_success_effect02.Length; i++) {
            m_gesture_success_effect02[i].SetActive(false);
        }
    }


    public void Event_OnSingleSpringGestureSuccess(CartesianDir dir) {
        // The direction is ignored; the running aerial count alone selects the effect.
        PlayGestureSuccessEffect(PlayRatingScore.AerialCount);
    }

    public void Event_SpringGestureFailure() {        
        PlayGestureMissEffect();
    }
    
    void PlayGestureSuccessEffect(int successCount) {
        // For example, a count of 2 plays group 01, while counts of 0 or above 3 play nothing.
        switch(successCount){
            case 1:
                PlayGestureEffect00();
                break;
            case 2:
                PlayGestureEffect01();
                break;
            case 3:
                PlayGestureEffect02();
                break;
        }
    }
}
