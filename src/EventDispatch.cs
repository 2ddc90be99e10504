/*
 * Listeners register per event name in a static table shared by all callers. GenerateEvent walks a
 * snapshot of that name's listeners, looks up each one's handler by reflection and invokes it.
 * Handlers may unregister or destroy listeners while an event is being dispatched.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Named events: GenerateEvent calls the Event_&lt;name&gt; method of every object registered for
/// that name with the event's arguments, Normal interests before Lowest ones, each in the order it
/// registered.
/// </summary>
public class EventDispatch
{
	public enum Priority
	{
		Normal,
		Lowest
	}

	private class Interest
	{
		public object m_listener;
		public Priority m_priority;
	}

	/// <summary>
	/// DeclaredOnly limits GetMethod to one type; FindHandler walks the base types itself, so
	/// private handlers on base classes are found.
	/// </summary>
	private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private static readonly Dictionary<string, List<Interest>> s_interests = new Dictionary<string, List<Interest>>();

	public static void RegisterInterest( string eventName, object listener )
	{
		RegisterInterest( eventName, listener, Priority.Normal );
	}

	public static void RegisterInterest( string eventName, object listener, Priority priority )
	{
		List<Interest> interests;
		if ( !s_interests.TryGetValue( eventName, out interests ) )
		{
			interests = new List<Interest>();
			s_interests.Add( eventName, interests );
		}
		// A listener already registered for the name is ignored, even if it asks for a different
		// priority.
		if ( interests.Exists( i => i.m_listener == listener ) )
		{
			return;
		}
		// With [Normal A, Lowest B], adding Normal C gives index 1, so the list becomes [A, C, B].
		int index = interests.FindIndex( i => i.m_priority > priority );
		interests.Insert( index < 0 ? interests.Count : index, new Interest { m_listener = listener, m_priority = priority } );
	}

	public static void UnregisterInterest( string eventName, object listener )
	{
		List<Interest> interests;
		if ( s_interests.TryGetValue( eventName, out interests ) )
		{
			interests.RemoveAll( i => i.m_listener == listener );
		}
	}

	public static void GenerateEvent( string eventName, params object[] args )
	{
		List<Interest> interests;
		if ( !s_interests.TryGetValue( eventName, out interests ) )
		{
			return;
		}
		// A single null argument arrives as a null array.
		object[] arguments = args ?? new object[] { null };
		// A listener registered during dispatch waits for the next event.
		foreach ( Interest interest in interests.ToArray() )
		{
			// A handler may have unregistered a later listener, or destroyed it.
			UnityEngine.Object engineObject = interest.m_listener as UnityEngine.Object;
			// A destroyed engine object equals null although its reference is not null.
			if ( !interests.Contains( interest ) || ( !ReferenceEquals( engineObject, null ) && engineObject == null ) )
			{
				continue;
			}
			MethodInfo method = FindHandler( interest.m_listener.GetType(), "Event_" + eventName );
			if ( method == null )
			{
				continue;
			}
			try
			{
				method.Invoke( interest.m_listener, method.GetParameters().Length == 0 ? null : arguments );
			}
			catch ( TargetInvocationException e )
			{
				// The handler's own exception reaches the caller with its stack trace, not the
				// reflection wrapper.
				ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
			}
		}
	}

	private static MethodInfo FindHandler( Type type, string name )
	{
		for ( Type t = type; t != null; t = t.BaseType )
		{
			MethodInfo method = t.GetMethod( name, AnyInstance );
			if ( method != null )
			{
				return method;
			}
		}
		return null;
	}
}
