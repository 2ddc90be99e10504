/*
 * Holds a requested game reset until the game is idle, then carries it out. Idle means not loading
 * or starting, no server calls or GUI transitions in flight, and StartGameDelay gone by since the
 * last game state started. Handlers registered with EventDispatch in the constructor set and clear
 * bits in m_state and adjust the counters. Update, called each frame by its owner, checks these
 * and then hides dialogs, raises OnGameReset, resets the menu flow and requests Menu mode. While
 * ErrorShown is true, reset requests are ignored.
 */
using UnityEngine;
using System;

public class GameResetMonitor
{
	// Functions
	// ============================================================================
	public GameResetMonitor()
	{
		EventDispatch.RegisterInterest("RequestGameReset", this, EventDispatch.Priority.Lowest);
		EventDispatch.RegisterInterest("OnGameStarted", this);
		EventDispatch.RegisterInterest("OnGuiTransition", this);
		EventDispatch.RegisterInterest("StartGameState", this);
		EventDispatch.RegisterInterest("DisableGameState", this);
		EventDispatch.RegisterInterest("OnInfoDialogClosed", this);
		EventDispatch.RegisterInterest("OnServerCommunication", this);
	}
	
	public void Update()
	{
		// The request stays set across frames while IsResetPossible refuses, so it is retried on
		// every Update.
		if ((m_state & State.ResetRequired) == 0)
		{
			return;
		}
		
		if ((m_state & State.WaitOnDelay) != 0)
		{
			// For example, 0.5 seconds after StartGameState, this counts down before the delay
			// check passes.
			m_currentDelay -= IndependantTimeDelta.Delta;
		}
		
		bool success = IsResetPossible();
		if (success == false)
		{
			return;
		}
		
		if ((m_gameMode == GameState.Mode.PauseMenu) || 
			(m_gameMode == GameState.Mode.ResultsMenu))
		{
			ResetFromPause();
		}
		else if (m_gameMode == GameState.Mode.Game)
		{
			ResetFromGame();
		}
		else if (m_gameMode == GameState.Mode.Menu)
		{
			ResetFromMenu();
		}
		
		// This is cleared even when m_gameMode matched no branch, so the request ends without a
		// reset.
		m_state &= ~State.ResetRequired;
	}
	
	bool IsResetPossible()
	{
		if ((m_state & State.Loading) != 0)
		{
			return false;
		}
		
		if ((m_state & State.GameStarting) != 0)
		{
			return false;
		}
		
		if (m_serverCommunicationCount != 0)
		{
			return false;
		}
		
		if (m_transitionCount != 0)
		{
			return false;
		}
		
		// A transition event costs one extra frame after the counter reaches zero, because the
		// flag is used up here.
		if ((m_state & State.WaitForTransition) != 0)
		{
			m_state &= ~State.WaitForTransition;
			return false;
		}
		
		if ((m_state & State.WaitOnDelay) != 0)
		{
			if (m_currentDelay > 0.0f)
			{
				return false;
			}
			
			m_state &= ~State.WaitOnDelay;
		}
		
		return true;
	}
	
	void ResetFromPause()
	{
		ResetGameSystems();
		
		GameState.RequestReset(GameState.Mode.Menu);
	}
	
	void ResetFromGame()
	{
		ResetGameSystems();
		
		GameState.RequestReset(GameState.Mode.Menu);
	}
	
	void ResetFromMenu()
	{
		ResetGameSystems();
		
		// Only a reset from Menu mode closes the menu system before requesting the state.
		MenuStack.CloseMenuSystem(false);
		
		GameState.RequestReset(GameState.Mode.Menu);
	}
	
	void ResetGameSystems()
	{
		DialogStack.HideAllDialogs();
		
		// Subscribers get OnGameReset after dialogs are hidden and before the menu flow is reset.
		EventDispatch.GenerateEvent("OnGameReset");
		MenuFlow.ResetFlow();
	}
	
	void Event_RequestGameReset()
	{
		if (ErrorShown)
		{
			return;
		}
		m_state |= State.ResetRequired;
	}
	
	void Event_OnGameStarted()
	{
		m_state |= State.GameStarting;
	}
	
	void Event_OnGuiTransition(bool started)
	{
		if (started)
		{
			m_transitionCount++;
		}
		else
		{
			m_transitionCount--;
		}
		
		m_state |= State.WaitForTransition;
	}
	
	void Event_StartGameState(GameState.Mode newState)
	{
		// Entering a state ends loading and starting and re-arms the delay countdown.
		m_state &= ~State.Loading;
		m_state &= ~State.GameStarting;
		
		m_currentDelay = StartGameDelay;
		m_state |= State.WaitOnDelay;
		
		m_gameMode = newState;
	}
	
	void Event_DisableGameState(GameState.Mode nextState)
	{
		m_state |= State.Loading;
	}
	
	void Event_OnInfoDialogClosed(DialogContent_GeneralInfo.Type type)
	{
		if (type != DialogContent_GeneralInfo.Type.FatalNetworkError)
		{
			return;
		}
		
		// Only closing a FatalNetworkError dialog clears ErrorShown, which lets reset requests
		// through again.
		ErrorShown = false;
		
		if (m_gameMode == GameState.Mode.Menu)
		{
			MenuFlow.Restart();
		}
	}
	
	void Event_OnServerCommunication(bool started)
	{
		if (started)
		{
			m_serverCommunicationCount++;
		}
		else
		{
			m_serverCommunicationCount--;
		}
	}
	
	// Variables
	// ============================================================================
	float m_currentDelay;
	
	int m_transitionCount;
	int m_serverCommunicationCount;
	
	GameState.Mode m_gameMode;
	
	// Constants
	// ============================================================================
	const float StartGameDelay = 0.5f;
	
	// Properties
	// ============================================================================
	public static bool ErrorShown
	{
		get;
		private set;
	}
	
	// Enums
	// ============================================================================
	[Flags]
	enum State
	{
		Loading					= 1 << 0,
		ResetRequired			= 1 << 1,
		GameStarting			= 1 << 2,
		WaitOnDelay				= 1 << 3,
		WaitForTransition		= 1 << 4,
	}
	
	/// <summary>
	/// It starts as Loading, so no reset runs before the first StartGameState.
	/// </summary>
	State m_state = State.Loading;
}
