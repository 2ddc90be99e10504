// Stand-in for the engine's WWW: a real HTTP (or file://) request on a background thread of its own
// (on the thread pool, a burst of blocking requests waited seconds for the pool threads their own
// replies need). A coroutine that yields it resumes when it is done; the frame loop gives requests in
// flight real time to finish (see EngineLoop.RunFrame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : YieldInstruction, IDisposable
	{
		private static int s_inFlight;

		private volatile bool m_isDone;
		private byte[] m_bytes = new byte[0];
		private string m_error;
		private AssetBundle m_assetBundle;

		public WWW( string url ) : this( url, null, null )
		{
		}

		public WWW( string url, byte[] postData, Dictionary<string, string> headers )
		{
			Interlocked.Increment( ref s_inFlight );
			new Thread( () => Fetch( url, postData, headers ) ) { IsBackground = true }.Start();
		}

		/// <summary>Requests not yet done, for the frame loop.</summary>
		internal static bool AnyInFlight
		{
			get { return s_inFlight > 0; }
		}

		public bool isDone
		{
			get { return m_isDone; }
		}

		public string error
		{
			get { return m_isDone ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return m_isDone ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString( bytes ); }
		}

		/// <summary>A new texture of the downloaded image; an 8 by 8 blank when the bytes are no PNG.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D( 8, 8 );
				texture.LoadImage( bytes );
				return texture;
			}
		}

		/// <summary>The downloaded asset bundle, or null when the bytes are no zip.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if ( m_assetBundle == null && m_isDone )
				{
					m_assetBundle = AssetBundle.FromZip( m_bytes );
				}
				return m_assetBundle;
			}
		}

		internal override bool keepWaiting
		{
			get { return !m_isDone; }
		}

		public void Dispose()
		{
		}

		private void Fetch( string url, byte[] postData, Dictionary<string, string> headers )
		{
			try
			{
				WebRequest request = WebRequest.Create( url );
				if ( headers != null && request is HttpWebRequest )
				{
					foreach ( KeyValuePair<string, string> header in headers )
					{
						if ( header.Key == "Content-Type" )
						{
							request.ContentType = header.Value;
						}
						else
						{
							request.Headers[header.Key] = header.Value;
						}
					}
				}
				if ( postData != null )
				{
					request.Method = "POST";
					if ( request.ContentType == null )
					{
						request.ContentType = "application/x-www-form-urlencoded";
					}
					using ( Stream body = request.GetRequestStream() )
					{
						body.Write( postData, 0, postData.Length );
					}
				}
				using ( WebResponse response = request.GetResponse() )
				{
					Read( response );
				}
			}
			catch ( WebException e )
			{
				m_error = e.Message;
				if ( e.Response != null )
				{
					m_error = (int)( (HttpWebResponse)e.Response ).StatusCode + " " + ( (HttpWebResponse)e.Response ).StatusDescription;
					Read( e.Response );
				}
			}
			catch ( Exception e )
			{
				m_error = e.Message;
			}
			m_isDone = true;
			Interlocked.Decrement( ref s_inFlight );
		}

		private void Read( WebResponse response )
		{
			using ( MemoryStream data = new MemoryStream() )
			{
				response.GetResponseStream().CopyTo( data );
				m_bytes = data.ToArray();
			}
		}
	}
}
