// Stand-in for the social-platform SDK's HSPUiLauncher: this host has no web view, so a launch logs
// the screen it asked for and shows nothing.
using UnityEngine;

public class HSPUiLauncher
{
	public interface HSPUiEventListener
	{
		void OnShow();
		void OnClose();
		void OnHide();
	}

	private static readonly HSPUiLauncher s_instance = new HSPUiLauncher();

	public static HSPUiLauncher GetInstance()
	{
		return s_instance;
	}

	public bool Launch( HSPUiUri uri )
	{
		Debug.Log( "[HSP] no web view here; not shown: " + uri );
		return false;
	}

	public bool IsShow()
	{
		return false;
	}
}
