/*
 * Fetches the player's friend messages and operator messages and parses each array into its own
 * new list. Each element is passed whole to its NetUtil reader with an empty key, so the element
 * itself is parsed. Either array may be missing, and then gives an empty list.
 */
using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Gets the player's messages: those from friends and those from the game's operator.
	/// </summary>
	public class NetServerGetMessageList : NetBase
	{
		protected override void DoRequest()
		{
			SetAction( "Message/getMessageList" );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultMessageEntries = new List<ServerMessageEntry>();
			JsonData messages = NetUtil.GetJsonArray( jdata, "messageList" );
			for ( int i = 0; i < messages.Count; ++i )
			{
				resultMessageEntries.Add( NetUtil.AnalyzeMessageEntryJson( messages[i], string.Empty ) );
			}
			// Built apart from the friend list, so one list may be empty while the other is
			// filled.
			resultOperatorMessageEntries = new List<ServerOperatorMessageEntry>();
			JsonData operatorMessages = NetUtil.GetJsonArray( jdata, "operatorMessageList" );
			for ( int i = 0; i < operatorMessages.Count; ++i )
			{
				resultOperatorMessageEntries.Add( NetUtil.AnalyzeOperatorMessageEntryJson( operatorMessages[i], string.Empty ) );
			}
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerGetMessageList" );
		}

		public List<ServerMessageEntry> resultMessageEntries { get; private set; }
		public List<ServerOperatorMessageEntry> resultOperatorMessageEntries { get; private set; }
	}
}
