/*
 * Polls the server's update list version every frame while watching and raises a
 * "LoadRequiredData" event for all targets whenever that version rises. BeginWatch records the
 * current version, so only later increases fire, and the most recently awakened instance is
 * exposed statically.
 */
using UnityEngine;

public class ClientDataVersionWatcher : MonoBehaviour
{
	private bool m_watching = false;

	private static ClientDataVersionWatcher s_instance = null;
	public static ClientDataVersionWatcher Instance { get { return s_instance; } }

	private int m_version;

	public void BeginWatch() {
		m_watching = true;
		m_version = Belletra.ServerParam.updateListVersion;
	}

	public void EndWatch() {
		m_watching = false;
	}

	void Awake() {
		s_instance = this;
		m_watching = false;
	}

	void Update() {
		if(m_watching == true) {
			// Only a strictly higher version fires: if the recorded version is 3 and the server
			// reports 4, the event is raised once and 4 is recorded.
			if(m_version < Belletra.ServerParam.updateListVersion) {
				m_version = Belletra.ServerParam.updateListVersion;
				EventDispatch.GenerateEvent("LoadRequiredData", MenuLoadRequiredData.emTarget.All, false, false);
			}
		}
	}
}
