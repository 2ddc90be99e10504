/// <summary>
/// What a spin of the chao wheel won.
/// </summary>
public class ServerChaoSpinResult
{
}
