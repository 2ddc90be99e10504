/*
 * Moves the chosen object under this one at start, remembering its previous parent, and places it
 * at this object's local origin.
 */
using UnityEngine;

public class ObjectAnchor : MonoBehaviour {
		
	[SerializeField] private GameObject m_objectToAnchor;
	private Transform m_originalParent;

	void Start () {
		m_originalParent = m_objectToAnchor.transform.parent;
		m_objectToAnchor.transform.parent = this.transform;
		m_objectToAnchor.transform.localPosition = Vector2.zero;
	}
}
