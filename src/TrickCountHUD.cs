/*
 * Shows an animated trick counter on each spring event, then signals other listeners once the
 * animation and a short delay have passed. Start subscribes to four events and gathers tweeners.
 * Event_OnSpringStart records the spring type and calls StartAnim, which raises the count, sets
 * the digit and label sprites, and replays the tweens. OnAnimationEnd hides the display and sets a
 * flag that Update watches. After m_animDelayTime seconds, Update raises OnTrickCountEnd and then
 * either OnRingBankRequest or OnPlayRatingEnd. A new game resets the count unless a resurrection
 * has happened.
 */
using UnityEngine;

public class TrickCountHUD : MonoBehaviour
{
	[SerializeField]
	GameObject		m_move_object = null;
	/// <summary>
	/// StartAnim indexes this array by digit count minus one, which runs from 0 to 2 because the
	/// count is capped at 999.
	/// </summary>
	TweenPosition[]	m_move_tweener = null;
	[SerializeField]
	GameObject		m_notCenterObject = null;
	[SerializeField]
	UISprite[]			m_num_sprite = null;
	[SerializeField]
	UISprite			m_font_sprite = null;

	[SerializeField]
	UISprite[]			m_num_object = null;
	[SerializeField]
	UISprite			m_font_object = null;
	[SerializeField]
	UISprite			m_trick_object = null;
	[SerializeField]
	UISprite			m_clear_object = null;
	/// <summary>
	/// Built once in Start; StartAnim resets and replays every tweener in this list on each spring.
	/// </summary>
	System.Collections.Generic.List<UITweener> m_tweenerList = null;

	int				m_trickCount = 0;
	float			m_animDelay = 0.0f;
	bool			m_isAnimEnd = false;

	void Start()
	{
        EventDispatch.RegisterInterest("OnSpringStart", this);
        EventDispatch.RegisterInterest("OnNewGameStarted", this);
        EventDispatch.RegisterInterest("OnGameFinished", this);
        EventDispatch.RegisterInterest("OnGameSuspended", this);

		m_move_tweener = m_move_object.GetComponents<TweenPosition>();
		m_tweenerList = new System.Collections.Generic.List<UITweener>();
		// From the move object only its TweenScale joins the shared list; its TweenPosition
		// components are played one at a time by digit count.
		m_tweenerList.Add(m_move_object.GetComponent<TweenScale>());

		UITweener[] tweeners = m_trick_object.GetComponents<UITweener>();
		for (int i = 0; i < tweeners.Length; ++i)
		{
			m_tweenerList.Add(tweeners[i]);
		}
		tweeners = m_font_object.GetComponents<UITweener>();
		for (int i = 0; i < tweeners.Length; ++i)
		{
			m_tweenerList.Add(tweeners[i]);
		}
		tweeners = m_notCenterObject.GetComponents<UITweener>();
		for (int i = 0; i < tweeners.Length; ++i)
		{
			m_tweenerList.Add(tweeners[i]);
		}
		tweeners = m_clear_object.GetComponents<UITweener>();
		for (int i = 0; i < tweeners.Length; ++i)
		{
			m_tweenerList.Add(tweeners[i]);
		}
		for (int k = 0; k < m_num_object.Length; ++k)
		{
			tweeners = m_num_object[k].GetComponents<UITweener>();
			for (int i = 0; i < tweeners.Length; ++i)
			{
				m_tweenerList.Add(tweeners[i]);
			}
		}

		m_animDelay = 0.0f;
		m_isAnimEnd = false;
		
		m_trickCount = 0;
	}
	
	// Update is called once per frame
	[SerializeField]
	float			m_animDelayTime = 0.5f;
	SpringTV.Type	m_springType;

	void Update()
	{
		// OnAnimationEnd sets this flag, and the delay timer runs only while it is true.
		if (m_isAnimEnd == true)
		{
			m_animDelay += Time.deltaTime;

			if (m_animDelay > m_animDelayTime)
			{
				EventDispatch.GenerateEvent("OnTrickCountEnd");

                if (m_springType == SpringTV.Type.Bank)
                {
                    EventDispatch.GenerateEvent("OnRingBankRequest");
                }
                else
                {
                    EventDispatch.GenerateEvent("OnPlayRatingEnd");
                }
				// Clearing both fields makes the end events fire once per animation.
				m_animDelay = 0.0f;
				m_isAnimEnd = false;
			}
		}
	}
	void Event_OnGameFinished()
	{
		m_move_object.SetActive(false);
	}
	void Event_OnGameSuspended()
	{
		m_move_object.SetActive(false);
	}
	[SerializeField]
	AudioClip		m_startSE = null;
	void Event_OnSpringStart(SpringTV.Type springType)
    {
		m_springType = springType;
        StartAnim();
		Audio.PlayClip(m_startSE, false);
	}

    void Event_OnNewGameStarted()
    {
        // When the resurrect count is above zero, the count carries over into the continued game.
        if (GameState.ResurrectCount > 0)
        {
            return;
        }

        m_trickCount = 0;
    }

	void StartAnim()
	{
		m_isAnimEnd = false;

		m_move_object.SetActive(true);
		m_notCenterObject.SetActive(true);

		m_trickCount++;

		// The cap keeps the text at three digits or fewer, within the range the position tweener
		// index expects.
		if ( m_trickCount > 999)
		{
			m_trickCount = 999;
		}

		string trickCount = m_trickCount.ToString();
		int trickCountCharLength = trickCount.Length;
		for (int i = 0; i < m_num_sprite.Length; ++i)
		{
			// Sprites are filled from the last character, so sprite 0 shows the ones digit. For a
			// count of 42, sprite 0 gets "2", sprite 1 gets "4", and any further sprites are
			// disabled.
			if (trickCountCharLength - 1 < i)
			{
				m_num_sprite[i].enabled = false;
			}
			else
			{
				m_num_sprite[i].enabled = true;
				m_num_sprite[i].spriteName = "game_trick_fig_" + trickCount[trickCountCharLength - 1 - i];
			}
		}

		// Counts 1 to 3 get their own label sprite, and every count from 4 up shares one.
		switch (m_trickCount)
		{
			case 1:
				m_font_sprite.spriteName = "game_trick_font_01";
				break;
			case 2:
				m_font_sprite.spriteName = "game_trick_font_02";
				break;
			case 3:
				m_font_sprite.spriteName = "game_trick_font_03";
				break;
			default:
				m_font_sprite.spriteName = "game_trick_font_04";
				break;
		}
		// Only the position tween for this digit count plays; a count of 12 uses index 1.
		m_move_tweener[trickCountCharLength - 1].enabled = true;
        m_move_tweener[trickCountCharLength - 1].Reset();
        m_move_tweener[trickCountCharLength - 1].Play(true);

		// Reset comes before Play so each tween restarts from its beginning on every spring.
		for (int i = 0; i < m_tweenerList.Count; ++i)
		{
			m_tweenerList[i].enabled = true;
			m_tweenerList[i].Reset();
			m_tweenerList[i].Play(true);
		}
	}

    void OnAnimationEnd()
    {
		// Hides both display objects and starts the delay that Update counts before it raises the
		// end events.
		m_isAnimEnd = true;
        m_animDelay = 0.0f;
        m_move_object.SetActive(false);
        m_notCenterObject.SetActive(false);
    }
}
