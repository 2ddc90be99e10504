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

	/// <summary>
	/// Shows the text of the string id on the target's label, and keeps the id in the target's
	/// properties when it has them.
	/// </summary>
	public static void SetLocalisedString(GameObject target, string stringId)
	{
		LocalisedStringProperties properties = target.GetComponent<LocalisedStringProperties>();
		if (properties != null)
		{
			properties.m_stringId = stringId;
		}
		target.GetComponent<UILabel>().text = LanguageStrings.First.GetString(stringId);
	}

	public void SetActiveString(string text)
	{
		GetComponent<UILabel>().text = text;
	}
}
