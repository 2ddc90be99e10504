/*
 * Picks three chao hints at random, downloads an image for each and shows them in turn on a label
 * and texture, switching every five seconds. RequestLoad collects the ids that have a hint string,
 * starts one download per chosen id and hides the image. The download callbacks put each texture
 * in the slot whose id appears in the asset path and count down m_loadCount, which IsLoading
 * reports. Update steps the shown slot, and OnDisable destroys the loaded textures and releases
 * their downloads by key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belletra
{
	public class TitleChaoHint : MonoBehaviour
	{
		/// <summary>
		/// Number of hints picked, downloaded and rotated; sizes the three parallel arrays below.
		/// </summary>
		private const int CHAO_LOAD_MAX = 3;
		/// <summary>
		/// Seconds each hint stays on screen before Update moves to the next.
		/// </summary>
		private const float CHAO_DRAW_SECOND = 5.0f;

		// メンバ変数.


		// 設定
		[SerializeField]
		private UILabel m_hintLabel;
		[SerializeField]
		private UITexture m_hintImage;

		/// <summary>
		/// Counts outstanding downloads; it is set to CHAO_LOAD_MAX on request and lowered once per
		/// finished download.
		/// </summary>
		private int m_loadCount;
		/// <summary>
		/// Seconds since the current hint was drawn; Update resets it once it passes
		/// CHAO_DRAW_SECOND.
		/// </summary>
		private float m_drawTime;
		/// <summary>
		/// Slot of the hint on screen, kept in 0..CHAO_LOAD_MAX-1.
		/// </summary>
		private int m_drawCount;

		/// <summary>
		/// Parallel arrays indexed by slot: chosen id, the key DLCManager.Load returned, and the
		/// downloaded texture (null until a success arrives).
		/// </summary>
		private int[] m_chaoList = new int[CHAO_LOAD_MAX];
		private string[] m_key = new string[CHAO_LOAD_MAX];
		private Texture[] m_texture = new Texture[CHAO_LOAD_MAX];

		/// <summary>
		/// ロードリクエスト.
		/// </summary>
		public void RequestLoad()
		{
			// Chaoのヒントでランダム選出.
			List<int> hintList = new List<int>(64);
			// Checks 64 consecutive ids from ChaoIDStart; only ids that have a HINT_ string become
			// candidates.
			for (int i = 0; i < 64; i++)
			{
				int chaoId = Constants.MakeId(Constants.Type.ChaoIDStart, i);
				// D2 pads to at least two digits, so id 5 gives "HINT_05"; DrawSetting builds the
				// same key.
				string key = string.Format("HINT_{0:D2}", chaoId);
				
				// かぶってても無視
				if (LanguageStrings.First.IsExistString(key))
				{
					hintList.Add(chaoId);
				}
			}

			// 選別
			for (int i = 0; i < hintList.Count - 1; i++)
			{
				// Each pass swaps a randomly chosen element with element 0.
				int r = UnityEngine.Random.Range(0, hintList.Count);
				int tmp = hintList[r];
				hintList[r] = hintList[0];
				hintList[0] = tmp;
			}

			// Reads the first CHAO_LOAD_MAX candidates, so hintList needs at least that many
			// entries.
			for (int i = 0; i < m_chaoList.Length; ++i)
			{
				m_chaoList[i] = hintList[i];
				// The returned key is kept so OnDisable can pass it to UnloadWithCancel.
				m_key[i] = DLCManager.Instance.Load(m_chaoList[i], DidDownloadSuccess,
					DidDownloadFailure);
			}
			// This is set after all three loads are issued. IsLoading stays true until three
			// downloads have ended.
			m_loadCount = CHAO_LOAD_MAX;

			// 透明化.
			Color color = m_hintImage.color;
			color.a = 0;
			m_hintImage.color = color;
		}

		/// <summary>
		/// リクエスト成功時のコールバック.
		/// </summary>
		private void DidDownloadSuccess(AssetBundleResult result)
		{
			for (int i = 0; i < m_chaoList.Length; ++i)
			{
				// Matches by the id's decimal text appearing in the asset path; the first matching
				// slot takes the texture.
				if (result.Path.Contains(m_chaoList[i].ToString()))
				{
					m_texture[i] = result.Texture;
					break;
				}
			}

			// Decremented whether or not a slot matched, so every finished download counts.
			--m_loadCount;
		}

		/// <summary>
		/// リクエスト失敗時のコールバック.
		/// </summary>
		private void DidDownloadFailure(AssetBundleResult result)
		{
			// The slot's texture stays null, and DrawSetting assigns that null to the image.
			--m_loadCount;
		}

		/// <summary>
		/// ロード中?.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				// Before any RequestLoad the count is 0, so this is false.
				return m_loadCount > 0;
			}
		}

		/// <summary>
		/// 描画.
		/// </summary>
		private void DrawSetting(int count)
		{
			// count must be a valid slot, 0..CHAO_LOAD_MAX-1.
			m_hintImage.mainTexture = m_texture[count];
			string key = string.Format("HINT_{0:D2}", m_chaoList[count]);
			m_hintLabel.text = LanguageStrings.First.GetString(key);
		}

		/// <summary>
		/// Redraws the current slot so a re-enabled object shows its hint at once.
		/// </summary>
		private void OnEnable()
		{
			// Gui側復活のため,
			DrawSetting(m_drawCount);
		}

		private void Update()
		{
			m_drawTime += Time.deltaTime;
			if (m_drawTime > CHAO_DRAW_SECOND)
			{
				m_drawTime = 0;
				// Wraps 0, 1, 2, 0, giving each hint about five seconds in turn.
				++m_drawCount;
				if (m_drawCount >= CHAO_LOAD_MAX)
				{
					m_drawCount = 0;
				}
				DrawSetting(m_drawCount);
			}
		}

		private void OnDisable()
		{
			// 終了時に一旦破棄.
			for(int i = 0; i < CHAO_LOAD_MAX; i++)
			{
				// Only slots that hold a texture are released; a slot whose download failed keeps
				// its key.
				if (m_texture[i] != null)
				{
					Destroy(m_texture[i]);
					m_texture[i] = null;
					DLCManager.Instance.UnloadWithCancel(m_key[i]);
					m_key[i] = null;
				}
			}
		}
	}
}
