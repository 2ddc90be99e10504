// Stand-in for the engine's Texture2D: an image's size, read from a PNG's header; nothing is drawn.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D( int width, int height )
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes the size of the PNG image in data; false, with the size kept, when data is no PNG.
		/// </summary>
		public bool LoadImage( byte[] data )
		{
			// The signature's 8 bytes, then the IHDR chunk: length, "IHDR", width and height, big-endian.
			if ( data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G'
				|| data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R' )
			{
				return false;
			}
			width = ReadInt( data, 16 );
			height = ReadInt( data, 20 );
			return true;
		}

		private static int ReadInt( byte[] data, int at )
		{
			return ( data[at] << 24 ) | ( data[at + 1] << 16 ) | ( data[at + 2] << 8 ) | data[at + 3];
		}
	}
}
