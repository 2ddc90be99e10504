/// <summary>
/// What a spin of the chao wheel won: the segment it stopped on.
/// </summary>
public class ServerChaoSpinResult
{
	public int ItemWon { get; set; }
}
