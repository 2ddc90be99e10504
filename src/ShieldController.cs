/*
 * Keeps this object next to its parent every frame, shifted toward the main camera and vertically,
 * with separate offset lengths while the spline tracker reports a spring jump. Start caches the
 * camera transform that Update depends on, so the scene needs an object named "Main Camera".
 */
using UnityEngine;

public class ShieldController : MonoBehaviour {
    private GameObject m_mainCamera = null;                               //Main Camera
    private Transform m_cameraTransform = null;                           //Transform
    [SerializeField]
    private float m_backOffsetLength = 0.85f;       //Player location to back offset length 
    [SerializeField]
    private float m_JumppingbackOffsetLength = 0.85f;		//Jumpping BackOffsetLength
    [SerializeField]
    private float m_YoffsetLength = 0.65f;        //Player height offset
    [SerializeField]
    private float m_JumppingYoffsetLength = 0.3f;		//Jumpping YoffsetLength

    void Start () {
        this.m_mainCamera = GameObject.Find("Main Camera");
        this.m_cameraTransform = m_mainCamera.transform;
    }

    void Update () {
        Vector3 offsetPos = Vector3.zero;
        // Requires a parent; the parent is treated as the player.
        Transform playerTransform = this.transform.parent.transform;

        if ( !SonicSplineTracker.Tracker.IsSpringJumping ) {
            // Normalizing gives a fixed distance toward the camera, however far away it is.
            offsetPos = (m_cameraTransform.position - playerTransform.position).normalized * m_backOffsetLength;
            // Only the sign of up.y matters: an upright player gives +Y, an upside-down player
            // gives -Y, and an up.y of exactly zero adds nothing.
            offsetPos += new Vector3(0f, playerTransform.up.y, 0f).normalized * m_YoffsetLength;
        } else {
            offsetPos = (m_cameraTransform.position - playerTransform.position).normalized * m_JumppingbackOffsetLength;
            offsetPos += new Vector3(0f, playerTransform.up.y, 0f).normalized * m_JumppingYoffsetLength;
        }

        this.transform.position = playerTransform.position + offsetPos;
    }
}
