/*
 * Holds one notice entry's label, image and collider. The image is scaled to twice the texture's
 * pixel size, and that scale doubles as the entry's Size, which is used for layout and for the
 * collider.
 */
using UnityEngine;

public class NoticeListItemProperties : MonoBehaviour
{
	[SerializeField] UILabel m_label;
	[SerializeField] UITexture m_image;

	//	オブジェクトサイズ
	public Vector3 Size
	{
		// Only meaningful after SetImage has scaled the image.
		get { return m_image.transform.localScale; }
	}

	public void SetPosition( Vector3 pos )
	{
		this.transform.localPosition = pos;
	}
	
	public void SetImage( Texture tex )
	{
		if ( m_image != null )
		{
			if ( tex != null )
			{
				// A 200 by 100 texture gives a size of 400 by 200.
				Vector3 size = new Vector3( tex.width * 2, tex.height * 2, 1.0f );
				m_image.mainTexture = tex;
				m_image.transform.localScale = size;
				m_image.active = true;

				//	テクスチャに応じてラベル位置を変更する
				if ( m_label != null )
				{
					// For that 400 by 200 image the label moves to (-200, -100), one unit toward
					// the camera.
					Vector3 textPos = new Vector3( -size.x / 2.0f, -size.y / 2.0f, -1.0f );
					m_label.transform.localPosition = textPos;
				}
			}
			else
			{
				m_image.active = false;
			}
		}
	}

	public void SetText( string text )
	{
		if ( m_label != null )
		{
			// An empty string hides the label instead of showing blank text.
			if ( text != string.Empty )
			{
				m_label.text = text;
				m_label.active = true;
			}
			else
			{
				m_label.active = false;
			}
		}
	}

	public void SetCollider( Vector3 size )
	{
		BoxCollider collider = gameObject.GetComponent< BoxCollider >();
		if ( collider != null )
		{
			collider.size = size;
			collider.enabled = true;
		}
	}

	void Update()
	{
	}
}
