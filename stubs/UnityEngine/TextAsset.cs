// Stand-in for the engine's TextAsset: the bytes of a file under Resources, and their text.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] m_bytes;

		public TextAsset( byte[] bytes )
		{
			m_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString( m_bytes ); }
		}
	}
}
