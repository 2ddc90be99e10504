using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A page of the UI: the component on a screen's object that shows and hides it. Show activates
/// the object and Hide deactivates it, each after a transition that takes m_transitionTime seconds
/// of the engine's clock, unscaled, so pages still move while the game's time is stopped. Each
/// transition raises "OnGuiTransition" with true when it starts and false when it ends.
/// The page's buttons (the UIButtonMessage components below it that no nearer page holds) are
/// blocked during a transition, while SetActivePanelButtons(false) holds, and while any
/// ButtonBlockOn mode is on, unless the page was shown over that block with Show(true). A button
/// that hides the page stays usable during a transition, so a close that comes while the page
/// still moves turns it back.
/// </summary>
public class GuiTrigger : MonoBehaviour
{
	public enum eButtonBlockMode
	{
		Login,
		Error,
		QuitGame
	}

	private enum State
	{
		Hidden,
		Showing,
		Shown,
		Hiding
	}

	// The modes now blocking buttons, one bit each, and the pages whose buttons they reach.
	private static int s_buttonBlockModes = 0;
	private static List<GuiTrigger> s_enabledPages = new List<GuiTrigger>();

	[SerializeField]
	private float m_transitionTime = 0.3f;

	[SerializeField]
	private bool m_requiresBackground = true;

	[SerializeField]
	private Transform m_characterStandPoint = null;

	private State m_state = State.Hidden;
	private float m_transitionElapsed = 0.0f;
	private bool m_overButtonBlock = false;
	private bool m_panelButtonsActive = true;
	private List<UIButtonMessage> m_blockedButtons = new List<UIButtonMessage>();

	/// <summary>
	/// Shown or on the way in: true from Show until Hide.
	/// </summary>
	public bool Visible
	{
		get { return m_state == State.Showing || m_state == State.Shown; }
	}

	/// <summary>
	/// Moving in or out.
	/// </summary>
	public bool Transition
	{
		get { return m_state == State.Showing || m_state == State.Hiding; }
	}

	/// <summary>
	/// Hidden and still: neither shown nor moving.
	/// </summary>
	public bool Idling
	{
		get { return m_state == State.Hidden; }
	}

	/// <summary>
	/// The page stands over the menu's background.
	/// </summary>
	public bool RequiresBackground
	{
		get { return m_requiresBackground; }
		set { m_requiresBackground = value; }
	}

	/// <summary>
	/// Where the menu's character stands while this page is up.
	/// </summary>
	public Transform CharacterStandPoint
	{
		get { return m_characterStandPoint; }
	}

	public static void ButtonBlockOn(eButtonBlockMode mode)
	{
		s_buttonBlockModes |= (1 << (int)mode);
		UpdateAllButtons();
	}

	public static void ButtonBlockOff(eButtonBlockMode mode)
	{
		s_buttonBlockModes &= ~(1 << (int)mode);
		UpdateAllButtons();
	}

	public void Show()
	{
		Show(false);
	}

	/// <summary>
	/// Shows the page; overButtonBlock shows it over the button blocks (a login or error dialog),
	/// so its own buttons stay usable while ButtonBlockOn holds the other pages'.
	/// </summary>
	public void Show(bool overButtonBlock)
	{
		m_overButtonBlock = overButtonBlock;
		if (!Visible)
		{
			// A page still hiding goes off first, so that it comes on again as a page shown anew.
			gameObject.SetActive(false);
			BeginTransition(State.Showing);
			gameObject.SetActive(true);
		}
		UpdateButtons();
	}

	public void Hide()
	{
		Hide(false);
	}

	/// <summary>
	/// Hides the page; the flag is the one Show took, as the page leaves the way it came.
	/// </summary>
	public void Hide(bool overButtonBlock)
	{
		m_overButtonBlock = overButtonBlock;
		if (Visible)
		{
			BeginTransition(State.Hiding);
		}
		UpdateButtons();
	}

	/// <summary>
	/// Lets the page's buttons work (true) or blocks them (false) until called again.
	/// </summary>
	public void SetActivePanelButtons(bool active)
	{
		m_panelButtonsActive = active;
		UpdateButtons();
	}

	private void BeginTransition(State state)
	{
		// Turning back halfway through a transition goes on with the one already announced.
		if (!Transition)
		{
			EventDispatch.GenerateEvent("OnGuiTransition", true);
		}
		m_state = state;
		m_transitionElapsed = 0.0f;
		// The page's own tweens move with it: in (forward) as it shows, out (back) as it hides
		foreach (UITweener tween in GetComponents<UITweener>())
		{
			tween.Play(state == State.Showing);
		}
	}

	private void EndTransition()
	{
		bool hidden = (m_state == State.Hiding);
		m_state = hidden ? State.Hidden : State.Shown;
		if (hidden)
		{
			gameObject.SetActive(false);
		}
		UpdateButtons();
		EventDispatch.GenerateEvent("OnGuiTransition", false);
	}

	private void OnEnable()
	{
		// An object the scene starts active, or that other code activates, is a shown page.
		if (m_state == State.Hidden)
		{
			m_state = State.Shown;
		}
		s_enabledPages.Add(this);
		UpdateButtons();
	}

	private void OnDisable()
	{
		s_enabledPages.Remove(this);
		if (m_state != State.Hidden)
		{
			// Deactivated from outside: the page is gone, and a transition it was in is over.
			bool wasTransition = Transition;
			m_state = State.Hidden;
			if (wasTransition)
			{
				EventDispatch.GenerateEvent("OnGuiTransition", false);
			}
		}
	}

	private void Update()
	{
		if (Transition)
		{
			m_transitionElapsed += IndependantTimeDelta.Delta;
			if (m_transitionElapsed >= m_transitionTime)
			{
				EndTransition();
			}
		}
		// Buttons made while the page is blocked are blocked too.
		if (m_blockedButtons.Count > 0)
		{
			UpdateButtons();
		}
	}

	private static void UpdateAllButtons()
	{
		foreach (GuiTrigger page in s_enabledPages.ToArray())
		{
			page.UpdateButtons();
		}
	}

	private void UpdateButtons()
	{
		bool held = !m_panelButtonsActive || (s_buttonBlockModes != 0 && !m_overButtonBlock);
		if (held || Transition)
		{
			foreach (UIButtonMessage button in GetComponentsInChildren<UIButtonMessage>(true))
			{
				bool hidesPage = button.target == gameObject && button.functionName == "Hide";
				if (button.enabled && (held || !hidesPage) && IsOwnButton(button))
				{
					button.enabled = false;
					m_blockedButtons.Add(button);
				}
			}
		}
		else
		{
			// Only the buttons this page turned off come back on.
			foreach (UIButtonMessage button in m_blockedButtons)
			{
				if (button != null)
				{
					button.enabled = true;
				}
			}
			m_blockedButtons.Clear();
		}
	}

	private bool IsOwnButton(UIButtonMessage button)
	{
		Transform node = button.transform;
		while (node.GetComponent<GuiTrigger>() == null)
		{
			node = node.parent;
		}
		return node == transform;
	}
}
