// Stand-in for the engine's Coroutine: one running routine of a MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal object m_waitFor;
		internal string m_methodName;
		internal int m_lastStepFrame = -1;
		internal bool m_done;

		internal Coroutine( MonoBehaviour owner, IEnumerator routine )
		{
			m_owner = owner;
			m_routine = routine;
		}

		internal override bool keepWaiting
		{
			get { return !m_done; }
		}
	}
}
