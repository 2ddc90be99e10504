/*
 * Shows a pulsing screen-border vignette while a dash or a headstart is running. Start registers
 * for the four start and finish events, collects every child sprite, including inactive ones, and
 * then deactivates the object. Start events reactivate the object and finish events deactivate it
 * again. While it is active, Update resizes the four edge pieces whenever the top-right anchor has
 * moved, then fades every collected sprite along a sine wave.
 */
using UnityEngine;

public class FeverTime : MonoBehaviour
{
	[SerializeField] private GameObject m_left;
	[SerializeField] private GameObject m_right;
	[SerializeField] private GameObject m_top;
	[SerializeField] private GameObject m_bottom;

	[SerializeField] private GameObject m_topRightAnchor;

	UISprite[]  m_sprites;
	float		m_timer;
	[SerializeField]
	float		m_pulseDuration		= 1f;

	[SerializeField] private Color m_standardColor	= Color.white;
	[SerializeField] private Color m_shadowHeadstartColor = Color.black;
	[SerializeField] private Color m_partyFeverColor = new Color(1.0f, 0.6f, 0.8f);
	[SerializeField] private Color m_feverBonusColor = new Color(1.0f, 1.0f, 0.5f);
	
	private Vector2 m_cachedAnchorOffset = new Vector2(0.0f, 0.0f);

	void Start ()
	{
		EventDispatch.RegisterInterest("OnDashStarted", this);
		EventDispatch.RegisterInterest("OnDashFinished", this);
		EventDispatch.RegisterInterest("OnHeadstartStarted", this);
		EventDispatch.RegisterInterest("OnHeadstartFinished", this);
	
		// Collected once with inactive children included, because the object is deactivated right
		// after and stays inactive until an event turns it on.
		m_sprites	= transform.GetComponentsInChildren<UISprite>(true);
		
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// The anchor position is measured from the centre, so the span is twice the anchor offset
	/// minus one edge width, and that width is the anchor sprite's x scale. For example, an anchor
	/// at (500, 300) with a sprite scale of 20 gives xSize 960 and ySize 560.
	/// </summary>
	private void ResizeToFitScreen()
	{
		// Only resize if we need to
		if (m_cachedAnchorOffset.x != m_topRightAnchor.transform.localPosition.x ||
			m_cachedAnchorOffset.y != m_topRightAnchor.transform.localPosition.y)
		{
			UISprite topRightSprite = m_topRightAnchor.GetComponentInChildren<UISprite>();
			float centerAnchorOffset = topRightSprite.transform.localScale.x;
		
			float ySize = (m_topRightAnchor.transform.localPosition.y - centerAnchorOffset) * 2.0f;
			float xSize = (m_topRightAnchor.transform.localPosition.x - centerAnchorOffset) * 2.0f;
			
			m_left.transform.localScale = new Vector3(centerAnchorOffset, ySize, 1.0f);
			m_right.transform.localScale = new Vector3(centerAnchorOffset, ySize, 1.0f);
			m_top.transform.localScale = new Vector3(centerAnchorOffset, xSize, 1.0f);
			m_bottom.transform.localScale = new Vector3(centerAnchorOffset, xSize, 1.0f);
			
			// The position is cached so that later frames skip the resize until the anchor moves
			// again.
			m_cachedAnchorOffset.x = m_topRightAnchor.transform.localPosition.x;
			m_cachedAnchorOffset.y = m_topRightAnchor.transform.localPosition.y;
		}
	}
	
	void Update ()
	{
		ResizeToFitScreen();
	
		m_timer		+= Time.deltaTime;
		// Maps the sine wave into the range 0..1. With a pulse duration of 1, alpha is 1 at 0.25 s
		// and 0 at 0.75 s. The timer is never reset, so each activation picks up the phase where
		// it left off.
		float delta	=  Mathf.Sin( ( m_timer * Mathf.PI * 2f ) / m_pulseDuration ) * 0.5f + 0.5f;
		
		for( int i =0; i < m_sprites.Length; i++ ) 
		{
			m_sprites[i].alpha	= delta;
		}
	}

	void Event_OnDashStarted (float f)
	{
		EnableFeverTimeVignette();
	}

	void Event_OnHeadstartStarted ()
	{
		EnableFeverTimeVignette();
	}
	
	private void EnableFeverTimeVignette()
	{
		gameObject.SetActiveRecursively(true);
	}

	/// <summary>
	/// Dash and headstart share this one vignette, so whichever finishes first hides it, even if
	/// the other is still running.
	/// </summary>
	void Event_OnDashFinished ()
	{
		gameObject.SetActiveRecursively(false);
	}

	void Event_OnHeadstartFinished ()
	{
		gameObject.SetActiveRecursively(false);
	}
}
