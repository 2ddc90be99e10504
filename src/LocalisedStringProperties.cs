using UnityEngine;

/// <summary>
/// The string id of a label (the UILabel on the same object) and the text it shows.
/// </summary>
public class LocalisedStringProperties : MonoBehaviour
{
	[SerializeField]
	private string m_stringId = "";

	/// <summary>
	/// The text of the label's string id in the player's language.
	/// </summary>
	public string GetLocalisedString()
	{
		return LanguageStrings.First.GetString(m_stringId);
	}

	public void SetActiveString(string text)
	{
		GetComponent<UILabel>().text = text;
	}
}
