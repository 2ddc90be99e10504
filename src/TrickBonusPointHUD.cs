/*
 * Shows a trick bonus as a row of digit sprites and animates it. OnGetTrickBonus activates the
 * first tween object, sets one sprite per digit and replays the tweeners cached in Start.
 * OnAnimationEnd, game end and suspension all hide that same first object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrickBonusPointHUD : MonoBehaviour {
    [SerializeField]
    UISprite[] m_figSprites;

    [SerializeField]
    GameObject[] m_tweenObjjects;
    List<UITweener> m_tweenerList;

	// Use this for initialization
	void Start () {
        //イベント登録
        EventDispatch.RegisterInterest("OnGetTrickBonus", this);
        EventDispatch.RegisterInterest("OnGameSuspended", this);
        EventDispatch.RegisterInterest("OnGameFinished", this);

        m_tweenerList = new List<UITweener>();
        for (int i = 0; i < m_tweenObjjects.Length; i++)
        {
            UITweener[] uitweener = m_tweenObjjects[i].GetComponents<UITweener>();
            for (int j = 0; j < uitweener.Length; j++) {
                m_tweenerList.Add(uitweener[j]);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Event_OnGameFinished() {
        m_tweenObjjects[0].SetActive(false);
    }

    void Event_OnGameSuspended() {
        m_tweenObjjects[0].SetActive(false);
    }

    void Event_OnGetTrickBonus(float score) {
        m_tweenObjjects[0].SetActive(true);


        // The score is truncated toward zero. For example, 1250.7 gives "1250", which enables
        // sprites 0 to 3 with digit names and disables the rest; any digits beyond the sprite
        // count are not shown.
        string score_text = ((int)score).ToString();
        int score_digit = score_text.Length;

        for (int i = 0; i < m_figSprites.Length; i++) {
            if (i >= score_digit) {
                m_figSprites[i].enabled = false;
            }
            else {
                m_figSprites[i].enabled = true;
                m_figSprites[i].spriteName = "game_trick_fig_" + score_text[i];
            }
        }


        StartAnimation();
    }

    void StartAnimation() {
        for (int i = 0; i < m_tweenerList.Count; i++) {
            m_tweenerList[i].enabled = true;
            m_tweenerList[i].Reset();
            m_tweenerList[i].Play(true);
        }
    }

    void OnAnimationEnd() {
        m_tweenObjjects[0].SetActive(false);
    }
}
