/*
 * Holds the inspector-assigned widgets of one message list row and exposes them only through
 * get-only properties, with no logic of its own. The widgets are a receive button, several icon
 * objects (energy, energy ring, reply energy, present, down and right arrows), an avatar texture,
 * operator and chao sprites, and a message label. Which icons are shown is left to the code that
 * reads these references.
 */
using UnityEngine;

public class MessageListItemProperties : MonoBehaviour
{
	[SerializeField]
	private GameObject m_receiveBtn;

	[SerializeField]
	private GameObject m_energySprite;

	[SerializeField]
	private GameObject m_energyRingSprite;

	[SerializeField]
	private GameObject m_replyEnergySprite;
	
	[SerializeField]
	private GameObject m_presentSprite;

	[SerializeField]
	private GameObject m_downArrowIcon;

	[SerializeField]
	private GameObject m_rightArrowIcon;
	
	[SerializeField]
	private UITexture m_avatarTexture;
	
	[SerializeField]
	private UISprite m_operatorSprite;

	[SerializeField]
	private UISprite m_chaoSprite;
	
	[SerializeField]
	private Belletra.UISysFontSetting m_messageLabel;

	/// <summary>
	/// Each getter returns its serialized field as is; nothing here checks whether a reference was
	/// assigned in the inspector.
	/// </summary>
	public GameObject receiveBtn
	{
		get
		{
			return m_receiveBtn;
		}
	}

	public GameObject energySprite
	{
		get
		{
			return m_energySprite;
		}
	}

	public GameObject energyRingSprite
	{
		get
		{
			return m_energyRingSprite;
		}
	}

	public GameObject replyEnergySprite
	{
		get
		{
			return m_replyEnergySprite;
		}
	}
	
	public GameObject presentSprite
	{
		get
		{
			return m_presentSprite;
		}
	}

	public GameObject downArrowIcon
	{
		get
		{
			return m_downArrowIcon;
		}
	}

	public GameObject rightArrowIcon
	{
		get
		{
			return m_rightArrowIcon;
		}
	}
	
	public UITexture avatarTexture
	{
		get
		{
			return m_avatarTexture;
		}
	}
	
	public UISprite operatorSprite
	{
		get
		{
			return m_operatorSprite;
		}
	}
	
	public UISprite chaoSprite
	{
		get
		{
			return m_chaoSprite;
		}
	}
	
	public Belletra.UISysFontSetting messageLabel
	{
		get
		{
			return m_messageLabel;
		}
	}
}
