/*
 * On enable, snaps to the world origin, and passes trigger hits from layer-14 objects that carry
 * an Enemy component to the tracker's OnTriggerEnter.
 */
using UnityEngine;

public class FeverAttackCollision : MonoBehaviour {

	public SonicSplineTracker Tracker { private get; set; }

	void OnEnable()
	{
		transform.position = Vector3.zero;
	}

    public void OnTriggerEnter(Collider other)
	{
        // Enemy or Hazard
		if (other.gameObject.layer == 14) {
			Enemy entry = other.gameObject.GetComponent<Enemy>();

			// Enemy.
			if (null != entry) {
                Tracker.OnTriggerEnter(other);
			}
		}
	}
}
