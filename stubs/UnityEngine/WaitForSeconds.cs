// Stand-in for the engine's WaitForSeconds: waits for scaled game time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		private readonly float m_until;

		public WaitForSeconds( float seconds )
		{
			m_until = Time.time + seconds;
		}

		internal override bool keepWaiting
		{
			get { return Time.time < m_until; }
		}
	}
}
