/*
 * Debug screen of buttons, each of which raises a server request event through EventDispatch and
 * logs the outcome. Start registers a Succeeded and a Failed event for each request kind. OnGUI
 * draws two columns of buttons and raises the matching request event when one is clicked. The
 * private handlers, each named Event_ followed by a registered event name, receive the results.
 * Login is the only button that touches shared state here: it stops Time.timeScale until one of
 * the two login handlers sets it back to 1.
 */
using System;
using UnityEngine;

public class GameServerTest : MonoBehaviour
{
	public void Start()
	{
		// Each request kind is registered as a _Succeeded and _Failed pair, and each name has an
		// Event_ handler below; a new button needs both names added here and two matching
		// handlers.
		EventDispatch.RegisterInterest("ServerLogin_Succeeded", this);
		EventDispatch.RegisterInterest("ServerLogin_Failed", this);
		EventDispatch.RegisterInterest("ServerRetrievePlayerState_Succeeded", this);
		EventDispatch.RegisterInterest("ServerRetrievePlayerState_Failed", this);
		EventDispatch.RegisterInterest("ServerGetWheelOptions_Succeeded", this);
		EventDispatch.RegisterInterest("ServerGetWheelOptions_Failed", this);
		EventDispatch.RegisterInterest("ServerCommitWheelSpin_Succeeded", this);
		EventDispatch.RegisterInterest("ServerCommitWheelSpin_Failed", this);
		EventDispatch.RegisterInterest("ServerGetFriendsList_Succeeded", this);
		EventDispatch.RegisterInterest("ServerGetFriendsList_Failed", this);
		EventDispatch.RegisterInterest("ServerGetLeaderboardEntries_Succeeded", this);
		EventDispatch.RegisterInterest("ServerGetLeaderboardEntries_Failed", this);
		EventDispatch.RegisterInterest("ServerUnlockCharacter_Succeeded", this);
		EventDispatch.RegisterInterest("ServerUnlockCharacter_Failed", this);
		EventDispatch.RegisterInterest("ServerUpgradeCharacter_Succeeded", this);
		EventDispatch.RegisterInterest("ServerUpgradeCharacter_Failed", this);
		EventDispatch.RegisterInterest("ServerStartAct_Succeeded", this);
		EventDispatch.RegisterInterest("ServerStartAct_Failed", this);
		EventDispatch.RegisterInterest("ServerPostGameResults_Succeeded", this);
		EventDispatch.RegisterInterest("ServerPostGameResults_Failed", this);
		EventDispatch.RegisterInterest("ServerGetMessageList_Succeeded", this);
		EventDispatch.RegisterInterest("ServerGetMessageList_Failed", this);
	}

