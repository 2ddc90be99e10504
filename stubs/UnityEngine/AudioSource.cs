// Stand-in for the engine's AudioSource: holds the clip and how to play it; a clip plays for no
// time, so the source is never found playing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1.0f;
		public float volume = 1.0f;

		public bool isPlaying
		{
			get { return false; }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
