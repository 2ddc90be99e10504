// Stand-in for the engine's ParticleSystem: an effect that plays for no time. Once played it reports
// playing, and alive, until the next frame, then stops; nothing is drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_playing;
		private int m_playedFrame;

		public bool isPlaying
		{
			get { return m_playing && Time.frameCount == m_playedFrame; }
		}

		public void Play()
		{
			m_playing = true;
			m_playedFrame = Time.frameCount;
		}

		public void Stop()
		{
			m_playing = false;
		}

		/// <summary>Takes away the particles already out; the stand-in has none.</summary>
		public void Clear()
		{
		}

		public bool IsAlive()
		{
			return isPlaying;
		}
	}
}
