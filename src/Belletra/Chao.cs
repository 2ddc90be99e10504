using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// One chao flying with the runner: the copy of its model, made under the slot's object.
	/// </summary>
	public class Chao
	{
		private GameObject m_model = null;

		public GameObject Model { get { return m_model; } }

		/// <summary>
		/// Copies the model loaded from the chao's bundle under the slot; nothing is made when the
		/// bundle held no model.
		/// </summary>
		public void Create(GameObject model, Transform parent)
		{
			if (model == null)
			{
				return;
			}

			m_model = (GameObject)Object.Instantiate(model);
			m_model.transform.parent = parent;
			m_model.transform.localPosition = Vector3.zero;
			m_model.transform.localRotation = Quaternion.identity;
		}

		public void Destroy()
		{
			if (m_model != null)
			{
				Object.Destroy(m_model);
				m_model = null;
			}
		}
	}
}
