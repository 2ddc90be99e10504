/*
 * Exposes the inspector-assigned energy token object, its add button and a campaign MenuBadge
 * through get-only properties, with no logic of its own.
 */
using UnityEngine;

public class EnergyTokensProperties : MonoBehaviour
{
	[SerializeField]
	private GameObject m_energyTokenObject;

	[SerializeField]
	private GameObject m_energyAddBtn;

	[SerializeField]
	private MenuBadge m_campaignBadge;
	
	public GameObject energyTokenObject
	{
		get
		{
			return m_energyTokenObject;
		}
	}

	public GameObject energyAddBtn
	{
		get
		{
			return m_energyAddBtn;
		}
	}

	public MenuBadge campaignBadge{
		get{
			return this.m_campaignBadge;
		}
	}
}
