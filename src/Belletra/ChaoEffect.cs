using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// The busy effect of a chao in a run: a copy of the manager's busy effect under the chao's slot,
	/// playing while a power-up that this chao gives is active.
	/// </summary>
	public class ChaoEffect : MonoBehaviour
	{
		private static readonly PowerUps.Type[] s_types = (PowerUps.Type[])System.Enum.GetValues(typeof(PowerUps.Type));

		private PowerUps.Source m_source = PowerUps.Source.None;
		private ParticleSystem m_effect = null;

		public void Initialize(PowerUps.Source source)
		{
			m_source = source;

			ParticleSystem effectBase = ChaoManager.Instance != null ? ChaoManager.Instance.BusyEffectBase : null;
			if (effectBase != null && m_effect == null)
			{
				GameObject copy = (GameObject)Instantiate(effectBase.gameObject);
				copy.transform.parent = transform;
				copy.transform.localPosition = Vector3.zero;
				m_effect = copy.GetComponent<ParticleSystem>();
			}
		}

		void Update()
		{
			if (m_effect == null)
			{
				return;
			}

			bool busy = IsBusy();
			if (busy && !m_effect.isPlaying)
			{
				m_effect.Play();
			}
			else if (!busy && m_effect.isPlaying)
			{
				m_effect.Stop();
			}
		}

		/// <summary>
		/// Whether one of the run's active power-ups comes from this chao.
		/// </summary>
		public bool IsBusy()
		{
			foreach (PowerUps.Type type in s_types)
			{
				if (PowerUps.IsActive(type) && PowerUps.IsSource(type, m_source))
				{
					return true;
				}
			}
			return false;
		}

#pragma warning disable 0465
		/// <summary>
		/// Ends the effect when the run's chao are released.
		/// </summary>
		public void Finalize()
		{
			if (m_effect != null)
			{
				m_effect.Stop();
				Destroy(m_effect.gameObject);
				m_effect = null;
			}
			Destroy(this);
		}
#pragma warning restore 0465
	}
}
