/*
 * Gates the game start on two server calls whenever the component is enabled. Before the tutorial
 * is complete, it starts the game at once with no rental friend. Otherwise it shows the waiting
 * dialog and, a frame later, requests the first 10 rental states. When that succeeds it requests
 * the energy boost list, and when that succeeds it hides the dialog, waits for the server-info
 * trigger to go idle and sends "OnClick" to this GameObject. If either request fails, the dialog
 * is hidden when visible and the process ends without "OnClick". m_isRegistEvent keeps
 * registration single, and OnDisable unregisters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuChaoRentalCheck : MonoBehaviour
{
	[SerializeField] MenuEnergyPanel m_startGameTarget;
	
	bool m_isRegistEvent;
	/// <summary>
	/// Holds the state count of the last successful rental page and is reset to 0 on disable.
	/// </summary>
	int m_numValid = 0;

	//------------------------------------------------------------------
	void Start()
	{
	}
	
	void OnEnable()
	{
		bool isComplete = MenuTutorialSystem.Instance.IsComplete();
		if (isComplete == false)
		{
			StartGame();
		}
		else
		{
			// サーバー通信中表示
			DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
			
			StartCoroutine(StartProcess());
		}
	}
	
	void OnDisable()
	{
		UnregistEvents();
		
		m_numValid = 0;
	}
	
	void RegistEvents()
	{
		if (m_isRegistEvent == false)
		{
			EventDispatch.RegisterInterest("ServerGetChaoRentalStates_Succeeded", this);
			EventDispatch.RegisterInterest("ServerGetChaoRentalStates_Failed", this);
			
			EventDispatch.RegisterInterest("ServerGetEnergyBoostList_Succeeded", this);
			EventDispatch.RegisterInterest("ServerGetEnergyBoostList_Failed", this);
			
			m_isRegistEvent = true;
		}
	}
	
	void UnregistEvents()
	{
		if (m_isRegistEvent == true)
		{
			EventDispatch.UnregisterInterest("ServerGetChaoRentalStates_Succeeded", this);
			EventDispatch.UnregisterInterest("ServerGetChaoRentalStates_Failed", this);
			
			EventDispatch.UnregisterInterest("ServerGetEnergyBoostList_Succeeded", this);
			EventDispatch.UnregisterInterest("ServerGetEnergyBoostList_Failed", this);

			m_isRegistEvent = false;
		}
	}
	
	void BeginRequestRentalList()
	{
		EventDispatch.GenerateEvent("ServerGetChaoRentalStates", 0, 10);
	}
	
	void BeginRequestEnergyBoostList()
	{
		EventDispatch.GenerateEvent("ServerGetEnergyBoostList");
	}
	
	IEnumerator StartProcess()
	{
		yield return null;
		
		RegistEvents();
		
		BeginRequestRentalList();
	}
	
	void StartGame()
	{
		m_startGameTarget.RequestStartGame(RunModifierStorage.UseItemIDList, string.Empty);
	}
	
	IEnumerator EndProcess(bool isServerError)
	{
		yield return null;
		
		UnregistEvents();
		
		if (isServerError == false)
		{
			// サーバー接続中表示を閉じる
			DialogStack.HideDialog();
			GuiTrigger guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo);
			do
			{
				yield return null;
			}
			while (guiTrigger.Idling == false);
			
			// DontRequireReceiver lets the message go unhandled without raising an error.
			SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	//------------------------------------------------------------------
	void Trigger_NextPage()
	{
	}

	/* イベント */
	//------------------------------------------------------------------
	void Event_ServerGetChaoRentalStates_Succeeded(List<ServerChaoRentalState> stateList, int lastOffset)
	{
		m_numValid = stateList.Count;
		
		BeginRequestEnergyBoostList();
	}
	
	void Event_ServerGetChaoRentalStates_Failed(ServerInterface.StatusCode statusCode)
	{
		EndWithServerError();
	}
	
	void Event_ServerGetEnergyBoostList_Succeeded()
	{
		// Unity cannot start a coroutine on an inactive GameObject, so a result that arrives after
		// deactivation is dropped here.
		if (gameObject.active == true)
		{
			StartCoroutine(EndProcess(false));
		}
	}
	
	void Event_ServerGetEnergyBoostList_Failed(ServerInterface.StatusCode statusCode)
	{
		EndWithServerError();
	}

	/// <summary>
	/// A refused request takes down the waiting dialog and ends the gate without starting the game.
	/// </summary>
	void EndWithServerError()
	{
		if (DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo).Visible)
		{
			DialogStack.HideDialog();
		}
		if (gameObject.active == true)
		{
			StartCoroutine(EndProcess(true));
		}
	}
}
