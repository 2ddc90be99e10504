// Replacement of the UI library's UISprite: a widget that shows one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private string m_spriteName = "";

	public string spriteName
	{
		get { return m_spriteName; }
		set { m_spriteName = value; }
	}
}
