// Replacement of the UI library's UIButtonMessage: when the button is clicked, sends functionName to
// target (the button itself when empty), with the button as the argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	private void OnClick()
	{
		if ( enabled && !string.IsNullOrEmpty( functionName ) )
		{
			( target != null ? target : gameObject ).SendMessage( functionName, gameObject, SendMessageOptions.DontRequireReceiver );
		}
	}
}