	public void OnGUI()
	{
		// The label is placed automatically at the top left, so the pause set by Login and its
		// reset by the login handlers can be watched live.
		GUILayout.Label("timeScale = " + Time.timeScale);
		
		// Buttons use fixed 150 by 30 rects, and each row moves y down by 40, leaving a 10-pixel
		// gap, so this left column sits at y = 20, 60, 100, 140, 180 and 220.
		Rect rect = new Rect(10, 20, 150, 30);
		if (GUI.Button(rect, "Login"))
		{
			print("Logging in...");
			// The four values follow the parameter order of ServerLogin.Process(lineId, altLineId,
			// lineAuthToken, oldAltLineId).
			EventDispatch.GenerateEvent("ServerLogin", "4000000012345678", "012345678", "YOUR_AUTH_TOKEN", "");
			// Game time stays frozen until the login answers. Both login handlers set it back to
			// 1, so removing either one would leave the scene paused after that outcome. A
			// coroutine that yields null, like the Process methods here, still resumes every frame
			// at time scale 0.
			Time.timeScale = 0;
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Retrieve Player State"))
		{
			print("Retrieving Player State...");
			EventDispatch.GenerateEvent("ServerRetrievePlayerState");
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Spend Energy"))
		{
			print("Spending energy...");
			// The event carries a one-element list holding 1, a string, the int 1 and true. The
			// success handler gets a player state, a mileage bonus and a skill token id, but dumps
			// only the player state.
			EventDispatch.GenerateEvent("ServerStartAct", new System.Collections.Generic.List<int> { 1 }, "", 1, true);
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Post Results"))
		{
			print("Posting Results...");
			// The argument is a new object built with false; on success, both the returned player
			// state and the wheel options are dumped.
			EventDispatch.GenerateEvent("ServerPostGameResults", new INTzlQbhnv(false));
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Get Wheel Options"))
		{
			print("Getting Wheel Options...");
			EventDispatch.GenerateEvent("ServerGetWheelOptions");
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Commit Wheel Spin"))
		{
			print("Commit Wheel Spin...");
			EventDispatch.GenerateEvent("ServerCommitWheelSpin");
		}
		
		// The second column restarts at x = 180, y = 20, which gives rows at y = 20, 60, 100, 140
		// and 180.
		rect = new Rect(180, 20, 150, 30);
		
		if (GUI.Button(rect, "Get Friends List"))
		{
			print("Getting Friends List...");
			// On success, only totalFriends is logged; the friend and incentive lists are not
			// printed.
			EventDispatch.GenerateEvent("ServerGetFriendsList", 0, 100);
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Get Leaderboard Entries"))
		{
			print("Getting Leaderboard Entries...");
			// These values follow ServerGetLeaderboardEntries.Process(first, count, friendFirst,
			// friendCount, weekBefore): start at 0 and take 100 entries, start at 0 and take 100
			// friends. Because weekBefore is false, the current-week stores in ServerInterface are
			// filled rather than the Before ones.
			EventDispatch.GenerateEvent("ServerGetLeaderboardEntries", 0, 100, 0, 100, false);
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Unlock Character"))
		{
			print("Unlocking Character...");
			EventDispatch.GenerateEvent("ServerUnlockCharacter", 0, 1);
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Upgrade Character"))
		{
			print("Upgrading Character...");
			EventDispatch.GenerateEvent("ServerUpgradeCharacter", 1, 2, 3);
		}
		
		rect.y += 40;
		if (GUI.Button(rect, "Get Message List"))
		{
			print("Getting Message List...");
			EventDispatch.GenerateEvent("ServerGetMessageList");
		}
    }
	
	/// <summary>
	/// Undoes the pause started by the Login button.
	/// </summary>
	private void Event_ServerLogin_Succeeded()
	{
		Time.timeScale = 1;
		Debug.Log(String.Format("Logged in successfully"));
	}
	
	/// <summary>
	/// Also restores the time scale, so a failed login does not leave the game frozen.
	/// </summary>
	private void Event_ServerLogin_Failed(ServerInterface.StatusCode statusCode)
	{
		Time.timeScale = 1;
		Debug.Log(String.Format("Login failed with status {0}", statusCode));
	}

	/// <summary>
	/// Every handler here that receives a ServerPlayerState calls Dump on it.
	/// </summary>
	private void Event_ServerRetrievePlayerState_Succeeded(ServerPlayerState playerState)
	{
		Debug.Log(String.Format("RetrievePlayerState in succeeded"));
		playerState.Dump();
	}

	/// <summary>
	/// Each failure event carries one ServerInterface.StatusCode; the senders in these files pass
	/// net.resultStCd.
	/// </summary>
	private void Event_ServerRetrievePlayerState_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("RetrievePlayerState failed with status {0}", statusCode));
	}
	
	private void Event_ServerStartAct_Succeeded(ServerPlayerState playerState, ServerMileageBonus mileageBonus, int skillTokenId)
	{
		Debug.Log(String.Format("ServerStartAct succeeded"));
		playerState.Dump();
	}
	
	private void Event_ServerStartAct_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("ServerStartAct failed with status {0}", statusCode));
	}
	
	/// <summary>
	/// Of the six values received, only the player state and wheel options are dumped.
	/// </summary>
	private void Event_ServerPostGameResults_Succeeded(ServerPlayerState playerState, ServerWheelOptions wheelOptions, ServerMileageState mileageState, int beforeEvaluation, System.Collections.Generic.List<ServerItemState> dailyMissionIncentiveList, System.Collections.Generic.List<ServerMileageIncentive> mileageIncentiveList)
	{
		Debug.Log(String.Format("PostGameResults succeeded"));
		playerState.Dump();
		wheelOptions.Dump();
	}
	
	private void Event_ServerPostGameResults_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("PostGameResults failed with status {0}", statusCode));
	}

	private void Event_ServerGetWheelOptions_Succeeded(ServerWheelOptions wheelOptions)
	{
		Debug.Log(String.Format("GetWheelOptions succeeded"));
		wheelOptions.Dump();
	}

	private void Event_ServerGetWheelOptions_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("GetWheelOptions failed with status {0}", statusCode));
	}
	
	private void Event_ServerCommitWheelSpin_Succeeded(ServerPlayerState playerState, ServerWheelOptions wheelOptions)
	{
		Debug.Log(String.Format("Commit Wheel Spin succeeded"));
		playerState.Dump();
		wheelOptions.Dump();
	}
	
	private void Event_ServerCommitWheelSpin_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("Commit Wheel Spin failed with status {0}", statusCode));
	}
	
	private void Event_ServerGetFriendsList_Succeeded(int totalFriends, System.Collections.Generic.List<ServerItemIncentiveState> incentiveList, System.Collections.Generic.List<ServerFriendEntry> friendsList, int lastOffset)
	{
		Debug.Log(String.Format("Get Friends List succeeded - {0} friends", totalFriends));
	}
	
	private void Event_ServerGetFriendsList_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("Get Friends List failed with status {0}", statusCode));
	}
	
	private void Event_ServerGetLeaderboardEntries_Succeeded(ServerLeaderboardEntry myLeaderboardEntry, System.Collections.Generic.List<ServerLeaderboardEntry> leaderboardList, System.Collections.Generic.List<ServerGameFriendEntry> friendList, int lastOffset, int friendLastOffset)
	{
	}
	
	private void Event_ServerGetLeaderboardEntries_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("Get Leaderboard Entries failed with status {0}", statusCode));
	}
	
	private void Event_ServerUnlockCharacter_Succeeded(ServerPlayerState playerState)
	{
		Debug.Log(String.Format("Unlock Character succeeded"));
		playerState.Dump();
	}
	
	private void Event_ServerUnlockCharacter_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("Unlock Character failed with status {0}", statusCode));
	}
	
	private void Event_ServerUpgradeCharacter_Succeeded(ServerPlayerState playerState)
	{
		Debug.Log(String.Format("Upgrade Character succeeded"));
		playerState.Dump();
	}
	
	private void Event_ServerUpgradeCharacter_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("Upgrade Character failed with status {0}", statusCode));
	}
	
	private void Event_ServerGetMessageList_Succeeded(System.Collections.Generic.List<ServerMessageEntry> messageList, System.Collections.Generic.List<ServerOperatorMessageEntry> operatorMessageList)
	{
		// Only the length of messageList is reported; operatorMessageList is not logged.
		Debug.Log(String.Format("Get Message List succeeded - {0} messages", messageList.Count));
	}
	
	private void Event_ServerGetMessageList_Failed(ServerInterface.StatusCode statusCode)
	{
		Debug.Log(String.Format("Get Message List failed with status {0}", statusCode));
	}
}
