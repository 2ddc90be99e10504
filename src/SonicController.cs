using UnityEngine;

/// <summary>
/// Stand-in for the runner's controller (the game in play is not in this repository): the
/// controls the player makes with the arrow keys, which ones are limited, and which were done.
/// A tutorial popup limits all controls, or allows only the one it asks for and waits until it
/// is done.
/// </summary>
public class SonicController : MonoBehaviour
{
	/// <summary>
	/// The controls, one bit each.
	/// </summary>
	public enum Type
	{
		None	= 0,
		Jump	= 1 << 0,
		Slide	= 1 << 1,
		Left	= 1 << 2,
		Right	= 1 << 3,
		All		= Jump | Slide | Left | Right,
	}

	private static readonly KeyCode[] s_keys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

	private Type m_limit = Type.None;
	private Type m_done = Type.None;

	/// <summary>
	/// Limits every control but the one given, and forgets the controls done before.
	/// </summary>
	public void SetAllow(Type type)
	{
		m_limit = Type.All & ~type;
		m_done = Type.None;
	}

	public void AddLimit(Type type)
	{
		m_limit |= type;
	}

	public void ClearLimit()
	{
		m_limit = Type.None;
	}

	/// <summary>
	/// Forgets a jump asked for and not yet made, as the runner's physics does where it cannot jump.
	/// </summary>
	public void ClearJump()
	{
		m_done &= ~Type.Jump;
	}

	/// <summary>
	/// Whether the control was done since the last SetAllow.
	/// </summary>
	public bool isControl(Type type)
	{
		return (m_done & type) != Type.None;
	}

	void Update()
	{
		for (int i = 0; i < s_keys.Length; ++i)
		{
			Type type = (Type)(1 << i);
			if (Input.GetKeyDown(s_keys[i]) && (m_limit & type) == Type.None)
			{
				m_done |= type;
			}
		}
	}
}
