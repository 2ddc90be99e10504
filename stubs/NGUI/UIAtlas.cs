// Replacement of the UI library's UIAtlas: the material its sprites are cut from, or another atlas
// that replaces it.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	private Material m_material = new Material();
	private UIAtlas m_replacement;

	public UIAtlas replacement
	{
		get { return m_replacement; }
		set { m_replacement = value == this ? null : value; }
	}

	public Material spriteMaterial
	{
		get { return m_replacement != null ? m_replacement.spriteMaterial : m_material; }
	}
}
