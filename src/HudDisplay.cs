/// <summary>
/// Stand-in for the runner's HUD display (the runner is not in this repository): it tells the HUD's
/// parts, with "OnHudVisibility", whether the HUD shows and why.
/// </summary>
public class HudDisplay
{
	public enum VisibilityState
	{
		ModeChange,
		SonicDeath,
		SonicResurrection,
	}
}
