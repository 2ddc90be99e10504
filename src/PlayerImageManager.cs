/*
 * Caches player images downloaded as textures, keyed by URL, so players sharing a URL share one
 * entry and one request. Load registers an entry and asks AssetBundleManager for the texture.
 * Callbacks wait in the entry until a completion handler marks it loaded and runs them, and later
 * callers on a loaded entry are answered at once. Entries are kept in insertion order, and Update
 * evicts the oldest loaded ones once there are more than 30. Awake creates the collections, so it
 * must run before Load.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// DLCで落としたプレイヤーの画像の貯蔵庫
/// </summary>
public class PlayerImageManager : MonoBehaviour
{
	/// <summary>
	/// Cache entry for one URL: the players using it, the callbacks waiting for it, and the texture
	/// once it has loaded.
	/// </summary>
	private class PlayerImageData
	{
		public PlayerImageData()
		{
			IsLoaded       = false;
			PlayerImageUrl = string.Empty;
			PlayerImage    = null;
			PlayerIdList   = new List<string>();
			CallbackList   = new List<Action<string, Texture2D>>();
		}

		/// <summary>
		/// 読み込みが終わったかどうか
		/// </summary>
		public bool IsLoaded
		{
			get; set;
		}

		/// <summary>
		/// プレイヤーの画像のURL
		/// </summary>
		public string PlayerImageUrl
		{
			get; set;
		}

		/// <summary>
		/// プレイヤーの画像のデータ
		/// </summary>
		public Texture2D PlayerImage
		{
			get; set;
		}

		/// <summary>
		/// プレイヤーのIDのリスト
		/// </summary>
		public List<string> PlayerIdList
		{
			get; set;
		}

		public List<Action<string, Texture2D>> CallbackList
		{
			get; set;
		}

		public void Clear()
		{
			IsLoaded = false;
			PlayerImageUrl = string.Empty;
			// Destroys the downloaded texture. Failed entries hold null rather than
			// DefaultTexture, so the shared default is never destroyed here.
			if (null != PlayerImage)	{ GameObject.Destroy(PlayerImage); }
			PlayerImage = null;
			PlayerIdList.Clear();
			CallbackList.Clear();				
		}

	}

	[SerializeField]
	private Texture2D				m_defaultPlayerImage			= null;                 // デフォルトの画像 
	private Dictionary<string, PlayerImageData>	m_playerImageDataDic	= null;
	/// <summary>
	/// Holds the same entries as the dictionary, in insertion order. Index 0 is the oldest entry,
	/// and Remove considers it first.
	/// </summary>
	private List<PlayerImageData>	m_playerImageDataRefList		= null;
	private List<PlayerImageData>	m_removeList					= null;

	private readonly int			m_maxStorageCount				= 30;	

	/// <summary>
	/// インスタンス
	/// </summary>
	private static PlayerImageManager mInstance = null;
	public static PlayerImageManager Instance { get { return mInstance; } }

	public Texture2D DefaultTexture { get { return m_defaultPlayerImage; } }


	/// <summary>
	/// プレイヤーの画像のURLを設定
	/// </summary>
	public void Load(string playerId, string url, Action<string, Texture2D> callback)
	{	
		if( null == url || string.Empty == url || null == playerId || string.Empty == playerId ) {
			return;
		}
		PlayerImageData playerData;
		if( !m_playerImageDataDic.TryGetValue( url, out playerData ) ) {
			playerData                 = new PlayerImageData();
			playerData.PlayerImageUrl  = url;
			playerData.PlayerImage     = null;
			playerData.PlayerIdList.Add( playerId );
			// The first caller's callback is queued even when it is null; the completion handlers
			// skip null entries.
			playerData.CallbackList.Add( callback );
			
			m_playerImageDataDic.Add( url, playerData );
			m_playerImageDataRefList.Add( playerData );
			
			Belletra.AssetBundleManager.Instance.Request( url, string.Empty, 1, Belletra.AssetBundleRequest.Type.TEXTURE, new Belletra.DidDownloadSuccess( DidDownloadSuccess ), new Belletra.DidDownloadFailure( DidDownloadFailure ), false );
		}
		else {
			if( !playerData.PlayerIdList.Contains( playerId ) ) {
				playerData.PlayerIdList.Add( playerId );
			}

			if( null != callback ) {
				// While the download is pending the callback is queued. Once it has finished, the
				// callback runs now, synchronously, with the image, or with the default texture
				// after a failure.
				if( !playerData.IsLoaded ) {
					playerData.CallbackList.Add( callback );
				}
				else {
					if( null != playerData.PlayerImage ) {
						callback( playerData.PlayerImageUrl, playerData.PlayerImage );
					}
					else {
						callback( playerData.PlayerImageUrl, DefaultTexture );
					}
				}
			}
		}
	}
	
	public void Unload()
	{
		// Evicts every loaded entry; entries still downloading stay.
		Remove( m_playerImageDataRefList.Count );
	}

	int MaxCacheCount
	{
		get { return m_maxStorageCount; }
	}

	bool IsExistCacheLimit
	{
		get { return 0 < MaxCacheCount; }
	}
	
	private void Awake()
	{
		mInstance = this;
		
		m_playerImageDataDic     = new Dictionary<string, PlayerImageData>();
		m_playerImageDataRefList = new List<PlayerImageData>();
		m_removeList             = new List<PlayerImageData>();
	}

	private void Update()
	{
		if( IsExistCacheLimit ) {
			// Example: 33 entries gives removeCount 3, so the three oldest entries are considered
			// on each frame until the count is back to 30.
			int removeCount = m_playerImageDataRefList.Count - MaxCacheCount;
			if( 0 < removeCount ) {
				Remove( removeCount );
			}
		}
	}

	void Remove( int count )
	{
		// Only loaded entries among the first count are chosen, so fewer than count may go, and
		// the ones still downloading are tried again on a later frame. They are gathered first
		// because removing from the list while indexing it would shift the indices.
		for( int i = 0; i < count; ++i ) {
			PlayerImageData playerData = m_playerImageDataRefList[ i ];
			if( playerData.IsLoaded ) {
				m_removeList.Add( playerData );
			}
		}
		
		int removeCount = m_removeList.Count;
		if( 0 < removeCount ) {
			for( int i = 0; i < removeCount; ++i ) {
				PlayerImageData playerData = m_removeList[ i ];
				m_playerImageDataDic.Remove( playerData.PlayerImageUrl );
				m_playerImageDataRefList.Remove( playerData );
				
				Belletra.AssetBundleManager.Instance.UnloadWithCancel( playerData.PlayerImageUrl, true );
				playerData.Clear();									
			}			
		}
		
		m_removeList.Clear();
	}

	private void DidDownloadSuccess( Belletra.AssetBundleResult result )
	{
		PlayerImageData playerData = null;
		// The lookup uses result.Path, so a result is used only when its path equals the URL given
		// to Load; an evicted or unknown URL is ignored.
		if( m_playerImageDataDic.TryGetValue( result.Path, out playerData ) ) {
			playerData.IsLoaded = true;
			playerData.PlayerImage = result.Texture;
			
			int callbackCount = playerData.CallbackList.Count;
			for( int i = 0; i < callbackCount; ++i ) {
				Action<string, Texture2D> calback = playerData.CallbackList[ i ];
				if( null != calback ) {
					calback( playerData.PlayerImageUrl, playerData.PlayerImage );
				}
			}
		}
	}
	
	private void DidDownloadFailure( Belletra.AssetBundleResult result )
	{
		PlayerImageData playerData = null;
		if( m_playerImageDataDic.TryGetValue( result.Path, out playerData ) ) {
			playerData.IsLoaded = true;
			playerData.PlayerImage = null;

			int callbackCount = playerData.CallbackList.Count;
			for( int i = 0; i < callbackCount; ++i ) {
				Action<string, Texture2D> calback = playerData.CallbackList[ i ];
				if( null != calback ) {
					calback( playerData.PlayerImageUrl, DefaultTexture );
				}
			}
		}
	}
}
