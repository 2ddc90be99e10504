/*
 * Raises the MainMenuActive event every time this component becomes enabled.
 */
using UnityEngine;

public class MenuMainMenu : MonoBehaviour {

	/// <summary>
	/// メニュー画面が行われた
	/// </summary>
	void OnEnable()
	{
		EventDispatch.GenerateEvent( "MainMenuActive" );
	}

}
