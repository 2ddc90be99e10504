using UnityEngine;

/// Sound effecs specific to the spikes.
[AddComponentMenu("Dash/Enemies/Spikes SFX Controller")]
class SpikesSFXController : EnemySFXController
{
	// Serialized data
	[SerializeField] private AudioClip m_chunkBounceSFXClip = null;

	/// Called when the spikes bounce.
	/// @param bouncePos Position of the spike bounce.
	public void OnChunkBounce( Vector3 bouncePos )
	{
		if ( m_chunkBounceSFXClip != null )
		{
		}
	}
}
