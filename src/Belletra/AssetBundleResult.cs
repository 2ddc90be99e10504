namespace Belletra
{
	/// <summary>
	/// What a download brought.
	/// </summary>
	public class AssetBundleResult
	{
		public AssetBundleResult(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public byte[] bytes { get; private set; }

		/// <summary>
		/// False for an empty download.
		/// </summary>
		public bool isValid
		{
			get { return bytes != null && bytes.Length > 0; }
		}
	}
}
