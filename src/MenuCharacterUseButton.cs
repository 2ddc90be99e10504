/*
 * Locks or unlocks a use button. Setting Unlock shows or hides the lock overlay and turns the NGUI
 * scale, offset, message and sound components on the same GameObject on or off together. A locked
 * button therefore neither animates, sends messages nor plays sounds.
 */
using UnityEngine;

public class MenuCharacterUseButton : MonoBehaviour
{
	[SerializeField]
	private GameObject m_unlockObject;
	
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
			// Unlocking hides the overlay and enables every matching component; the else branch
			// does the reverse with the same lookups, so a change to one branch belongs in both.
			if(true == m_unlock)
			{
				if (null != m_unlockObject)
				{
					m_unlockObject.SetActive(false);
				}
				UIButtonScale ubs = this.gameObject.GetComponent<UIButtonScale>();
				if(ubs != null)
				{
					ubs.enabled = true;
				}
				UIButtonOffset ubo = this.gameObject.GetComponent<UIButtonOffset>();
				if(ubo != null)
				{
					ubo.enabled = true;
				}
				// Every UIButtonMessage and UIButtonSound on the object is switched, not just the
				// first.
				UIButtonMessage[] umsgs = this.gameObject.GetComponents<UIButtonMessage>();
				if(umsgs != null)
				{
					for(int i = 0;i < umsgs.Length; ++i)
					{
						if(umsgs[i] != null)
						{
							umsgs[i].enabled = true;
						}
					}
				}
				UIButtonSound[] usounds = this.gameObject.GetComponents<UIButtonSound>();
				if(usounds != null)
				{
					for(int i = 0;i < usounds.Length; ++i)
					{
						if(usounds[i] != null)
						{
							usounds[i].enabled = true;
						}
					}
				}
			}
			else
			{
				if (null != m_unlockObject)
				{
					m_unlockObject.SetActive(true);
				}
				UIButtonScale ubs = this.gameObject.GetComponent<UIButtonScale>();
				if(ubs != null)
				{
					ubs.enabled = false;
				}
				UIButtonOffset ubo = this.gameObject.GetComponent<UIButtonOffset>();
				if(ubo != null)
				{
					ubo.enabled = false;
				}
				UIButtonMessage[] umsgs = this.gameObject.GetComponents<UIButtonMessage>();
				if(umsgs != null)
				{
					for(int i = 0;i < umsgs.Length; ++i)
					{
						if(umsgs[i] != null)
						{
							umsgs[i].enabled = false;
						}
					}
				}
				UIButtonSound[] usounds = this.gameObject.GetComponents<UIButtonSound>();
				if(usounds != null)
				{
					for(int i = 0;i < usounds.Length; ++i)
					{
						if(usounds[i] != null)
						{
							usounds[i].enabled = false;
						}
					}
				}
			}
		}
	}
}
