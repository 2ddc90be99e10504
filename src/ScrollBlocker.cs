/*
 * Only stores a camera reference set in the inspector; it defines no methods.
 */
using UnityEngine;

/// <summary>
/// スクロールビュー用のブロッカー
/// </summary>
public class ScrollBlocker : MonoBehaviour
{
	[SerializeField]
	private Camera m_camera = null;
}
