// Stand-in for the engine's AudioSource: holds the clip and how to play it; a clip plays for no
// time, so the source is found playing only with a looping clip, from Play until Stop.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1.0f;
		public float volume = 1.0f;

		private bool m_looping;

		public bool isPlaying
		{
			get { return m_looping; }
		}

		public void Play()
		{
			m_looping = loop;
		}

		public void Stop()
		{
			m_looping = false;
		}
	}
}
