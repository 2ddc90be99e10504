/*
 * At Start, measures the half-extent of this camera's UIViewport, extended vertically by m_offsetY
 * at each edge. IsHitY then tests whether a world Y lies within that band around the camera's
 * current position.
 */
using UnityEngine;

namespace Belletra
{
	public class UIDraggableCameraHit : MonoBehaviour
	{
		[SerializeField] private float m_offsetY = 0.0f;
		
		Transform m_cameraTrans	= null;
		Vector3 m_range			= new Vector3();

		private void Start ()
		{
			m_cameraTrans = base.transform;
			
			UIViewport viewport = base.GetComponent<UIViewport>();

			// The corners move only for this measurement; the lines below undo the shift.
			viewport.topLeft.localPosition += Vector3.up * m_offsetY;
			viewport.bottomRight.localPosition -= Vector3.up * m_offsetY;
			
			m_range = (viewport.topLeft.position - viewport.bottomRight.position) * 0.5f;
			// UIはZ軸が逆なので、X軸座標も逆になる。
			m_range.x *= -1.0f;
			
			viewport.topLeft.localPosition -= Vector3.up * m_offsetY;
			viewport.bottomRight.localPosition += Vector3.up * m_offsetY;
		}
		
		public bool IsHitY ( float posY )
		{
			float top		= m_cameraTrans.position.y + m_range.y;
			float bottom	= m_cameraTrans.position.y - m_range.y;
			
			return (bottom <= posY && posY <= top);
		}
	}
}
