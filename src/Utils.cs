using System;
using UnityEngine;

/// <summary>
/// Look-ups in the object tree, and bit flags.
/// </summary>
public class Utils
{
	/// <summary>
	/// The component given, or when it is null the nearest of that type in the tree around the
	/// behaviour: below its own object first, then below each of its parents in turn, hidden
	/// objects included; null when there is none.
	/// </summary>
	public static T FindBehaviourInTree<T>(Component behaviour, T current) where T : Component
	{
		if (current != null)
		{
			return current;
		}
		for (Transform node = behaviour.transform; node != null; node = node.parent)
		{
			T found = GetComponentInChildren<T>(node.gameObject);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The first component of that type on the object or below it, hidden objects included.
	/// </summary>
	public static T GetComponentInChildren<T>(GameObject obj) where T : Component
	{
		T[] found = obj.GetComponentsInChildren<T>(true);
		return (found.Length > 0) ? found[0] : null;
	}

	/// <summary>
	/// The first object below obj (obj itself not counted) named tag, hidden objects included;
	/// null when there is none.
	/// </summary>
	public static GameObject FindTagInChildren(GameObject obj, string tag)
	{
		foreach (Transform child in obj.GetComponentsInChildren<Transform>(true))
		{
			if (child != obj.transform && child.name == tag)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// The number of values the enum declares.
	/// </summary>
	public static int GetEnumCount<T>()
	{
		return Enum.GetValues(typeof(T)).Length;
	}

	/// <summary>
	/// The flags with the bits of bit set.
	/// </summary>
	public static int BitOn(int flags, int bit)
	{
		return flags | bit;
	}

	/// <summary>
	/// Whether every bit of bit is set in the flags.
	/// </summary>
	public static bool IsBitOn(int flags, int bit)
	{
		return (flags & bit) == bit;
	}
}
