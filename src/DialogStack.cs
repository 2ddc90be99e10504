using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The popups, one shown at a time. Each type's dialog is the GuiTrigger on the child of this
/// object named after the type (MessagePopup, ChaoPopup, ...). Showing a dialog hides the one on
/// top and stacks the new one over it; hiding the top dialog shows the one under it again.
/// m_background, the shade behind the dialogs, is up while the top dialog was shown with it.
/// When a hidden dialog has gone, "OnDialogHidden" is raised.
/// </summary>
public class DialogStack : MonoBehaviour
{
	public enum Type
	{
		MessagePopup,
		ChaoPopup,
		CharaBadgePopup,
		RewardPopup,
		RankingPopup,
		TapNext,
		MenuTutorial,
		RecordPopup,
		PurchasePopup,
		ServerInfo,
		HintPopup,
		ScrollMessagePopup,
		PresentPopup,
		EnergyBoostPopup,
		SpecialSalePopup
	}

	private class Entry
	{
		public GuiTrigger m_trigger;
		public bool m_backGround;
	}

	private static DialogStack s_instance = null;

	[SerializeField]
	private GameObject m_background = null;

	private List<Entry> m_stack = new List<Entry>();

	public static GuiTrigger GetDialogTrigger(Type type)
	{
		return s_instance.transform.Find(type.ToString()).GetComponent<GuiTrigger>();
	}

	public static GuiTrigger ShowDialog(Type type)
	{
		return ShowDialog(type, true);
	}

	/// <summary>
	/// Shows the dialog on top, with the shade behind it or not. A dialog already in the stack
	/// moves to the top.
	/// </summary>
	public static GuiTrigger ShowDialog(Type type, bool backGround)
	{
		GuiTrigger trigger = GetDialogTrigger(type);
		List<Entry> stack = s_instance.m_stack;
		stack.RemoveAll(entry => entry.m_trigger == trigger);
		if (stack.Count > 0)
		{
			stack[stack.Count - 1].m_trigger.Hide();
		}
		stack.Add(new Entry { m_trigger = trigger, m_backGround = backGround });
		trigger.Show();
		s_instance.UpdateBackground();
		return trigger;
	}

	/// <summary>
	/// Hides the top dialog and shows the one under it again.
	/// </summary>
	public static void HideDialog()
	{
		List<Entry> stack = s_instance.m_stack;
		if (stack.Count == 0)
		{
			return;
		}
		GuiTrigger hidden = stack[stack.Count - 1].m_trigger;
		stack.RemoveAt(stack.Count - 1);
		hidden.Hide();
		if (stack.Count > 0)
		{
			stack[stack.Count - 1].m_trigger.Show();
		}
		s_instance.UpdateBackground();
		s_instance.StartCoroutine(s_instance.NoticeHidden(hidden));
	}

	/// <summary>
	/// Hides every dialog and empties the stack; with no dialogs in the scene there is nothing to do.
	/// </summary>
	public static void HideAllDialogs()
	{
		if (s_instance == null)
		{
			return;
		}
		foreach (Entry entry in s_instance.m_stack)
		{
			entry.m_trigger.Hide();
		}
		s_instance.m_stack.Clear();
		s_instance.UpdateBackground();
	}

	/// <summary>
	/// Whether a dialog is still moving in or out, the one just hidden included.
	/// </summary>
	public static bool IsDialogTransition()
	{
		foreach (GuiTrigger trigger in s_instance.GetComponentsInChildren<GuiTrigger>(true))
		{
			if (trigger.Transition)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs the routine on the dialog stack, which stays active while the dialogs under it close.
	/// </summary>
	public static void StartStackCoroutine(IEnumerator routine)
	{
		s_instance.StartCoroutine(routine);
	}

	private void Awake()
	{
		s_instance = this;
		UpdateBackground();
	}

	private void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	private void UpdateBackground()
	{
		if (m_background != null)
		{
			m_background.SetActive(m_stack.Count > 0 && m_stack[m_stack.Count - 1].m_backGround);
		}
	}

	private IEnumerator NoticeHidden(GuiTrigger hidden)
	{
		while (hidden.Transition)
		{
			yield return null;
		}
		EventDispatch.GenerateEvent("OnDialogHidden");
	}
}
