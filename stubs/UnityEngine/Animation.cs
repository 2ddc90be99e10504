// Stand-in for the engine's Animation: plays its clips for no time. A clip that is played reports
// playing until the next frame, then stops; nothing moves.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		private bool m_playing;
		private int m_playedFrame;

		public bool isPlaying
		{
			get { return m_playing && Time.frameCount == m_playedFrame; }
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			m_playing = true;
			m_playedFrame = Time.frameCount;
			return true;
		}

		/// <summary>Plays the clip of that name.</summary>
		public bool Play( string animation )
		{
			return Play();
		}
	}
}
