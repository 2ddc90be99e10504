/*
 * Shows or hides the login page. In background mode it skips the page and calls MenuServerLogin's
 * start or finish one frame later instead. Show sets MenuServerLogin's mode flags before taking
 * either path, and the remaining methods report the state of the page or the login.
 */
using UnityEngine;
using System.Collections;
using Belletra;

public class MenuLoginManager : MonoBehaviour
{
	//=====================================================================
	// Definition
	//=====================================================================
	public enum Mode
	{
		BOOT = 0,       /// ブート時からのログイン
		INIT,			/// ログインダイアログから
		RESUME,			/// 再開時の自動ログイン
		ACMAP,			/// アカウントマッピング
	}

	//=====================================================================
	// Property
	//=====================================================================
	public static MenuLoginManager Instance
	{
		// Null until this component's Start has run; the most recently started instance replaces
		// any earlier one.
		get { return m_inst; }
	}

	public bool IsBackGround
	{
		get;
		set;
	}

	//=====================================================================
	// Private Member
	//=====================================================================
	static MenuLoginManager m_inst = null;

	// inspector
	[SerializeField]
	private GuiTrigger m_loginPage;

	//=====================================================================
	// MonoBehaviour 
	//=====================================================================
	void Start()
	{
		m_inst = this;
	}

	//=====================================================================
	// Public Method
	//=====================================================================
	/// <summary>
	/// ログインページ表示
	/// </summary>
	/// <param name="mode">Mode.</param>
	public bool Show( Mode mode )
	{
		// A resume login goes ahead only when MenuServerLogin.IsResumeCall is set, while every
		// other mode proceeds. The return value tells the caller which happened.
		bool call = (mode != Mode.RESUME) || MenuServerLogin.IsResumeCall;
		if( mode == Mode.RESUME && SocialPlatform.IsAccountMapping )
		{
			Debug.Log( "MenuLoginManager.Show Called resume in account mapping" );
		}
		Debug.Log( "MenuLoginManager.Show mode=[" + mode + "] call=" + call );
		if( call )
		{
			MenuServerLogin.IsAccountMapping = ( mode == Mode.ACMAP );
			MenuServerLogin.IsBoot           = ( mode == Mode.BOOT );

			if( !IsBackGround )
			{
				m_loginPage.Show( true );
			}
			else
			{
				// The coroutine waits one frame before calling MenuServerLogin.OnStart.
				StartCoroutine( OnStart() );
			}
			return true;
		}
		return false;
	}

	private IEnumerator OnStart()
	{
		yield return null;
		MenuServerLogin.OnStart();
	}

	public bool IsBusy()
	{
		return MenuServerLogin.IsBusy;
	}

	/// <summary>
	/// ログインページ隠す
	/// </summary>
	public void Hide()
	{
		// A page that is not idling is hidden with its transition. An idling page is left alone,
		// and MenuServerLogin.OnFinish is called one frame later instead.
		if( !m_loginPage.Idling )
		{
			m_loginPage.Hide( true );
		}
		else
		{
			StartCoroutine( OnFinish() );
		}
	}

	private IEnumerator OnFinish()
	{
		yield return null;
		MenuServerLogin.OnFinish();
	}

	public bool IsTransition()
	{
		return m_loginPage.Transition;
	}

	public bool IsIdling()
	{
		return m_loginPage.Idling;
	}

}
