/*
 * Animates the stars awarded by a play rating, a ring-bank effect, and the follow-up events both
 * raise. OnPlayRatingStart shows the children and plays one alpha and one scale tweener per added
 * star. Animation callbacks then open an end delay, during which Update plays a get-star effect
 * two frames later and, after m_EndDelayTime seconds, raises OnPlayRatingEnd and hides the
 * children. The bank path raises OnPlayRatingEnd itself and requests a trick count two frames
 * later; when the tutorial is running, it also starts the aerial tutorial after a half-second
 * wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayRatingHUD : MonoBehaviour {
    const string STAR_SPRITE_NAME = "icon_res_star_";
	const float BANK_TUTORIAL_DELAY = 0.5f;
    [SerializeField]
    GameObject m_LeftStar;
    [SerializeField]
    TweenAlpha[] m_AlphaTweeners;
    [SerializeField]
    TweenScale[] m_ScaleTweeners;
    [SerializeField]
    GameObject[] m_children;

    [SerializeField]
    UISprite m_left_star_sprite;
    [SerializeField]
    UISprite m_center_star_sprite;
    [SerializeField]
    UISprite m_right_star_sprite;

    [SerializeField]
    GameObject[] m_bank_effect;
    List<UITweener> m_bank_tweener;

    [SerializeField]
    GameObject[] m_get_star_effect;
    List<UITweener> m_get_star_tweener;

    [SerializeField]
    float m_EndDelayTime;
    float m_end_delay_count;
    bool m_is_end_delay = false;

    /// <summary>
    /// These are frame countdowns: -1 means idle, and a positive value counts down once per Update
    /// and fires at zero.
    /// </summary>
    int m_delay_trick_count = -1;
    int m_delay_getstar_count = -1;

    [SerializeField]
    AudioClip m_starFitSE;

    int m_star_anim_count = 0;


	bool m_isBankTutorialWait;
	float m_bankTutorialTimer;

	// Use this for initialization
	void Start () {
		m_isBankTutorialWait = false;

        //イベント登録
        EventDispatch.RegisterInterest("OnPlayRatingStart", this);
        EventDispatch.RegisterInterest("OnGameFinished", this);
        EventDispatch.RegisterInterest("OnGameSuspended", this);
        EventDispatch.RegisterInterest("OnRingBankRequest", this);

        //リングバンク
        m_bank_tweener = new List<UITweener>();
        for (int i = 0; i < m_bank_effect.Length; i++) {
            UITweener[] uitweener = m_bank_effect[i].GetComponents<UITweener>();
            for (int j = 0; j < uitweener.Length; j++) {
                m_bank_tweener.Add(uitweener[j]);
            }
        }

        //スターゲット
        m_get_star_tweener = new List<UITweener>();
        for (int i = 0; i < m_get_star_effect.Length; i++) {
            UITweener[] uitweener = m_get_star_effect[i].GetComponents<UITweener>();
            for (int j = 0; j < uitweener.Length; j++) {
                m_get_star_tweener.Add(uitweener[j]);
            }
        }	
	}

    void Event_OnGameFinished() {
        SetActiveChildren(false);
    }

    void Event_OnGameSuspended() {
        SetActiveChildren(false);
    }

    public void Event_OnPlayRatingStart() {
        SetActiveChildren(true);

        PlayRatingScore.UpdateStarCount();
        // The star counter restarts before the tweeners do, so OnAnimationEnd compares against
        // this rating's added stars only.
        m_star_anim_count = 0;
        RestartTweeners(ScoreTracker.AddStarCount);
    }

    void RestartTweeners(int add_count) {
        // With no added stars no tweener plays, so the end delay starts at once and the get-star
        // effect is cancelled.
        if (add_count <= 0) {
            m_end_delay_count = 0.0f;
            m_delay_getstar_count = -1;
            m_is_end_delay = true;
        }
        for (int i = 0; i < m_AlphaTweeners.Length; i++) {
            m_AlphaTweeners[i].enabled = true;
            m_AlphaTweeners[i].Reset();
            // For example, add_count 2 with three tweeners plays 0 and 1, while 2 is reset and
            // then disabled so it stays at its start.
            if (i < add_count)
            {
                m_AlphaTweeners[i].Play(true);
            }
            else
            {
                m_AlphaTweeners[i].enabled = false;
            }
        }
        for (int i = 0; i < m_ScaleTweeners.Length; i++) {
            m_ScaleTweeners[i].enabled = true;
            m_ScaleTweeners[i].Reset();
            if (i < add_count) {
                m_ScaleTweeners[i].Play(true);
            }
            else {
                m_ScaleTweeners[i].enabled = false;
            }
        }
    }

    void Update() {
        if (m_is_end_delay) {
            // When set to 2, this fires on the second Update after the callback and then returns
            // to idle.
            if (m_delay_getstar_count > 0) {
				m_delay_getstar_count--;
				if( m_delay_getstar_count == 0 ) {
					PlayGetStarEffect();
                    m_delay_getstar_count = -1;
				}
            }

            m_end_delay_count += Time.deltaTime;
            // Ending closes the delay, hides the children and clears the star counter for the next
            // rating.
            if (m_end_delay_count >= m_EndDelayTime) {
                m_star_anim_count = 0;
                m_is_end_delay = false;
                EventDispatch.GenerateEvent("OnPlayRatingEnd");
                SetActiveChildren(false);
            }
        }

        if (m_delay_trick_count > 0) {
            m_delay_trick_count--;
            if (m_delay_trick_count == 0) {
                EventDispatch.GenerateEvent("OnTrickCountRequest");
                m_delay_trick_count = -1;
            }
        }
		if (m_isBankTutorialWait) {
			m_bankTutorialTimer += Time.deltaTime;
			// BANK_TUTORIAL_DELAY is in seconds, accumulated from frame time.
			if(m_bankTutorialTimer > BANK_TUTORIAL_DELAY) {
				EventDispatch.GenerateEvent("OnAerialTutorialStart");
				m_bankTutorialTimer = 0f;
				m_isBankTutorialWait = false;
			}
		}
    }

    void SetActiveChildren(bool enable) {
        for (int i = 0; i < m_children.Length; i++) {
            m_children[i].SetActive(enable);
        }
    }

    public void Event_OnRingBankRequest() {
        PlayBankEffect();        
    }

    void PlayBankEffect() {
        for (int i = 0; i < m_bank_effect.Length; i++)
        {
            m_bank_effect[i].SetActive(true);
        }
        for (int i = 0; i < m_bank_tweener.Count; i++)
        {
            m_bank_tweener[i].enabled = true;
            m_bank_tweener[i].Reset();
            m_bank_tweener[i].Play(true);
        }
    }

    /// <summary>
    /// Raises OnPlayRatingEnd directly rather than through the end delay, then queues
    /// OnTrickCountRequest for two frames later.
    /// </summary>
    void EndBankEffect() {
        for (int i = 0; i < m_bank_effect.Length; i++)
        {
            m_bank_effect[i].SetActive(false);
        }

        //イベントコール
        EventDispatch.GenerateEvent("OnPlayRatingEnd");
        
        m_delay_trick_count = 2;

		//チュートリアル
		if (TutorialSystem.instance().IsValid) { 
			m_isBankTutorialWait = true;
		}
    }


    void PlayGetStarEffect() {
        // Shows nothing when this rating added no stars.
        if (ScoreTracker.AddStarCount <= 0) {
            return;
        }
        for (int i = 0; i < m_get_star_effect.Length; i++) {
            m_get_star_effect[i].SetActive(true);
        }
        for (int i = 0; i < m_get_star_tweener.Count; i++) {
            m_get_star_tweener[i].enabled = true;
            m_get_star_tweener[i].Reset();
            m_get_star_tweener[i].Play(true);
        }
    }

    void EndGetStarEffect() {
        for (int i = 0; i < m_get_star_effect.Length; i++) {
            m_get_star_effect[i].SetActive(false);
        }
    }



    public void OnAnimationEnd() {
        m_star_anim_count++;
        // One call arrives per finished star animation; with three added stars, the third call
        // starts the end delay and plays the sound. Because the test is >=, any further call
        // triggers it again.
        if (m_star_anim_count >= ScoreTracker.AddStarCount) {
            m_end_delay_count = 0.0f;
            m_is_end_delay = true;
            m_delay_getstar_count = 2;
            Audio.PlayClip(m_starFitSE, false);
            EventDispatch.GenerateEvent("OnPlayRatingAnimeEnd");
        }
    }
    public void OnLastAnimationEnd() {
        // Starts the end delay without checking the star count.
        Audio.PlayClip(m_starFitSE, false);

        m_end_delay_count = 0.0f;
        m_is_end_delay = true;
        m_delay_getstar_count = 2;
        EventDispatch.GenerateEvent("OnPlayRatingAnimeEnd");
    }
}
