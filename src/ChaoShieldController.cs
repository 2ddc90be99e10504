/*
 * Keeps this object hovering beside its parent each frame, pushed toward the main camera and
 * lifted vertically, using a second pair of distances while the tracker reports a spring jump.
 */
using UnityEngine;

public class ChaoShieldController : MonoBehaviour {
	
	GameObject m_mainCamera;
	Transform m_cameraTransform;
	
	[SerializeField] float m_backOffsetLength = 0.85f;
	[SerializeField] float m_JumppingbackOffsetLength = 0.85f;
	
	[SerializeField] float m_YoffsetLength = 0.01f;
	[SerializeField] float m_JumppingYoffsetLength = 0.01f;

	// Use this for initialization
	void Start () {
		// The camera is found by name once; if no object has this name, the next line throws.
		m_mainCamera = GameObject.Find("Main Camera");
		m_cameraTransform = m_mainCamera.transform;

	}
	
	// Update is called once per frame
	void Update () {		
	
		Vector3 offsetVector = Vector3.zero;		
		Transform parentTransform = transform.parent.transform;
		
		if ( !SonicSplineTracker.Tracker.IsSpringJumping )
		{ 
			offsetVector = ( m_cameraTransform.position - parentTransform.position ).normalized * m_backOffsetLength;
			// Normalizing keeps only the sign of the parent's up.y, so the lift is plus or minus
			// the Y length, or nothing when up.y is 0.
			offsetVector += new Vector3(0.0f ,parentTransform.up.y, 0.0f).normalized * m_YoffsetLength;
		}
		else
		{
			offsetVector = ( m_cameraTransform.position - parentTransform.position ).normalized * m_JumppingbackOffsetLength;
			offsetVector += new Vector3(0.0f ,parentTransform.up.y, 0.0f).normalized * m_JumppingYoffsetLength;
		}
		
		this.transform.position = parentTransform.position + offsetVector;
	
	}
}
