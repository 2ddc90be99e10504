// Stand-in for the engine's Input: no device, so a key is down only when the host (stubs/Player)
// presses it, for one frame; the mouse and touches hold no input.
namespace UnityEngine
{
	public static class Input
	{
		private static KeyCode? s_keyDown;

		/// <summary>The host's key press: GetKeyDown is true for that key during the next frame.</summary>
		public static void PressKey( KeyCode key )
		{
			s_keyDown = key;
		}

		/// <summary>Called by the frame loop at the end of each frame.</summary>
		internal static void EndFrame()
		{
			s_keyDown = null;
		}

		public static bool GetKeyDown( KeyCode key )
		{
			return s_keyDown == key;
		}

		public static float GetAxis( string axisName )
		{
			return 0f;
		}

		public static bool GetMouseButtonDown( int button )
		{
			return false;
		}

		public static bool GetMouseButtonUp( int button )
		{
			return false;
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch( int index )
		{
			throw new System.ArgumentException( "Index out of bounds." );
		}
	}
}
