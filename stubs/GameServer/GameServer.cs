// Stand-in of the game server and the file server (stubs/GameServer): an HttpListener on the host and
// port that the game's setting (src/Resources/Env/servers.txt) names, answering each request from
// its data folder. A request's path names its answer: data/<path>, else data/<path>.json; a path under
// application/ falls back to the same path without it, so the application servers answer like the
// release ones unless the data says otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class GameServer
	{
		private const string ApplicationPrefix = "application/";

		private readonly HttpListener m_listener = new HttpListener();
		private readonly string m_dataPath;
		private Thread m_thread;

		/// <summary>A server for the addresses the setting names, answering from the data folder.</summary>
		public GameServer( string settingPath, string dataPath )
		{
			m_dataPath = dataPath;
			JsonData servers = JsonMapper.ToObject( File.ReadAllText( settingPath ) );
			HashSet<string> prefixes = new HashSet<string>();
			foreach ( string url in new[] { (string)servers["action"]["RELEASE"], (string)servers["file"]["RELEASE"], (string)servers["cdn"] } )
			{
				Uri uri = new Uri( url );
				prefixes.Add( uri.Scheme + "://" + uri.Authority + "/" );
			}
			foreach ( string prefix in prefixes )
			{
				m_listener.Prefixes.Add( prefix );
			}
		}

		/// <summary>The server beside the program: its setting and data folder copied there by the build.</summary>
		public static GameServer Beside()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			return new GameServer( Path.Combine( folder, "servers.txt" ), Path.Combine( folder, "data" ) );
		}

		public void Start()
		{
			m_listener.Start();
			m_thread = new Thread( Serve ) { IsBackground = true };
			m_thread.Start();
		}

		public void Stop()
		{
			m_listener.Close();
		}

		private void Serve()
		{
			while ( m_listener.IsListening )
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch ( Exception )
				{
					return;
				}
				try
				{
					Answer( context );
				}
				catch ( Exception e )
				{
					Console.WriteLine( "GameServer: " + e.Message );
				}
			}
		}

		private void Answer( HttpListenerContext context )
		{
			string path = Uri.UnescapeDataString( context.Request.Url.AbsolutePath.TrimStart( '/' ) );
			string file = Find( path ) ?? ( path.StartsWith( ApplicationPrefix ) ? Find( path.Substring( ApplicationPrefix.Length ) ) : null );
			Console.WriteLine( "GameServer: " + context.Request.HttpMethod + " /" + path + ( file == null ? " -> 404" : "" ) );
			HttpListenerResponse response = context.Response;
			if ( file == null )
			{
				response.StatusCode = 404;
				response.Close();
				return;
			}
			byte[] body = File.ReadAllBytes( file );
			response.ContentLength64 = body.Length;
			response.OutputStream.Write( body, 0, body.Length );
			response.Close();
		}

		private string Find( string path )
		{
			string file = Path.Combine( m_dataPath, path );
			if ( File.Exists( file ) )
			{
				return file;
			}
			return File.Exists( file + ".json" ) ? file + ".json" : null;
		}
	}
}
