/*
 * Shows one required token: an image loaded by id through Belletra.DLCManager, a count label, and
 * effect sprites. Init chooses between a plain cost display and a held-over-required display.
 */
using UnityEngine;


public class RequiredChaoTokenInfo : MonoBehaviour {
	[SerializeField] UITexture	m_image;
	[SerializeField] UILabel	m_count;
	[SerializeField] UISprite[]	m_effect;

	int		m_id;
	int		m_num;
	int		m_cost;

	public int Id {
		get { return m_id; }
	}
	public int Num {
		get { return m_num; }
	}
	public int Cost {
		get { return m_cost; }
	}

	public bool enabled {
		get { return this.gameObject.active; }
		set { this.gameObject.SetActive( value ); }
	}

	public void Init( int id, int cost )
	{
		// A num of -1 selects the cost-only display.
		Init( id, -1, cost );
	}
	public void Init( int id, int num, int cost )
	{
		m_id = id;
		// The image is set when the load succeeds. The failure callback is empty, so the image is
		// left as it was.
		Belletra.DLCManager.LoadWithRefCnt( m_id, result => {
					Texture tex = result.Texture;
					SetImage( tex );
				},
				result => {
				});
		if( num > -1 ) {
			SetNum( num, cost );
		}
		else {
			SetCost( cost );
		}
	}

	public void SetImage( Texture tex )
	{
		if( m_image != null ) {
			if( tex != null ) {
				m_image.mainTexture = tex;
				m_image.active = true;
			}
			else {
				m_image.active = false;
			}
		}
	}
	public void SetCost( int cost )
	{
		m_cost = cost;
		if( m_count != null ) {
			m_count.text = "x"+cost.ToString();
			m_count.active = true;
		}
		SetEffect( true );
	}
	public void SetNum( int num, int cost )
	{
		m_num = num;
		m_cost = cost;
		if( m_count != null ) {
			string clr = "[ffffff]";
			// Example: num 5 and cost 3 show "3/3" in yellow while Num keeps 5. Num 1 and cost 3
			// show "1/3" in white.
			if( num >= cost ) {
				num = cost;
				clr = "[ffff33]";
			}
			m_count.text = clr+num.ToString()+"/"+cost.ToString();
			m_count.active = true;
		}
		// Effects show only once the held count reaches cost.
		SetEffect( num >= cost );
	}

	void SetEffect( bool visible )
	{
		if( m_effect != null ) {
			for( int i = 0; i < m_effect.Length; ++i ) {
				m_effect[i].gameObject.SetActive( visible );
			}
		}
	}
}
