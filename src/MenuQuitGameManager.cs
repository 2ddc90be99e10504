/*
 * Singleton that shows the quit dialog when Escape is pressed, but only after IsReady has been set
 * true and while no dialog is showing; m_isBusy tracks whether it is showing.
 */
using UnityEngine;

public class MenuQuitGameManager : MonoBehaviour
{
	[SerializeField]
	private GuiTrigger m_dialog;
	
	private bool m_isReady;
	private bool m_isBusy;
	
	private static MenuQuitGameManager s_inst = null;
	public static MenuQuitGameManager Instance
	{ get { return s_inst; }}
	
	public bool IsReady { set { m_isReady = value; } }
	public bool IsBusy { get { return m_isBusy; } }
	
	void Awake()
	{
		// The last instance to wake becomes Instance; MenuQuitGame hides the dialog through it.
		s_inst = this;
	}
	
	void Update()
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) && !m_isBusy && m_isReady )
		{
			Show();
		}
	}
	
	public void Show()
	{
		m_dialog.Show( true );
		m_isBusy = true;
	}
	
	public void Hide()
	{
		m_dialog.Hide( true );
		m_isBusy = false;
	}
}
