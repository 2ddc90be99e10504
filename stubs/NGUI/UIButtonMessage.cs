// Replacement of the UI library's UIButtonMessage: on its trigger, a click (or a double click that a
// script sends), sends functionName to target (the button itself when empty), with the button as the
// argument. A click is the one trigger the host delivers.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	private void OnClick()
	{
		Send( Trigger.OnClick );
	}

	private void OnDoubleClick()
	{
		Send( Trigger.OnDoubleClick );
	}

	private void Send( Trigger received )
	{
		if ( enabled && trigger == received && !string.IsNullOrEmpty( functionName ) )
		{
			( target != null ? target : gameObject ).SendMessage( functionName, gameObject, SendMessageOptions.DontRequireReceiver );
		}
	}
}
