/*
 * Tests EventDispatch, which delivers a named event to each registered object through that
 * object's private method named Event_ plus the event name, passing GenerateEvent's arguments. The
 * first test checks priority order and unregistration, and the second checks that a Unity object
 * destroyed after registering is not called.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EventDispatchTests
	{
		private class Listener
		{
			public readonly List<string> m_heard;
			public readonly string m_name;

			public Listener( List<string> heard, string name )
			{
				m_heard = heard;
				m_name = name;
			}

			private void Event_TestHappened( int count, string text )
			{
				m_heard.Add( m_name + ":" + count + ":" + text );
			}
		}

		private class EngineListener : MonoBehaviour
		{
			/// <summary>
			/// Static, so the test can read the count once the component and its game object are
			/// gone.
			/// </summary>
			public static int s_heard;

			private void Event_TestHappened( int count, string text )
			{
				++s_heard;
			}
		}

		[Fact]
		public void DeliversArgumentsByPriorityAndSkipsUnregisteredObjects()
		{
			List<string> heard = new List<string>();
			Listener late = new Listener( heard, "late" );
			Listener first = new Listener( heard, "first" );
			Listener gone = new Listener( heard, "gone" );
			// "late" registers first but at Lowest priority, while "first" uses the default
			// priority; the expected order first, late shows that priority wins over registration
			// order.
			EventDispatch.RegisterInterest( "TestHappened", late, EventDispatch.Priority.Lowest );
			EventDispatch.RegisterInterest( "TestHappened", first );
			EventDispatch.RegisterInterest( "TestHappened", gone );
			EventDispatch.UnregisterInterest( "TestHappened", gone );

			EventDispatch.GenerateEvent( "TestHappened", 3, "go" );

			Assert.Equal( new[] { "first:3:go", "late:3:go" }, heard );
			// The registry is static, so listeners left registered here would also hear later
			// tests' TestHappened events.
			EventDispatch.UnregisterInterest( "TestHappened", late );
			EventDispatch.UnregisterInterest( "TestHappened", first );
		}

		[Fact]
		public void SkipsADestroyedEngineObject()
		{
			EngineListener listener = new GameObject( "listener" ).AddComponent<EngineListener>();
			EventDispatch.RegisterInterest( "TestHappened", listener );
			Object.DestroyImmediate( listener.gameObject );
			// Reset after the destroy and just before the event, so only a call made for this
			// GenerateEvent would count.
			EngineListener.s_heard = 0;

			EventDispatch.GenerateEvent( "TestHappened", 1, "x" );

			Assert.Equal( 0, EngineListener.s_heard );
		}
	}
}
