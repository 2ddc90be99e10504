using System.Collections.Generic;

/// <summary>
/// The groups that the debug log knows, named by the services that log under them.
/// </summary>
public class DebugLog
{
	private static readonly List<string> s_groups = new List<string>();

	public static void AddGroup(string name)
	{
		if (!s_groups.Contains(name))
		{
			s_groups.Add(name);
		}
	}
}
