// Stand-in of the game server and the file server (stubs/GameServer): an HttpListener on the host and
// port that the game's setting (src/Resources/Env/servers.txt) names, answering each request from
// its data folder. A request's path names its answer: data/<path>, else data/<path>.json; a path under
// application/ falls back to the same path without it, so the application servers answer like the
// release ones unless the data says otherwise. An action's reply (data/action/...) holds its
// "statusCode" and fields; "{host}" in a reply stands for the host and port the request came to, so
// that the addresses it gives (such as pictures) are on this server. data/needs.txt names the values
// each action needs, and a request body (JSON) that lacks one, or holds it empty, is answered with
// data/missing.json instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class GameServer
	{
		private const string ApplicationPrefix = "application/";
		private const string NeedsFile = "needs.txt";
		private const string MissingFile = "missing.json";

		private readonly HttpListener m_listener = new HttpListener();
		private readonly string m_dataPath;
		private readonly Dictionary<string, string[]> m_needs = new Dictionary<string, string[]>();

		/// <summary>A server for the addresses the setting names, answering from the data folder.</summary>
		public GameServer( string settingPath, string dataPath )
		{
			m_dataPath = dataPath;
			string needs = Path.Combine( dataPath, NeedsFile );
			foreach ( string line in File.Exists( needs ) ? File.ReadAllLines( needs ) : new string[0] )
			{
				string[] words = line.Split( new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
				if ( words.Length > 1 && !words[0].StartsWith( "#" ) )
				{
					m_needs[words[0]] = words.Skip( 1 ).ToArray();
				}
			}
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
			new Thread( Serve ) { IsBackground = true }.Start();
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
			string served = Find( path ) != null ? path : path.StartsWith( ApplicationPrefix ) ? path.Substring( ApplicationPrefix.Length ) : path;
			string file = Find( served );
			string lacking = file == null ? null : Lacking( served, new StreamReader( context.Request.InputStream ).ReadToEnd() );
			if ( lacking != null )
			{
				file = Path.Combine( m_dataPath, MissingFile );
			}
			Console.WriteLine( "GameServer: " + context.Request.HttpMethod + " /" + path + ( file == null ? " -> 404" : lacking != null ? " lacks " + lacking : "" ) );
			HttpListenerResponse response = context.Response;
			if ( file == null )
			{
				response.StatusCode = 404;
				response.Close();
				return;
			}
			byte[] body = file.EndsWith( ".json" )
				? System.Text.Encoding.UTF8.GetBytes( File.ReadAllText( file ).Replace( "{host}", context.Request.Url.Authority ) )
				: File.ReadAllBytes( file );
			response.ContentLength64 = body.Length;
			response.OutputStream.Write( body, 0, body.Length );
			response.Close();
		}

		/// <summary>
		/// The first value the action needs that the request's JSON body lacks or holds empty, or null.
		/// A need "a.b" is the value b in the object a.
		/// </summary>
		private string Lacking( string path, string body )
		{
			string[] needs;
			if ( !m_needs.TryGetValue( path, out needs ) )
			{
				return null;
			}
			JsonData request = body.Trim().Length > 0 ? JsonMapper.ToObject( body ) : new JsonData();
			foreach ( string need in needs )
			{
				JsonData value = request;
				foreach ( string key in need.Split( '.' ) )
				{
					value = value != null && value.IsObject && ( (IDictionary)value ).Contains( key ) ? value[key] : null;
				}
				if ( value == null || ( value.IsString && (string)value == "" ) )
				{
					return need;
				}
			}
			return null;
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
