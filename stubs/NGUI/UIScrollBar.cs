// Replacement of the UI library's UIScrollBar: holds its direction and its value from 0 to 1, with
// the sprites it is drawn with.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public Direction direction = Direction.Horizontal;
	public UISprite background;
	public UISprite foreground;

	[SerializeField] private float m_value;

	public float scrollValue
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01( value ); }
	}
}
