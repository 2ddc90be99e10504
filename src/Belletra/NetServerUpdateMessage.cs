/*
 * Claims friend or operator messages by id and parses what the server sends back. The constructor
 * stores both ids, a server time and a message state, and DoRequest writes all four, the state as
 * its integer value. On success two private static helpers turn the present arrays into present
 * lists and the missing-id arrays into int lists. Each list is built new, and is empty when its
 * key is absent.
 */
using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Claims messages: one friend message, one operator message, or (with id 0) all of that kind;
	/// int.MinValue leaves a kind out. The reply gives the player state, the presents and lent chao
	/// received, and the ids of the messages that were no longer there.
	/// </summary>
	public class NetServerUpdateMessage : NetBase
	{
		public NetServerUpdateMessage( int messageId, int operatorMessageId, long serverTime, ServerMessageEntry.MessageState messageState )
		{
			paramMessageId			= messageId;
			paramOperatorMessageId	= operatorMessageId;
			paramServerTime			= serverTime;
			paramMessageState		= messageState;
		}

		protected override void DoRequest()
		{
			SetAction( "Message/updateMessage" );
			WriteActionParamValue( "messageId", paramMessageId );
			WriteActionParamValue( "operatorMessageId", paramOperatorMessageId );
			WriteActionParamValue( "serverTime", paramServerTime );
			// The enum is sent as its underlying int, while GenerateRequest passes the enum value
			// itself.
			WriteActionParamValue( "messageState", (int)paramMessageState );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultPlayerState				= NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
			resultPresentStates				= GetPresentStates( jdata, "presentList" );
			resultChaoRentalPresentStates	= GetPresentStates( jdata, "chaoRentalPresentList" );
			resultMissingMessageIds			= GetIds( jdata, "missingMessageIdList" );
			resultMissingOperatorMessageIds	= GetIds( jdata, "missingOperatorMessageIdList" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerUpdateMessage", paramMessageId, paramOperatorMessageId, paramServerTime, paramMessageState );
		}

		/// <summary>
		/// Shared by presentList and chaoRentalPresentList, whose elements have the same shape.
		/// Each element is parsed in place with an empty key.
		/// </summary>
		private static List<ServerPresentState> GetPresentStates( JsonData jdata, string key )
		{
			List<ServerPresentState> states = new List<ServerPresentState>();
			JsonData presents = NetUtil.GetJsonArray( jdata, key );
			for ( int i = 0; i < presents.Count; ++i )
			{
				states.Add( NetUtil.AnalyzePresentStateJson( presents[i], string.Empty ) );
			}
			return states;
		}

		/// <summary>
		/// The elements are bare numbers, so the keyless GetJsonLong reads each one and the long is
		/// then narrowed to int.
		/// </summary>
		private static List<int> GetIds( JsonData jdata, string key )
		{
			List<int> ids = new List<int>();
			JsonData values = NetUtil.GetJsonArray( jdata, key );
			for ( int i = 0; i < values.Count; ++i )
			{
				// A string element such as "17" also yields 17, because it goes through ToLong's
				// parsing; a null element yields 0.
				ids.Add( (int)NetUtil.GetJsonLong( values[i] ) );
			}
			return ids;
		}

		public int paramMessageId { get; set; }
		public int paramOperatorMessageId { get; set; }
		public long paramServerTime { get; set; }
		public ServerMessageEntry.MessageState paramMessageState { get; set; }
		public ServerPlayerState resultPlayerState { get; private set; }
		public List<ServerPresentState> resultPresentStates { get; private set; }
		public List<ServerPresentState> resultChaoRentalPresentStates { get; private set; }
		public List<int> resultMissingMessageIds { get; private set; }
		public List<int> resultMissingOperatorMessageIds { get; private set; }
	}
}
