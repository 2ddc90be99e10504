/*
 * Enabling this object starts the login flow; disabling it finishes that flow.
 */
using UnityEngine;

public class MenuServerLoginEnable : MonoBehaviour {

	void OnEnable()
	{
		MenuServerLogin.OnStart();
	}

	void OnDisable()
	{
		MenuServerLogin.OnFinish();
	}
}
