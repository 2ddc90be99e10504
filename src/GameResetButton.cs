/*
 * Raises the RequestGameReset event when triggered, unless GameResetMonitor.ErrorShown is set.
 */
using UnityEngine;

public class GameResetButton : MonoBehaviour
{
	public GameResetButton()
	{
	}

	private void Trigger_ResetTheGame()
	{
		if (! GameResetMonitor.ErrorShown)
		{
			EventDispatch.GenerateEvent("RequestGameReset");
		}
	}
}
