using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// One request to the game server. Request() has the subclass name its action and write its
	/// parameters (DoRequest), then posts them as one JSON object to the action server with WWW, and
	/// hands the request to the CommunicationErrorWatcher, when one runs, to retry it after a failure.
	/// The first query (IsExecuting, or the status) after the reply is in reads it: its "statusCode"
	/// becomes resultStCd, and a reply of Ok goes to DoDidSuccess. "OnServerCommunication" is raised
	/// with true as the request is sent and with false once its reply is read.
	/// GenerateRequest raises the event that sends the request again.
	/// </summary>
	public abstract class NetBase
	{
		/// <summary>
		/// A reply value equal to this text is one the server left undefined; NetUtil reads it as
		/// absent. The application parameters set it.
		/// </summary>
		public static string undefinedComparer;

		private string		m_action;
		private JsonData	m_param;
		private WWW			m_www;
		private bool		m_executing;
		private ServerInterface.StatusCode m_resultStCd;

		/// <summary>
		/// The status, read from the reply if it has come in, so a watcher that asks for the status
		/// before IsExecuting sees the failure.
		/// </summary>
		public ServerInterface.StatusCode resultStCd
		{
			get { IsExecuting(); return m_resultStCd; }
			protected set { m_resultStCd = value; }
		}

		public void Request()
		{
			m_param = new JsonData();
			m_param.SetJsonType( JsonType.Object );
			resultStCd = ServerInterface.StatusCode.Ok;
			DoRequest();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add( "Content-Type", "application/json" );
			m_www = new WWW( Env.actionServerURL + m_action, Encoding.UTF8.GetBytes( m_param.ToJson() ), headers );
			m_executing = true;
			EventDispatch.GenerateEvent( "OnServerCommunication", true );
			if ( CommunicationErrorWatcher.Instance != null )
			{
				CommunicationErrorWatcher.Instance.AddWatchList( this );
			}
		}

		public bool IsExecuting()
		{
			if ( m_executing && m_www.isDone )
			{
				m_executing = false;
				Receive();
				EventDispatch.GenerateEvent( "OnServerCommunication", false );
			}
			return m_executing;
		}

		public bool IsSucceeded()
		{
			return !IsExecuting() && m_www != null && resultStCd == ServerInterface.StatusCode.Ok;
		}

		public bool IsMaintenance()			{ return resultStCd == ServerInterface.StatusCode.Maintenance; }
		public bool IsWaitingReset()		{ return resultStCd == ServerInterface.StatusCode.WaitingReset; }
		public bool IsMultipleLoginFailed()	{ return resultStCd == ServerInterface.StatusCode.MultipleLogin; }
		public bool IsNeededLoginFailed()	{ return resultStCd == ServerInterface.StatusCode.NeededLogin; }
		public bool IsNotReachability()		{ return resultStCd == ServerInterface.StatusCode.NotReachability; }
		public bool IsNoAccessTimeOut()		{ return resultStCd == ServerInterface.StatusCode.NoAccessTimeOut; }
		public bool IsRequestReset()		{ return resultStCd == ServerInterface.StatusCode.RequestReset; }

		/// <summary>
		/// A failure that the screen which sent the request cannot answer itself, unlike a shortage
		/// of energy or rings, a message already gone, or a version that asks for the other servers.
		/// </summary>
		public bool IsUnavailableFailed()
		{
			return IsUnavailableFailed( resultStCd );
		}

		/// <summary>
		/// Whether a request's status is a failure that the communication error watcher answers
		/// (it sends the request again or resets the game), not the screen that sent it.
		/// </summary>
		public static bool IsUnavailableFailed( ServerInterface.StatusCode statusCode )
		{
			switch ( statusCode )
			{
			case ServerInterface.StatusCode.Ok:
			case ServerInterface.StatusCode.NotEnoughEnergy:
			case ServerInterface.StatusCode.NotEnoughRings:
			case ServerInterface.StatusCode.NotEnoughRedStarRings:
			case ServerInterface.StatusCode.ReceiveFailureMessage:
			case ServerInterface.StatusCode.VersionForApplication:
				return false;
			}
			return true;
		}

		protected void SetAction( string action )
		{
			m_action = action;
		}

		protected void WriteActionParamValue( string key, object value )
		{
			m_param[key] = ToJson( value );
		}

		protected void WriteActionParamBool( string key, bool value )
		{
			m_param[key] = value;
		}

		protected void WriteActionParamObject( string key, Dictionary<string, object> values )
		{
			JsonData obj = new JsonData();
			obj.SetJsonType( JsonType.Object );
			foreach ( KeyValuePair<string, object> pair in values )
			{
				obj[pair.Key] = ToJson( pair.Value );
			}
			m_param[key] = obj;
		}

		/// <summary>Names the action and writes its parameters, just before the request is sent.</summary>
		protected abstract void DoRequest();

		/// <summary>Reads a reply of Ok.</summary>
		protected abstract void DoDidSuccess( JsonData jdata );

		/// <summary>Makes the reply up on the client, for a run with no game server.</summary>
		protected abstract void DoDidSuccessEmulation();

		/// <summary>Raises the event that sends this request again, as its screen first did.</summary>
		public abstract void GenerateRequest();

		private void Receive()
		{
			if ( m_www.error != null )
			{
				resultStCd = ServerInterface.StatusCode.NotReachability;
				return;
			}
			JsonData jdata;
			try
			{
				jdata = JsonMapper.ToObject( m_www.text );
			}
			catch ( JsonException )
			{
				resultStCd = ServerInterface.StatusCode.OtherError;
				return;
			}
			// Any reply may tell the update list's version; the data loads and their watcher follow it.
			if ( NetUtil.IsExist( jdata, "updateListVersion" ) )
			{
				ServerParam.updateListVersion = NetUtil.GetJsonInt( jdata, "updateListVersion" );
			}
			// Any reply may tell the server's time, from which the screens' countdowns run.
			if ( NetUtil.IsExist( jdata, "serverTime" ) && BelletraComponents.Instance != null )
			{
				BelletraComponents.Instance.LastNetServerTime = NetUtil.GetJsonLong( jdata, "serverTime" );
			}
			int status = NetUtil.GetJsonInt( jdata, "statusCode" );
			resultStCd = Enum.IsDefined( typeof( ServerInterface.StatusCode ), status ) ? (ServerInterface.StatusCode)status : ServerInterface.StatusCode.OtherError;
			if ( resultStCd == ServerInterface.StatusCode.Ok )
			{
				DoDidSuccess( jdata );
			}
		}

		private static JsonData ToJson( object value )
		{
			if ( value is IDictionary<string, object> || value is System.Collections.IList )
			{
				return JsonMapper.ToObject( JsonMapper.ToJson( value ) );
			}
			return value == null ? null : new JsonData( value );
		}
	}
}
