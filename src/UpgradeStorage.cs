/// <summary>
/// The upgrades bought for the character chosen on the upgrade page: each level above the first
/// is one, and every five make a special level.
/// </summary>
public class UpgradeStorage
{
	private const int UpgradesPerSpecialLevel = 5;

	public static int CalculateSpecialLevel()
	{
		return CountUpgrades() / UpgradesPerSpecialLevel;
	}

	/// <summary>
	/// The upgrades toward the next special level, 0 to 4.
	/// </summary>
	public static int CalculateSpecialLevelProgress()
	{
		return CountUpgrades() % UpgradesPerSpecialLevel;
	}

	private static int CountUpgrades()
	{
		int level = Belletra.DataMediator.GetOwnCharacterLevelByIndex((int)MenuCharacterUpgrade.CurrentCharacterSelection);
		return (level > 1) ? level - 1 : 0;
	}
}
