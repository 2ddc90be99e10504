// Replacement of the UI library's UIFont: a font, or another font that replaces it.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	private UIFont m_replacement;

	public UIFont replacement
	{
		get { return m_replacement; }
		set { m_replacement = value == this ? null : value; }
	}
}
