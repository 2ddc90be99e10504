/*
 * On enable, waits one frame, then sums unlock tokens across every character type and shows the
 * total in a child label. If the total is not positive, it deactivates itself instead.
 */
using System.Collections;
using UnityEngine;

public class CharacterUnlockNotification : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(DoShowUnlockTokenCount());
    }

    IEnumerator DoShowUnlockTokenCount()
    {
        //  force a single frame wait
        yield return null;

        int totalUnlockTokens = 0;
        // Enum.GetValues yields every declared value, so a newly added character type is counted
        // without changes here.
        foreach (Characters.Type character in System.Enum.GetValues(typeof(Characters.Type)))
        {
            totalUnlockTokens += CharacterManager.GetCharacterState(character).m_numTokens;
        }

        if (totalUnlockTokens > 0)
        {
            UILabel label = GetComponentInChildren<UILabel>();
            label.text = totalUnlockTokens.ToString();
        }
        else
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}
