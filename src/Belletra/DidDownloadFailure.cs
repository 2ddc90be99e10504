namespace Belletra
{
	/// <summary>
	/// Told of a download that failed.
	/// </summary>
	public delegate void DidDownloadFailure(AssetBundleResult result);
}
