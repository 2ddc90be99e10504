// Stand-in for the engine's Matrix4x4: a transform matrix, held as its first three columns (the
// turned and scaled axes) and its fourth (the translation); the last row is 0, 0, 0, 1.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		private Vector3 m_column0;
		private Vector3 m_column1;
		private Vector3 m_column2;
		private Vector3 m_column3;

		/// <summary>Makes this the matrix that scales by s, then rotates by q, then moves by pos.</summary>
		public void SetTRS( Vector3 pos, Quaternion q, Vector3 s )
		{
			m_column0 = q * new Vector3( s.x, 0f, 0f );
			m_column1 = q * new Vector3( 0f, s.y, 0f );
			m_column2 = q * new Vector3( 0f, 0f, s.z );
			m_column3 = pos;
		}

		/// <summary>The point moved by the rotation, scale and translation parts.</summary>
		public Vector3 MultiplyPoint3x4( Vector3 point )
		{
			return m_column0 * point.x + m_column1 * point.y + m_column2 * point.z + m_column3;
		}
	}
}
