// Replacement of the UI library's UIPanel: holds the alpha of the widgets below it and the area it
// clips them to (centre x, y and size z, w).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private float m_alpha = 1f;
	[SerializeField] private Vector4 m_clipRange;

	public float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01( value ); }
	}

	public Vector4 clipRange
	{
		get { return m_clipRange; }
		set { m_clipRange = value; }
	}
}
