// Replacement of the UI library's UIButtonMessage: when the button gets its trigger (a click by
// default), sends functionName to target (the button itself when empty), with the button as the
// argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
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

	private void OnHover( bool isOver )
	{
		Send( isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut );
	}

	private void OnPress( bool isPressed )
	{
		Send( isPressed ? Trigger.OnPress : Trigger.OnRelease );
	}

	private void Send( Trigger happened )
	{
		if ( !enabled || happened != trigger || string.IsNullOrEmpty( functionName ) )
		{
			return;
		}
		( target != null ? target : gameObject ).SendMessage( functionName, gameObject, SendMessageOptions.DontRequireReceiver );
	}
}
