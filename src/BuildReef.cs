using UnityEngine;

/// <summary>
/// Stand-in for the runner's reef builder (the runner is not in this repository): the reef's
/// material takes the colour of the time of day that BGTimeManager gives.
/// </summary>
public class BuildReef : MonoBehaviour
{
	public static BuildReef m_instance = null;

	[SerializeField]
	private Material m_reefMaterial = null;

	[SerializeField]
	private Color[] m_reefCols = null;

	void Awake()
	{
		m_instance = this;
	}

	public void UpdateMaterial()
	{
		m_reefMaterial.SetColor("_Color", m_reefCols[BGTimeManager.CurrentTime]);
	}
}
