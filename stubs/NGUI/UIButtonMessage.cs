// Replacement of the UI library's UIButtonMessage: when the button is clicked, sends functionName to
// target (the button itself when empty), with the button as the argument. A click is the one trigger
// the host delivers.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	private void OnClick()
	{
		if ( enabled && !string.IsNullOrEmpty( functionName ) )
		{
			( target != null ? target : gameObject ).SendMessage( functionName, gameObject, SendMessageOptions.DontRequireReceiver );
		}
	}
}
