/*
 * Unity component that stores itself in a static field when constructed, so Instance returns the
 * most recently constructed object, or null before any exists. It holds two server time values
 * that other code sets, plus debug test values. On Start it creates platform settings and the RSA
 * controller first, then the CSV, database, DLC, file version and file update managers, in that
 * order.
 */
using UnityEngine;

/// <summary>
/// BelletraComponents.cs
/// Singleton Class instantiating  common Network / Hardware Utilities
/// </summary>

using static ServerInterface;
using Belletra;
public class BelletraComponents : MonoBehaviour
{
	//*------------------------------------------------------------------------------*//
	//* |
	//*  SINGLETON
	//*
	//*------------------------------------------------------------------------------*//
	private static BelletraComponents mInstance = null;
	public static BelletraComponents Instance
	{
		get
		{
			return mInstance;
		}
	}

	private long mLastNetServerTime;
	public long LastNetServerTime
	{
		get
		{
			return mLastNetServerTime;
		}
		set
		{
			mLastNetServerTime = value;
		}
	}

	private long mTimeDifference;
	public long TimeDifference
	{
		get 
		{
			return mTimeDifference;
		}
        set
        {
            mTimeDifference = value;
        }
	}

	//*------------------------------------------------------------------------------*//
	//* |
	//*  TEST DEBUG DATA
	//*
	//*------------------------------------------------------------------------------*//

	#region DEBUG TEST DATA
	public string TestLineId { get; set; }
	public string TestAltLineId { get; set; }
	public string TestLineAuth { get; set; }

	/// <summary>
	/// Serialized so it can be set in the Unity inspector, while the property gives other code
	/// read-only access.
	/// </summary>
	[SerializeField] private StatusCode m_ForceStatusCode;
	public StatusCode ForceStatusCode { get { return m_ForceStatusCode; } }

	public bool ForceTutorial { get; set; }
	#endregion DEBUG TEST DATA

	/// <summary>
	/// Each construction overwrites mInstance, so a second component replaces the first as
	/// Instance.
	/// </summary>
	public BelletraComponents()
	{
		// Singleton
		mInstance = this;

		TestLineId = "u0123456789abcdef0123456789abcdef";
		TestAltLineId = "1000000000000000";
		TestLineAuth = "debugToken"; //Use "cookie" if testing with live server.
		ForceTutorial = false;
	}

	void Start()
	{
		BelletraPlatformSettings.Create();
		RsaController.Create();

		CsvManager.Create();
		DbManager.Create();
		DLCManager.Create();
		FileVersionManager.Create();
		FileUpdateManager.Create();
	}
	/// <summary>
	/// Destroy(this) removes only this component, not the GameObject it sits on.
	/// </summary>
	void OnNukingLevel()
	{
		// Nuke components
		Destroy(this);
	}
}
