/*
 * Advances an ActiveAnimation on the game-pause time scale and, when looping, restarts it after
 * each run until Finish is called.
 */
using UnityEngine;

namespace Belletra
{
	public class ActiveAnimationPause : ActiveAnimation
	{
		[SerializeField] bool m_isLoop = false;
		bool m_isFinish = false;
		
		private void OnEnable () 
		{
			m_isFinish = false;
		}
		
		private void Update () 
		{
			UpdateInner(TimeScaler.GamePauseScale);
			
			if (m_isLoop && !isPlaying)
			{
				Reset();
				if (!m_isFinish)
				{
					Play();
				}
			}
		}
		
		public void Finish ()
		{
			m_isFinish = true;
		}
	}
}
