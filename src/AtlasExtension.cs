using UnityEngine;

/// <summary>
/// The extension that names the art made for the screen's resolution: HD for a screen at least
/// HDWidth wide, else SD; the fallback, for art missing at that resolution, is SD.
/// </summary>
public class AtlasExtension
{
	private const int HDWidth = 640;

	public static string GetExtension(bool isFallback)
	{
		return (!isFallback && Screen.width >= HDWidth) ? "HD" : "SD";
	}
}
