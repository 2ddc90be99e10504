/*
 * Clicking stores this button's serialized character as the menu's current character selection.
 */
using UnityEngine;
public class CharacterSelectButton : MonoBehaviour 
{
    [SerializeField]
    public  Characters.Type m_character;

    void OnClick()
    {
		MenuCharacterUpgrade.CurrentCharacterSelection = m_character;
	}
}
