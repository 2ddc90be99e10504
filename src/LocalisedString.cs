using UnityEngine;

/// <summary>
/// A label whose text comes from the string table. Each Update hands UpdateGuiText the update it
/// is in; the subclass decides what text its label shows, through Properties.
/// </summary>
[RequireComponent(typeof(LocalisedStringProperties))]
public class LocalisedString : MonoBehaviour
{
	private bool m_isUpdated = false;

	protected LocalisedStringProperties Properties
	{
		get { return GetComponent<LocalisedStringProperties>(); }
	}

	protected virtual void UpdateGuiText(UpdateState updateState)
	{
	}

	private void Update()
	{
		UpdateGuiText(m_isUpdated ? UpdateState.NextUpdate : UpdateState.FirstUpdate);
		m_isUpdated = true;
	}
}
