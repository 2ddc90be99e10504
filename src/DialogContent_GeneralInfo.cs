using UnityEngine;

/// <summary>
/// The content of a general information dialog. Its Type names the information, and goes with
/// "OnInfoDialogClosed" when such a dialog closes.
/// </summary>
public class DialogContent_GeneralInfo : MonoBehaviour
{
	public enum Type
	{
		FatalNetworkError,
		NetworkError		// a network error the screen that raised it tries again after
	}
}
