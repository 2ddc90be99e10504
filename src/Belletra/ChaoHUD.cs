/*
 * Loads the textures for up to three chao slots (leader, sub, rental) through DLCManager and hands
 * them out by slot index. LoadTexture cancels any earlier requests, then starts one request for
 * each slot with a nonzero chao id and counts the requests. The success and failure callbacks
 * lower that count, so callers poll IsLoading until it is false before reading textures with
 * GetTexture. The game finished and suspended events release everything through UnloadTexture.
 */
using UnityEngine;

namespace Belletra
{
	public class ChaoHUD : MonoBehaviour
	{
		[SerializeField]
		private Texture[]		m_texture = new Texture[3];

		private int				m_loadCount;
		/// <summary>
		/// Per-slot handle returned by DLCManager.Load; null means UnloadTexture has nothing to
		/// cancel for that slot.
		/// </summary>
		private string[]		m_key = new string[3];
		/// <summary>
		/// Per-slot asset id used to match download results to slots; -1 marks a slot with no
		/// request.
		/// </summary>
		private int[]			m_id = new int[3];
		private UITexture[]		m_uiTexture;
		
		private static ChaoHUD s_instance = null;
		public static ChaoHUD Instance
		{
			get { return s_instance; }
		}
		void Awake ()
		{
			s_instance = this;

			EventDispatch.RegisterInterest("OnGameFinished", this, EventDispatch.Priority.Lowest);
			EventDispatch.RegisterInterest("OnGameSuspended", this);
		}

		/// <summary>
		/// テクスチャをロード
		/// </summary>
		/// <returns>ロード中か？trueの場合はロード中</returns>
		public bool LoadTexture()
		{
			// Cancels requests still pending from an earlier call and clears their keys, so slots
			// left empty this time carry no stale key.
			UnloadTexture();

			m_loadCount = 0;

			for(int i = 0 ; i < 3 ; ++i)
			{
				m_id[i] = -1;

				int id = 0;
				switch((Constants.ChaoOrder)i)
				{
				case Constants.ChaoOrder.Leader:
					id = DataMediator.GetOwnChaoLeaderId();
					break;
				case Constants.ChaoOrder.Sub:
					id = DataMediator.GetOwnChaoSubId();
					break;
				case Constants.ChaoOrder.Rental:
					id = DataMediator.GetOwnChaoRentalId();
					break;
				}

				// Zero means the slot holds no chao, so it keeps id -1 and a null texture.
				if(id != 0)
				{
					id = Constants.GetIdIndex(id);
					id = Constants.MakeId( 41, id);
					m_id[i] = id;
					m_key[i] = DLCManager.Instance.Load(id, DidDownloadSuccess, DidDownloadFailure);
					// Counts requests only; IsLoading stays true until every one has called back
					// through the success or failure callback.
					m_loadCount++;
				}
			}

			return IsLoading();
		}

		/// <summary>
		/// テクスチャをアンロード
		/// </summary>
		public void UnloadTexture()
		{
			for(int i = 0 ; i < 3 ; ++i)
			{
				if(m_key[i] != null)
				{					
					m_texture[i] = null;
					
					DLCManager.Instance.UnloadWithCancel(m_key[i]);
					m_key[i] = null;
				}

				m_id[i] = -1;
			}
		}
		
		/// <summary>
		/// ロード中か？
		/// </summary>
		public bool IsLoading()
		{
			return m_loadCount > 0;
		}
		
		/// <summary>
		/// テクスチャを取得
		/// </summary>
		public Texture GetTexture(int no)
		{
			// no is a slot index from 0 to 2 in ChaoOrder order; the result is null for an empty
			// slot, or for one whose load failed or has not finished.
			return m_texture[no];
		}

		/// <summary>
		/// テクスチャのロード完了時のコールバック
		/// </summary>
		private void DidDownloadSuccess(AssetBundleResult result)
		{
			for(int i = 0 ; i < 3 ; ++i)
			{
				// A slot takes the texture only while it is still empty and the result path
				// contains its id as decimal text. If the leader and rental slots share id 1234,
				// the first success fills both and the second finds both already filled.
				if((m_texture[i] == null) && (result.Path.Contains(m_id[i].ToString())))
				{
					m_texture[i] = result.Texture;
				}
			}
						
			// Lowered once per successful callback, and once per failure.
			m_loadCount--;
		}

		/// <summary>
		/// テクスチャのロード失敗時のコールバック
		/// </summary>
		private void DidDownloadFailure(AssetBundleResult result)
		{
			m_loadCount--;
		}


		private void Event_OnGameFinished()
		{
			UnloadTexture();
		}

		private void Event_OnGameSuspended()
		{
			UnloadTexture();
		}
	}
}
