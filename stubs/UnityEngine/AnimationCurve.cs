// Stand-in for the engine's AnimationCurve: keys joined by cubic Hermite segments, as the engine
// evaluates them; before the first key and after the last the curve holds the end value.
namespace UnityEngine
{
	public class AnimationCurve
	{
		private readonly Keyframe[] m_keys;

		public AnimationCurve( params Keyframe[] keys )
		{
			m_keys = keys;
		}

		public float Evaluate( float time )
		{
			if ( m_keys.Length == 0 )
			{
				return 0f;
			}
			if ( time <= m_keys[0].time )
			{
				return m_keys[0].value;
			}
			for ( int i = 1; i < m_keys.Length; ++i )
			{
				Keyframe a = m_keys[i - 1];
				Keyframe b = m_keys[i];
				if ( time <= b.time )
				{
					float span = b.time - a.time;
					float t = ( time - a.time ) / span;
					float t2 = t * t;
					float t3 = t2 * t;
					return ( 2f * t3 - 3f * t2 + 1f ) * a.value + ( t3 - 2f * t2 + t ) * span * a.outTangent
						+ ( -2f * t3 + 3f * t2 ) * b.value + ( t3 - t2 ) * span * b.inTangent;
				}
			}
			return m_keys[m_keys.Length - 1].value;
		}
	}
}
