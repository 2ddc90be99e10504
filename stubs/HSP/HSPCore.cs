// Stand-in for the social-platform SDK's HSPCore: sign-in is not rebuilt. A login signs in the one
// member of HSPGuest.txt (in the player's data folder, else beside the program); mapping the member
// to a messenger account succeeds and holds for the rest of the run (HSPLine then answers the friends
// of HSPGuest.txt); suspending answers success. Nothing logs out or resets the account, so the
// listeners are never called.
using System;
using System.Collections.Generic;
using System.IO;

public class HSPCore
{
	public enum HSPState
	{
		STATE_INIT,
		STATE_LOGGED_IN,
	}

	public interface HSPLoginCB
	{
		void OnLogin( HSPResult result, bool isPlayable );
	}

	public interface HSPLogoutCB
	{
		void OnLogout( HSPResult result );
	}

	public interface HSPResetAccountCB
	{
		void OnAccountReset( HSPResult result );
	}

	public interface HSPRequestServerUTCCB
	{
		void OnServerUTCReceive( DateTime serverTime, HSPResult result );
	}

	public interface HSPRequestMappingToAccountCB
	{
		void OnIdpIDMap( HSPResult result );
	}

	public interface HSPSuspendCB
	{
		void OnSuspend( HSPResult result );
	}

	public interface HSPAfterLogoutListener
	{
		void OnAfterLogout();
	}

	public interface HSPAfterResetAccountListener
	{
		void OnAfterResetAccount();
	}

	public interface HSPBeforeLogoutListener
	{
		void OnBeforeLogout();
	}

	private static HSPCore s_instance;

	private readonly int m_gameNo;
	private HSPState m_state = HSPState.STATE_INIT;
	private bool m_mapped;

	private HSPCore( int gameNo )
	{
		m_gameNo = gameNo;
	}

	public static bool CreateInstance( int gameNo, string gameID, string version )
	{
		s_instance = new HSPCore( gameNo );
		return true;
	}

	public static HSPCore GetInstance()
	{
		return s_instance;
	}

	internal int GameNo
	{
		get { return m_gameNo; }
	}

	/// <summary>The member's member number and nickname, from HSPGuest.txt.</summary>
	internal static HSPMyProfile Guest()
	{
		Dictionary<string, string> settings = Settings();
		return new HSPMyProfile( long.Parse( settings["memberNo"] ), settings["nickname"] );
	}

	/// <summary>The settings of HSPGuest.txt, by name.</summary>
	internal static Dictionary<string, string> Settings()
	{
		Dictionary<string, string> settings = new Dictionary<string, string>();
		foreach ( string line in SettingLines() )
		{
			string[] pair = line.Split( new[] { '=' }, 2 );
			if ( pair.Length == 2 && !line.StartsWith( "#" ) )
			{
				settings[pair[0].Trim()] = pair[1].Trim();
			}
		}
		return settings;
	}

	/// <summary>
	/// The messenger friends of HSPGuest.txt, in its order: each "friend=mid,memberNo,nickname" line,
	/// memberNo -1 for a friend who does not play.
	/// </summary>
	internal static List<HSPLine.HSPLineProfile> Friends()
	{
		List<HSPLine.HSPLineProfile> friends = new List<HSPLine.HSPLineProfile>();
		foreach ( string friend in SettingValues( "friend" ) )
		{
			string[] values = friend.Split( new[] { ',' }, 3 );
			friends.Add( new HSPLine.HSPLineProfile( values[0].Trim(), long.Parse( values[1] ), values[2].Trim() ) );
		}
		return friends;
	}

	/// <summary>The values of HSPGuest.txt's lines that start with the name and "=", in their order.</summary>
	internal static List<string> SettingValues( string name )
	{
		List<string> values = new List<string>();
		foreach ( string line in SettingLines() )
		{
			if ( line.StartsWith( name + "=" ) )
			{
				values.Add( line.Substring( name.Length + 1 ).Trim() );
			}
		}
		return values;
	}

	/// <summary>The lines of HSPGuest.txt: the one in the player's data folder, else the one beside the program.</summary>
	private static string[] SettingLines()
	{
		string file = Path.Combine( UnityEngine.Application.persistentDataPath, "HSPGuest.txt" );
		if ( !File.Exists( file ) )
		{
			file = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "HSPGuest.txt" );
		}
		return File.ReadAllLines( file );
	}

	public void AddAfterLogoutListener( HSPAfterLogoutListener listener )
	{
	}

	public void AddAfterResetAccountListener( HSPAfterResetAccountListener listener )
	{
	}

	public void AddBeforeLogoutListener( HSPBeforeLogoutListener listener )
	{
	}

	public void Login( bool manualLogin, HSPLoginCB callback )
	{
		HSPCallbacks.Post( () =>
		{
			m_state = HSPState.STATE_LOGGED_IN;
			callback.OnLogin( HSPResult.Success, true );
		} );
	}

	public void RequestMappingToAccount( HSPRequestMappingToAccountCB callback )
	{
		HSPCallbacks.Post( () =>
		{
			m_mapped = true;
			callback.OnIdpIDMap( HSPResult.Success );
		} );
	}

	/// <summary>Whether the guest has been mapped to a messenger account in this run.</summary>
	internal bool IsMapped
	{
		get { return m_mapped; }
	}

	public void Suspend( HSPSuspendCB callback )
	{
		HSPCallbacks.Post( () => callback.OnSuspend( HSPResult.Success ) );
	}

	public HSPState GetState()
	{
		return m_state;
	}

	/// <summary>The guest's member number once logged in, else 0.</summary>
	public long GetMemberNo()
	{
		return m_state == HSPState.STATE_LOGGED_IN ? Guest().GetMemberNo() : 0;
	}

	/// <summary>A guest has no ticket.</summary>
	public string GetTicket()
	{
		return "";
	}

	public HSPServiceProperties GetServiceProperties()
	{
		return new HSPServiceProperties();
	}
}
