using UnityEngine;

/// <summary>
/// Stand-in for the runner's spawnable object (the runner is not in this repository): a thing the
/// runner places on a lane of a track piece, at the lane's start, which tells the spawner when it
/// goes.
/// </summary>
public class SpawnableObject : MonoBehaviour
{
	public delegate void OnEvent(SpawnableObject spawnable);

	[SerializeField]
	protected Track m_track;

	[SerializeField]
	protected Spline m_spline;

	private OnEvent m_onDestroy;

	public virtual void Place(OnEvent onDestroy, Track track, Spline spline)
	{
		m_onDestroy = onDestroy;
		m_track = track;
		m_spline = spline;
		LightweightTransform start = spline.GetTransform(0.0f);
		transform.position = start.Location;
		transform.rotation = start.Orientation;
	}

	void OnDestroy()
	{
		if (m_onDestroy != null)
		{
			m_onDestroy(this);
		}
	}
}
