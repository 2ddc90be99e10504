/*
 * Shows a sequence of localized loading messages in a label through one static instance that Start
 * registers. NextText advances through the keys and returns false once the keys run out or no
 * instance exists. Finish destroys the object and clears the instance.
 */
using UnityEngine;

public class MenuBootLoadText : MonoBehaviour {

	private const string TEXT_LABEL = "LOADING_";
	private const int TEXT_NO_START = 1;
	private const int TEXT_NO_END = 4;
	[SerializeField]
	private UILabel m_label = null;			//!< 表示ラベル

	private int m_count = TEXT_NO_START;					//!< ロードテキストを表示した回数

	private static MenuBootLoadText s_inst = null;

	void Start()
	{
		s_inst = this;
	}
	public static bool NextText() {
		if(s_inst == null) {
			return false;
		}

		return s_inst.NextTextInner();
	}
	public static void Finish() {
		if(s_inst == null) {
			return;
		}

		s_inst.FinishInner();
		s_inst = null;
	}

	bool NextTextInner() {
		m_label.gameObject.SetActive(true);
		// With a start of 1 and an end of 4, the first four calls show LOADING_1 to LOADING_4, and
		// the fifth returns false.
		if(m_count <= TEXT_NO_END) {
			// ラベルを更新
			string label = TEXT_LABEL + m_count.ToString();
			string str = LanguageStrings.First.GetString(label);
			m_label.text = str;

			++m_count;
			return true;
		}

		return false;
	}

	void FinishInner() {
		Destroy(gameObject);
	}
}
