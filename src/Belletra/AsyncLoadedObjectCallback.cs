namespace Belletra
{
	/// <summary>
	/// Told of an object that was loaded from a downloaded bundle in the background.
	/// </summary>
	public delegate void AsyncLoadedObjectCallback(UnityEngine.Object loadedObject);
}
