namespace Belletra
{
	/// <summary>
	/// Shared helpers: the readers of the packed data files, which hold little-endian values.
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// Reads the Int32 at index and moves index past it; throws ArgumentException when fewer
		/// than four bytes are left.
		/// </summary>
		public static int GetValueInt32(byte[] bytes, ref int index)
		{
			int value = System.BitConverter.ToInt32(bytes, index);
			index += 4;
			return value;
		}

		public static short GetValueInt16(byte[] bytes, ref int index)
		{
			short value = System.BitConverter.ToInt16(bytes, index);
			index += 2;
			return value;
		}

		public static byte GetValueByte(byte[] bytes, ref int index)
		{
			byte value = bytes[index];
			index += 1;
			return value;
		}
	}
}
