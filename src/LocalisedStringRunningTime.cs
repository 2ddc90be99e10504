/*
 * On every update, formats the localised pattern with Time.time to two decimals ("n2") and
 * displays the result.
 */
using UnityEngine;

public class LocalisedStringRunningTime : LocalisedString
{
    protected override void UpdateGuiText(UpdateState updateState)
    {
	string displayText = string.Format(Properties.GetLocalisedString(), Time.time.ToString("n2"));

	Properties.SetActiveString(displayText);
    }
}
