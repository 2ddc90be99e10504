namespace Belletra
{
	/// <summary>
	/// Told of a download that ended well.
	/// </summary>
	public delegate void DidDownloadSuccess(AssetBundleResult result);
}
