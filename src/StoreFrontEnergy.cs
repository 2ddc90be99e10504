/*
 * Each frame, shows the request button only while EnergyStorage holds no entries, and hides it
 * once any exist.
 */
using UnityEngine;

/// <summary>
/// ストアフロント：友情でエナジー
/// </summary>
public class StoreFrontEnergy : StoreFront
{
	[SerializeField]	private GameObject	m_requestButton;

	public StoreFrontEnergy() {}

	private void Update()
	{
		//	プレゼントする相手がいなかったら、プレゼントリクエストをさせる
		if(0 < EnergyStorage.Count)
		{
			m_requestButton.SetActive(false);
		}
		else
		{
			m_requestButton.SetActive(true);
		}
	}
}
