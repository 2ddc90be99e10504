/*
 * Keeps two label objects for one piece of text and shows only one of them: the UILabel on Windows
 * player, web player and editor, and the UISysFontLabel on other platforms. The text, enabled and
 * active properties route to whichever label is in use, and the system-font label is moved each
 * frame to the UILabel's position.
 */
using UnityEngine;

namespace Belletra
{
	public class UISysFontSetting : MonoBehaviour
	{
		[SerializeField]
		UILabel m_label;

		[SerializeField]
		UISysFontLabel m_sysLabel;

		Transform m_sysTrans;

		/// <summary>
		/// Fixed when the component is created and not checked again.
		/// </summary>
		bool m_useSysFont = (Application.platform != RuntimePlatform.WindowsPlayer &&
			Application.platform != RuntimePlatform.WindowsWebPlayer &&
			Application.platform != RuntimePlatform.WindowsEditor);

		//================================================================================
		// methods
		//================================================================================

		void OnEnable()
		{
			if(!m_useSysFont)
			{
				m_label.gameObject.active = true;
				m_sysLabel.gameObject.active = false;
			}
			else
			{
				m_label.gameObject.active = false;
				m_sysLabel.gameObject.active = true;
				
				// Cached only on the system-font path, the only path where Update reads it.
				m_sysTrans = m_sysLabel.transform;
			}
		}

		void Update()
		{
			if(m_useSysFont)
			{
				// Copies the world position so the visible system-font label follows the hidden
				// UILabel's placement.
				m_sysTrans.position = m_label.transform.position;
			}
		}

		//================================================================================
		// properties
		//================================================================================

		public string text
		{
			get
			{
				if(!m_useSysFont)
				{
					return m_label.text;
				}
				else
				{
					return m_sysLabel.Text;
				}
			}
			set
			{
				if(!m_useSysFont)
				{
					m_label.text = value;
				}
				else
				{
					m_sysLabel.Text = value;
				}
			}
		}

		/// <summary>
		/// Toggles the active flag of the chosen label's GameObject, not this component.
		/// </summary>
		public bool enabled
		{
			get
			{
				if(!m_useSysFont)
				{
					return m_label.gameObject.active;
				}
				else
				{
					return m_sysLabel.gameObject.active;
				}
			}
			set
			{
				if(!m_useSysFont)
				{
					m_label.gameObject.active = value;
				}
				else
				{
					m_sysLabel.gameObject.active = value;
				}
			}
		}

		public bool active
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
	}
}
