using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stand-in for the runner's device features (the runner is not in this repository): the features
/// this device supports, one name a line in the setting Env/features shipped in Resources.
/// </summary>
public class FeatureSupport
{
	private static HashSet<string> s_features = null;

	public static bool IsSupported(string feature)
	{
		if (s_features == null)
		{
			s_features = new HashSet<string>();
			TextAsset setting = Resources.Load("Env/features") as TextAsset;
			if (setting != null)
			{
				foreach (string line in setting.text.Split('\n'))
				{
					if (line.Trim().Length > 0)
					{
						s_features.Add(line.Trim());
					}
				}
			}
		}
		return s_features.Contains(feature);
	}
}
