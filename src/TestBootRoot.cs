/*
 * Root object of the test boot scene: it destroys itself when OnDestroyTestBoot is raised, and
 * while being destroyed it raises OnDestroiedTestBoot for other listeners.
 */
using UnityEngine;

public class TestBootRoot : MonoBehaviour
{
	public static readonly string OnDestroyEventName   = "OnDestroyTestBoot";
	public static readonly string OnDestroiedEventName = "OnDestroiedTestBoot";

	private void Start()
    {
		EventDispatch.RegisterInterest( OnDestroyEventName, this );
	}

    private void OnDestroy()
    {
		EventDispatch.UnregisterInterest( OnDestroyEventName, this );
		EventDispatch.GenerateEvent( OnDestroiedEventName );
	}

    private void Event_OnDestroyTestBoot()
    {
		Object.Destroy( this.gameObject );
	}
}
