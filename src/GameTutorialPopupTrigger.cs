/*
 * Holds one tutorial popup's inspector settings for GameTutorialPopup to read. Trigger asks
 * TutorialSystem to show the popup when text is set, then sends OnClick to this object. IsContinue
 * is the only value that can be changed at runtime; the popup reads it on disable.
 */
using UnityEngine;

public class GameTutorialPopupTrigger : MonoBehaviour
{
	[SerializeField]
	private string m_popupTextID = null;

	[SerializeField]
	private SonicController.Type m_controlLimit = SonicController.Type.None;

	[SerializeField]
	private float m_waitSecond = 1.2f;

	[SerializeField]
	private bool m_isPause = true;

	private bool m_isContinue = false;

	private GameObject m_gameObject = null;
	
	public string PopupTextID
	{
		get { return m_popupTextID; }
	}

	public float WaitSecond
	{
		get { return m_waitSecond; }
	}

	public SonicController.Type ControlLimit
	{
		get { return m_controlLimit; }
	}

	public bool IsPause
	{
		get { return m_isPause; }
	}

	public bool IsContinue
	{
		get { return m_isContinue; }
		set { m_isContinue = value; }
	}

	/// <summary>
	/// GameObjectゲッター.
	/// </summary>
	public GameObject GetGameObject()
	{
		return m_gameObject;
	}

	void Awake()
	{
		// Caches this component's GameObject for GetGameObject.
		m_gameObject = gameObject;
	}

	public void Trigger()
	{
		// Null or empty text skips the popup, but OnClick is still sent.
		if (null != m_popupTextID &&
			string.Empty != m_popupTextID)
		{
			TutorialSystem.instance().CallPopup(this);
		}

		SendMessage("OnClick");
	}
}
