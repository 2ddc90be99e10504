/*
 * Drives a death camera: on OnSonicDeath it asks CameraScheduler to make it active over 0.6
 * seconds, and every LateUpdate it moves to a point behind and above the victim and aims at it.
 */
using UnityEngine;

[AddComponentMenu("Dash/Cameras/Rubbernecker (death cam)")]
public class CameraTypeDeath : CameraType
{
    [SerializeField] private GameObject m_victim;

    private void Awake()
    {
        EventDispatch.RegisterInterest("OnSonicDeath", this);
        EventDispatch.RegisterInterest("StartGameState", this);
    }

    private void Event_OnSonicDeath()
    {
        SetActive(0.6f);
    }

    private void Event_StartGameState(GameState.Mode resetState) {
        if ( resetState == GameState.Mode.Game ) {
        }
    }

    private void LateUpdate() {

        Vector3 pt = m_victim.transform.position;

        Debug.DrawLine(transform.position, pt, Color.red);

        // Victim forward and up are orthogonal unit vectors, so the normalized offset times 10 is
        // about 8.8 units back and 4.7 up.
        Vector3 newpos = pt + ((-m_victim.transform.forward * 0.75f) + (m_victim.transform.up * 0.4f)).normalized * 10.0f;
        Debug.DrawLine(transform.position, newpos, Color.blue);

        transform.position = newpos;

        CachedLookAt = m_victim.transform.position;
        // Using the victim's up as the view's up keeps the camera rolled with the victim.
        transform.rotation = Quaternion.LookRotation((CachedLookAt - transform.position).normalized, m_victim.transform.up);
    }
}
