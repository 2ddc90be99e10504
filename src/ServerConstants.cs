/// <summary>
/// Values the server and the client share.
/// </summary>
public class ServerConstants
{
	/// <summary>
	/// The kind of chao wheel spin; the server takes it as this number.
	/// </summary>
	public enum ChaoSpinType
	{
		RSR	= 1,
	}
}
