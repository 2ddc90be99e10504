/*
 * Quit-game dialog: while enabled it blocks buttons in QuitGame mode and sets the system time
 * scale to 0, and it restores both when disabled.
 */
using UnityEngine;

public class MenuQuitGame : MonoBehaviour
{
	void OnEnable()
	{
		GuiTrigger.ButtonBlockOn(GuiTrigger.eButtonBlockMode.QuitGame);
		TimeScaler.SystemScale = 0f;
	}
	
	void OnDisable()
	{
		GuiTrigger.ButtonBlockOff(GuiTrigger.eButtonBlockMode.QuitGame);
		TimeScaler.SystemScale = 1f;
	}
	
	void Trigger_OkButton()
	{
		Application.Quit();
	}
	
	void Trigger_CloseButton()
	{
		MenuQuitGameManager.Instance.Hide();
	}
}
