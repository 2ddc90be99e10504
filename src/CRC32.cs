using System.Text;

/// <summary>
/// The CRC-32 checksum (the zip/PNG polynomial) of a text's UTF-8 bytes, by DotNetZip's CRC32.
/// </summary>
public class CRC32
{
	/// <summary>
	/// How the text's letters are taken; AsIs hashes them as they are.
	/// </summary>
	public enum Case
	{
		AsIs,
	}

	public static uint Generate(string text, Case letterCase)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		Ionic.Crc.CRC32 crc = new Ionic.Crc.CRC32();
		crc.SlurpBlock(bytes, 0, bytes.Length);
		return (uint)crc.Crc32Result;
	}
}
