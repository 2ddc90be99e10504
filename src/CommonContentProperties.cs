/*
 * Gathers inspector-assigned references to shared header widgets and exposes them through get-only
 * properties, with no logic of its own. The widgets are the mission progress object, the red star
 * ring and ring objects, their add buttons, and two campaign badges.
 */
using UnityEngine;

public class CommonContentProperties : MonoBehaviour
{
	[SerializeField]
	private GameObject 	m_missionProgressObject;

	[SerializeField]
	private GameObject 	m_redStarRingObject;

	[SerializeField]
	private GameObject 	m_ringObject;

	[SerializeField]
	private GameObject 	m_redStarRingAddBtn;

	[SerializeField]
	private GameObject 	m_ringAddBtn;

	/// <summary>
	/// The badges are typed as MenuBadge, so callers get the component directly instead of a
	/// GameObject.
	/// </summary>
	[SerializeField]
	private MenuBadge m_campaignRedStarRingBadge;

	[SerializeField]
	private MenuBadge m_campaignRingBadge;

	public GameObject missionProgressObject
	{
		get
		{
			return m_missionProgressObject;
		}
	}
	
	public GameObject redStarRingObject
	{
		get
		{
			return m_redStarRingObject;
		}
	}

	public GameObject ringObject
	{
		get
		{
			return m_ringObject;
		}
	}
	
	public GameObject redStarRingAddBtn
	{
		get
		{
			return m_redStarRingAddBtn;
		}
	}

	public GameObject ringAddBtn
	{
		get
		{
			return m_ringAddBtn;
		}
	}

	public MenuBadge campaignRedStarRingBadge{
		get
		{
			return this.m_campaignRedStarRingBadge;
		}
	}

	public MenuBadge campaignRingBadge{
		get
		{
			return this.m_campaignRingBadge;
		}
	}
}
