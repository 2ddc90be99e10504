/*
 * Runs the loading screen. StartFlow chooses which hint object is visible. The Load coroutine then
 * refreshes each ReferenceAtlas and, for the chao hint, waits for its downloads before it shows
 * the loading GUI and starts the LoadingScreenFlow. When the flow's transition out ends,
 * OnIdentTransitionOutFinished forwards to the caller's handler, frees the atlas textures, hides
 * the GUI and clears IsBusy. Start must run before StartFlow, because it registers Instance, finds
 * the GUI root and fetches the chao hint script.
 */
using System.Collections;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// タイトルマネージャ.
	/// </summary>
	public class TitleManager : MonoBehaviour
	{
		[SerializeField]
		private LoadingScreenFlow m_screenFlow;
		/// <summary>
		/// Root of the fade screen's GUI, found in Start; Load shows it and the end of the
		/// transition out hides it.
		/// </summary>
		private GameObject m_screenFlowGUI;
		// 待機表示用
		[SerializeField]
		private ReferenceAtlas[] m_refAtlas;
		// Hint
		[SerializeField]
		private GameObject m_hintNormal;
		public enum Hint
		{
			Normal,
			Chao
		}

		[SerializeField]
		private GameObject m_hintChao;

		// シーン遷移前終了処理通知用.
		private LoadingScreenFlow.TransitionEvent m_transitionOutEnd;

		// どのヒント画像を表示するか記憶.
		private Hint m_hintType = Hint.Chao;

		// ロード用.
		private TitleChaoHint m_chaoHintScript;

		/// <summary>
		/// Assigned in Start, so Instance is null until the first Start runs.
		/// </summary>
		private static TitleManager m_instance = null;
		public static TitleManager Instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// 別のコルーチンの実行状態(フラグは遅延クリアされるので少なくとも1f待つ必要がある)
		/// </summary>
		public bool IsBusy
		{
			get;
			private set;
		}

		public LoadingScreenFlow.TransitionEvent TransitionInStart
		{
			set
			{
				m_screenFlow.TransitionInStart = value;
			}
		}

		public LoadingScreenFlow.TransitionEvent TransitionInEnd
		{
			set
			{
				m_screenFlow.TransitionInEnd = value;
			}
		}

		public LoadingScreenFlow.TransitionEvent TransitionOutStart
		{
			set
			{
				m_screenFlow.TransitionOutStart = value;
			}
		}

		/// <summary>
		/// Kept here rather than on m_screenFlow, whose TransitionOutEnd Start binds to
		/// OnIdentTransitionOutFinished; that handler calls this one first and then cleans up.
		/// </summary>
		public LoadingScreenFlow.TransitionEvent TransitionOutEnd
		{
			set
			{
				m_transitionOutEnd = value;
			}
		}

		/// <summary>
		/// False while Load runs; set true just before the flow starts.
		/// </summary>
		public bool IsReady
		{
			get;
			private set;
		}

		public void StartFlow(Hint hint, bool isDelay)
		{
			// Stays true until OnIdentTransitionOutFinished clears it.
			IsBusy = true;

			// 表示するヒントを決めておく.
			if (hint == Hint.Normal)
			{
				m_hintNormal.SetActive(true);
				m_hintChao.SetActive(false);
			}
			else
			{
				m_hintNormal.SetActive(false);
				m_hintChao.SetActive(true);
			}

			StartCoroutine(Load(hint, isDelay));
		}

		public void StartFlow(Hint hint)
		{
			StartFlow(hint, false);
		}

		public void EndFlow()
		{
			m_screenFlow.AssetsLoaded = true;
		}

		private void Start()
		{
			m_instance = this;

			LoadingScreenTypeFade screen = Utils.GetComponentInChildren<LoadingScreenTypeFade>(m_screenFlow.gameObject);
			m_screenFlowGUI = screen.RootObject.gameObject;

			// Replaces any handler already on the flow, so callers must set TransitionOutEnd on
			// this class instead.
			m_screenFlow.TransitionOutEnd = OnIdentTransitionOutFinished;

			m_chaoHintScript = m_hintChao.GetComponent<TitleChaoHint>();
		}

		private void OnIdentTransitionOutFinished(int identIndex, int indexCount)
		{
			if (m_transitionOutEnd != null)
			{
				m_transitionOutEnd(identIndex, indexCount);
			}

			// ローディング終了時(フレーム遅延で破棄)
			for(int i=0; i<m_refAtlas.Length; ++i)
			{
				ReferenceAtlas ra = m_refAtlas[i];
				ra.DestroyTexture(true);
			}

			// GUIを非表示.
			m_screenFlowGUI.SetActive(false);

			// 処理完了
			IsBusy = false;
		}

		private IEnumerator Load(Hint hint, bool isDelay)
		{
			IsReady = false;

			// True only for the chao hint; passed to every atlas update.
			bool isOnlyResources = (hint == Hint.Chao) ? true : false;

			for (int i = 0; i < m_refAtlas.Length; ++i)
			{
				ReferenceAtlas ra = m_refAtlas[i];
				// Each atlas update completes before the next one starts.
				yield return StartCoroutine(ra.UpdateAtlas(isOnlyResources)); //先に遅延させる
			}

			// 全て終了後、開始.
			if (hint == Hint.Chao)
			{
				m_chaoHintScript.RequestLoad();

				// Polls once per frame until all three chao downloads have ended, successful or
				// failed.
				while (m_chaoHintScript.IsLoading)
				{
					yield return null;
				}
			}

			IsReady = true;
			m_screenFlowGUI.SetActive(true);
			// Reset to false at the start of each flow; EndFlow sets it back to true.
			m_screenFlow.AssetsLoaded = false;
			m_screenFlow.StartFlow(isDelay);
		}
	}
}
