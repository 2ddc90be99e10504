/*
 * Runs one in-game tutorial popup. SetParam reads the text, wait time, required control and pause
 * flag from a trigger, then restricts the controller. Update closes the popup when the timer runs
 * out, or when the player performs the required control. Close clicks the root, clears the
 * controller's limits and sends OnDoubleClick to the trigger. SetController must be called before
 * SetParam.
 */
using UnityEngine;

public class GameTutorialPopup : MonoBehaviour
{
	[SerializeField]
	private GameObject m_root = null;

	[SerializeField]
	private GameObject m_label = null;
	
	private GameTutorialPopupTrigger m_trigger = null;
	private SonicController m_controlller = null;
	private float m_timer = 0;
	private SonicController.Type m_control = SonicController.Type.None;

	/// <summary>
	/// Makes Close run at most once per enable.
	/// </summary>
	private bool m_isClose = false;

	/// <summary>
	/// SonicController.
	/// </summary>
	public void SetController(SonicController controller)
	{
		m_controlller = controller;
	}

	void OnEnable()
	{
		EventDispatch.RegisterInterest("OnGameSuspended", this);

		m_isClose = false;
	}

	public void SetParam(GameTutorialPopupTrigger trigger)
	{
		LocalisedStringProperties.SetLocalisedString(m_label, trigger.PopupTextID);
		m_timer = trigger.WaitSecond;
		m_control = trigger.ControlLimit;

		// With a required control, only that control is allowed and the timer is set to -1;
		// otherwise every control is limited and the timer closes the popup.
		if (SonicController.Type.None != m_control)
		{
			m_controlller.SetAllow(m_control);
			m_timer = -1.0f;
		}
		else
		{
			m_controlller.AddLimit(SonicController.Type.All);
		}

		if (trigger.IsPause == true)
		{
			TimeScaler.Scale = 0.0f;
		}

		m_trigger = trigger;
	}

	void OnDisable()
	{
		EventDispatch.UnregisterInterest("OnGameSuspended", this);

		// Requires SetParam to have run; time scale is restored unless the trigger is marked to
		// continue.
		if (m_trigger.IsContinue == false)
		{

			TimeScaler.Scale = 1.0f;
		}
	}

	void Update()
	{
		if (m_isClose == true)
		{
			return;
		}

		bool isClose = false;

		if (SonicController.Type.None == m_control)
		{
			// A wait of 0 or less never counts down, so with no control limit the popup then stays
			// open until the game is suspended.
			if (m_timer > 0.0f)
			{
				m_timer -= IndependantTimeDelta.DeltaPauseInGame;

				if (m_timer <= 0.0f)
				{
					isClose = true;
				}
			}
		}
		else
		{
			if (m_controlller.isControl(m_control))
			{
				isClose = true;
			}
		}

		if (isClose == true)
		{
			Close();
			m_isClose = true;
		}
	}

	private void Close()
	{
		m_root.SendMessage("OnClick");
		m_controlller.ClearLimit();
		m_trigger.SendMessage("OnDoubleClick");
	}

	private void Event_OnGameSuspended()
	{
		if (m_isClose == false)
		{
			Close();
			m_isClose = true;
		}

		// Time scale is restored even if the popup was already closed.
		TimeScaler.Scale = 1.0f;
	}
}
