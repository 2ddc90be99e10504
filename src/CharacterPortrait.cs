/*
 * Start registers this object's interest in OnCharacterSelect, and the matching
 * Event_OnCharacterSelect handler shows the portrait and its children only when its serialized
 * character equals the menu's current selection.
 */
using System;

public class CharacterPortrait : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private Characters.Type m_character;
    public Characters.Type Character
    {
        get { return m_character; }
    }

    protected virtual void Start ()
    {
        EventDispatch.RegisterInterest("OnCharacterSelect", this);
    }

    void Event_OnCharacterSelect()
    { 
        gameObject.SetActiveRecursively(m_character == MenuCharacterUpgrade.CurrentCharacterSelection);
    }
}
