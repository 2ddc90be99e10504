// Replacement of the UI library's UITexture: a widget that shows a whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Texture m_texture;

	public Texture mainTexture
	{
		get { return m_texture; }
		set { m_texture = value; }
	}
}
