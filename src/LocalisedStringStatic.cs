/*
 * Sets the display from the localised string only on the first update; the public parameterless
 * UpdateGuiText lets callers refresh it at any time.
 */
using UnityEngine;

public class LocalisedStringStatic : LocalisedString
{
    public void UpdateGuiText()
    {
        string text = Properties.GetLocalisedString();

        Properties.SetActiveString(text);
    }

    protected override void UpdateGuiText(UpdateState updateState)
    {
        if(UpdateState.FirstUpdate == updateState)
        {
            string text = Properties.GetLocalisedString();

            Properties.SetActiveString(text);
        }
    }
}
