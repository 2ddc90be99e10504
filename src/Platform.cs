/// <summary>
/// Fixed suffix strings: one for Android builds, one shared across platforms.
/// </summary>
public class Platform {
    public static string PlatformPostFix { get { return " - Android"; } }
    public static string CommonPostFix { get { return " - Common"; } }
}
