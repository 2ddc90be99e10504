// Replacement of the UI library's UIWidget: the base of what the UI shows. A widget holds its colour
// (with its alpha); its size is its transform's scale. Drawing is the renderer's and is left out.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] private Color m_color = Color.white;

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	public float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	/// <summary>Tells the renderer to draw the widget again; there is no renderer here.</summary>
	public void MarkAsChanged()
	{
	}
}
