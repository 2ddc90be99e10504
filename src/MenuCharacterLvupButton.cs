/*
 * Switches between two sprites: Unlock true shows only the level-up sprite, false only the locked
 * one.
 */
using UnityEngine;

public class MenuCharacterLvupButton : MonoBehaviour
{
    [SerializeField]
    private UISprite m_unlockObject;
    [SerializeField]
    private UISprite m_lvupObject;

	private bool m_unlock;
	
	public bool Unlock
	{
		get 
		{
			return m_unlock; 
		}
		set 
		{
			m_unlock = value;
			if (null != m_unlockObject)
			{
				m_unlockObject.enabled = (true != m_unlock);
			}
			if (null != m_lvupObject)
			{
				m_lvupObject.enabled = m_unlock;
			}
		}
	}
}
