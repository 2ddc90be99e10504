using UnityEngine;

/// <summary>
/// The content of the server information dialog (DialogStack.Type.ServerInfo), shown while the
/// game waits on the server; DialogStack.HideDialog takes it down.
/// </summary>
public class DialogContent_ServerInfo : MonoBehaviour
{
	public enum Type
	{
		WaitingForServer
	}

	/// <summary>
	/// Shows the server information dialog on top of the dialogs. WaitingForServer, the one type,
	/// is the dialog as the scene holds it.
	/// </summary>
	public static void Display(Type type)
	{
		DialogStack.ShowDialog(DialogStack.Type.ServerInfo);
	}
}
