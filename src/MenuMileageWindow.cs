/*
 * Runs the mileage map screen. On enable it waits a frame, resets the camera and navigation
 * buttons, then either sends a mileage data request through EventDispatch or reuses the cached
 * ServerInterface.MileageState. Success builds one MapInfo per server map, then starts
 * SetupMapData for the stored page. SetupMapData lays out the map, the player's run segment and
 * friend markers. Each frame Update refreshes the incentive text, total distance and bonus, then
 * advances the map and player. Camera scroll events and the goal event move between pages, and
 * OnDisable clears all loaded data and re-arms the request.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuMileageWindow : MonoBehaviour
{
	private const int Width  = 3;
	private const int Height = 3;
	[SerializeField] private GuiTrigger			m_guiTrigger;			//	GuiTrigger
	[SerializeField] private UILabel			m_guideText;			//	案内文
	[SerializeField] private UILabel			m_nameText;				//	マップ名
	[SerializeField] private UITexture			m_incentiveImage;		//	インセンティブイメージ

	[SerializeField] private NumImage[]			m_mapNum;				//	マップ番号
	[SerializeField] private NumImage			m_totalDistance;		//	走行距離

	[SerializeField] private MenuMileageMapBonusInfo	m_bonusObject;		//	ボーナスオブジェクト

	[SerializeField] private GameObject			m_nextButton;			//	NEXTボタン
	[SerializeField] private GameObject			m_prevButton;			//	BACKボタン
	[SerializeField] private MenuMileageMapCamera m_camera;				//	カメラ
	[SerializeField] private MenuMileageMapObject m_player;				//	プレイヤーオブジェクト
	[SerializeField] private GameObject[]		m_buttonObject;			//	次の開始ボタン(OKボタン)

	private MenuMileageMapObject m_incentiveObject;						//	アイコンオブジェクト

	/// <summary>
	/// Page that SetupMapData opens after data arrives; starts at the server's previous map index
	/// and is advanced by Event_GoalEvent.
	/// </summary>
	private int m_currentIndex;											//	現在のマップ数(0に最初のマップ)
	private bool m_succeededGetMileageData;								//	走行距離情報を取得できたフラグ

	private static MenuMileageWindow s_instance = null;					//	インスタンス
	
	private List<ServerMileageFriendEntry> m_friendList = new List<ServerMileageFriendEntry>();

	private List<MapInfo> m_mapList = new List<MapInfo>();

	/// <summary>
	/// Static, so it outlives this instance; when false, the next enable uses the cached state
	/// without a server round trip, and OnDisable sets it back to true.
	/// </summary>
	private static bool m_requestGetMileageData = true;					//	走行距離取得のリクエストを送信するかどうか
	
	public static MenuMileageWindow Instance
	{
		get { return s_instance; }
	}
	public static bool RequestGetMileageData
	{
		set { m_requestGetMileageData = value; }
		get { return m_requestGetMileageData; }
	}

	/// <summary>
	/// Maps an id to a DLC key; ClearTextureKey unloads every stored key through DLCManager and
	/// empties the table, and AddTextureKey keeps the first key given for an id.
	/// </summary>
	public static Dictionary<int, string> s_textureKey = new Dictionary<int, string>();

	public static void AddTextureKey( int id, string key )
	{
		if ( !s_textureKey.ContainsKey( id ) )
		{
			s_textureKey.Add( id, key );
		}
	}

	public static void ClearTextureKey()
	{
		foreach ( int id in s_textureKey.Keys )
		{
			Belletra.DLCManager.Instance.Unload( s_textureKey[ id ] );
		}
		s_textureKey.Clear();
	}

	/// <summary>
	/// Builds m_mapList from the server maps. total is the sum of the goal distances of all earlier
	/// maps, for example goal distances 1000 and 1500 give totals 0 and 1000. Maps from
	/// prevMapIndex to currentMapIndex get a run segment: the first starts at prevDistance, the
	/// last ends at currentDistance, and those between span start to goal. All other maps get -1
	/// and -1. If any segment has real movement, the OK buttons are hidden until
	/// Event_PlayerMoveEndEvent shows them again.
	/// </summary>
	public void InitMileageData()
	{
		List<ServerMileageMap> serverMapList = ServerInterface.MileageState.mapList;
		if ( serverMapList != null )
		{
			int prevMapIndex = ServerInterface.MileageState.prevMapIndex;		//	前回の走行してた位置
			int currentMapIndex = ServerInterface.MileageState.currentMapIndex;	//	現在までの走行してる位置
			m_currentIndex = prevMapIndex;

			MenuMileageWindow.MapInfo map;
			int accumulateDistance = 0;
			for ( int idx = 0; idx < serverMapList.Count; idx++ )
			{
				map = new MapInfo();

				ServerMileageMap serverMap = serverMapList[ idx ];
				map.total = accumulateDistance;
				map.info = serverMap;
				accumulateDistance += serverMap.GetGoalDistance();

				if ( prevMapIndex <= idx && idx <= currentMapIndex )
				{	//	前回走行してたマップの位置〜現在の走行位置の間
					if ( idx == prevMapIndex )
					{
						map.start = ServerInterface.MileageState.prevDistance;
					}
					else
					{
						map.start = serverMap.GetStartDistance();
					}

					if ( idx == currentMapIndex )
					{
						map.end = ServerInterface.MileageState.currentDistance;
					}
					else
					{
						map.end = serverMap.GetGoalDistance();
					}

					if ( map.start != map.end )
					{	//	走行位置が擦れていたら
						SetVisibleOkButton( false );	//	OKボタンの描画を無効
					}
				}
				else
				{
					map.start = -1;
					map.end = -1;
				}

				m_mapList.Add( map );
			}

			// Last valid page index, so the camera cannot scroll past the final map.
			m_camera.ScrollPageMax = m_mapList.Count - 1;
		}

		List<ServerMileageFriendEntry> friendEntryList = ServerInterface.MileageState.friendList;
		if ( friendEntryList != null )
		{
			for ( int idx = 0; idx < friendEntryList.Count; idx++ )
			{
				m_friendList.Add( friendEntryList[ idx ] );
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		s_instance = this;
	}

	void OnEnable()
	{
		StartCoroutine( CoroutineEnable() );
	}

	private System.Collections.IEnumerator CoroutineEnable()
	{
		// Everything below runs one frame after OnEnable.
		yield return null;

		if ( m_camera != null )
		{
			// -1 never equals a clamped index, so the first SetupMapData call always rebuilds the
			// page, even for page 0.
			m_camera.ScrollPageNum = -1;
			m_camera.ScrollNextEvent = Trigger_NextButton;
			m_camera.ScrollPrevEvent = Trigger_PrevButton;
			m_camera.CurrentMap.DoEnable();
		}

		if ( m_nextButton != null )
		{
			m_nextButton.SetActive( false );
		}
		if ( m_prevButton != null )
		{
			m_prevButton.SetActive( false );
		}

		SetTotalDistance( 0, false );

		if ( m_requestGetMileageData )
		{	//	走行距離取得のリクエストを送信
			EventDispatch.RegisterInterest( "ServerGetMileageData_Succeeded", this );
			EventDispatch.RegisterInterest( "ServerGetMileageData_Failed", this );
			EventDispatch.GenerateEvent( "ServerGetMileageData" );
			// Update does nothing until the success handler sets this flag.
			m_succeededGetMileageData = false;
		}
		else
		{
			// Cached path: the last fetched state is fed straight into the success handler.
			Event_ServerGetMileageData_Succeeded( ServerInterface.MileageState );
		}
	}

	void OnDisable()
	{
		m_camera.CurrentMap.DoDisable();

		// Uses the same condition as the registration in CoroutineEnable.
		if ( m_requestGetMileageData )
		{
			EventDispatch.UnregisterInterest( "ServerGetMileageData_Succeeded", this );
			EventDispatch.UnregisterInterest( "ServerGetMileageData_Failed", this );
		}

		ClearMileageData();
		m_player.Clear();
		// Makes the next enable fetch fresh data.
		m_requestGetMileageData = true;
	}

	// Update is called once per frame
	void Update()
	{
		MenuMileageMap currentMap = m_camera.CurrentMap;
		if ( currentMap == null )			return;	//	カメラからマップが取得できない場合はスキップ
		if ( m_succeededGetMileageData == false )	return;	//	走行距離を取得できていない場合はリターン
		if ( currentMap.IsEnablePopup() )	return;

		if ( m_player != null )
		{
			MenuMileageMapObject incentive = currentMap.GetNextIncentive();
			SetIncentiveInfo( incentive );

			int distance = (int)ServerInterface.MileageState.totalDistance;
			SetTotalDistance( distance, true );

			MenuMileageMap.BonusInfo bonus = null;
			List<MenuMileageMap.BonusInfo> bonusList = currentMap.bonusList;
			// Ranges include both ends, and the loop does not break, so when bonus ranges overlap,
			// the last matching one in the list is shown.
			for ( int i = 0; i < bonusList.Count; ++i )
			{
				if ( bonusList[ i ].start <= m_player.distance &&
					 bonusList[ i ].end >= m_player.distance )
				{
					bonus = bonusList[ i ];
				}
			}

			if ( bonus != null )
			{
				SetBonusInfo( bonus.type, bonus.coef );
			}
			else
			{
				// A null type clears the bonus display.
				SetBonusInfo( null, 0.0f );
			}
		}

		// Order each frame: map pre-update, then the player, then the map update; nothing moves
		// while the map is inactive.
		if ( currentMap.isActive )
		{
			currentMap.PreUpdate();
			m_player.DoUpdate();

			currentMap.DoUpdate();
		}
	}

	//	アイコンオブジェクトとプレイヤーオブジェクトから
	//	アイコンの情報とプレイヤーから次のアイコンの距離を計算して描画する
	public void SetIncentiveInfo( MenuMileageMapObject incentive )
	{
		string text = string.Empty;

		if ( incentive != null )
		{
			if ( m_incentiveObject != incentive )
			{	//	アイコンが変わったらテクスチャを変更する
				Texture texture = incentive.iconTexture;
				SetIncentiveImage( texture );

				// The icon may still be loading: it is set again on the next update until it has come.
				m_incentiveObject = ( texture != null ) ? incentive : null;
			}

			if ( m_player != null )
			{
				// Truncated to an int; an incentive at 1200 with the player at 950.5 shows 249
				// left.
				int distanceLeft = (int)(incentive.distance - m_player.distance);

				text = LanguageStrings.First.GetString("MILEAGE_MAP_LEFT");
				text = string.Format( text, distanceLeft );
			}
		}
		else
		{
			SetIncentiveImage( null );
			text = string.Empty;
		}

		if ( m_guideText != null )
		{
			// During the ring-bonus campaign the server notice message replaces the guide text,
			// even when there is no incentive.
			bool isRingBonusCampaign = ServerInterface.CampaignState.InSession( Belletra.Constants.Campaign.emType.MileagePassingRingBonus );
			if ( isRingBonusCampaign )
			{
				text = ServerInterface.NoticeMessage.GetMessage( ServerNoticeMessage.MILEAGE_GUID_MESSAGE_ID );
			}
			m_guideText.text = text;
		}
	}

	private void SetIncentiveImage( Texture tex )
	{
		if ( m_incentiveImage != null )
		{
			if ( tex != null )
			{
				m_incentiveImage.mainTexture = tex;
				m_incentiveImage.enabled = true;
			}
			else
			{	//	テクスチャが割り当てられていない場合には描画しない
				m_incentiveImage.enabled = false;
			}
		}
	}

	/// <summary>
	/// Waits for every popup on the current map to close, then clamps the index into the list. With
	/// 3 maps, 5 becomes 2 and -1 becomes 0; with an empty list it ends up at 0, and the Count
	/// check below skips the build.
	/// </summary>
	private System.Collections.IEnumerator SetupMapData( int index )
	{
		MenuMileageMap currentMap = m_camera.CurrentMap;
		while ( currentMap.IsEnablePopup() )
		{//	ポップアップが全て終了するまで待機する
			yield return null;
		}


		if ( index >= m_mapList.Count - 1 )
		{
			index = m_mapList.Count - 1;
		}
		if ( index < 0 )
		{
			index = 0;
		}

		// If the page is already shown, only the navigation buttons are refreshed.
		if ( m_camera.ScrollPageNum != index )
		{
			m_camera.ScrollPageNum = index;

			if ( m_mapList.Count > 0 )
			{
				currentMap.Clear();

				SetMapNum( index + 1 );

				MapInfo map = m_mapList[ index ];
				currentMap.Init( m_guiTrigger, map.info,
								 ServerInterface.MileageState.incentiveList,
								 ServerInterface.MileageState.gameBonus );

				currentMap.startEvent = Event_StartEvent;
				currentMap.goalEvent = Event_GoalEvent;

				if ( m_player != null )
				{
					bool visible = false;
					// The player is shown only on maps that still have a run segment (start and
					// end not -1).
					if ( map.start >= 0 && map.end >= 0 )
					{
						m_player.Init( currentMap, map.start, map.end, m_player );
						m_player.SetPlayerEvent();

						visible = true;
					}
					m_player.gameObject.SetActive( visible );
					currentMap.SetupMapObject( m_player );
				}


				// Places each friend whose absolute distance lies strictly inside this map,
				// converted to map-local distance; with total 1000 and goal 1500, a friend at 1800
				// is placed at 800.
				int friendCount = 0;
				while ( friendCount < m_friendList.Count )
				{
					float start = (float)map.total;
					float goal = start + (float)map.info.GetGoalDistance();
					float distance = m_friendList[ friendCount ].m_distance;
					if ( start < distance && distance < goal )
					{
						currentMap.SetFriendObject( m_friendList[ friendCount ], distance - start );
					}
					friendCount++;
				}
			}
		}

		UpdateButton( index );
	}

	/// <summary>
	/// The next button is hidden on the last page and the prev button on the first.
	/// </summary>
	private void UpdateButton( int index )
	{
		if ( m_nextButton != null )
		{
			if ( index >= (m_mapList.Count - 1) )
			{
				m_nextButton.SetActive( false );
			}
			else
			{
				m_nextButton.SetActive( true );
			}
		}

		if ( m_prevButton != null )
		{
			if ( index <= 0 )
			{
				m_prevButton.SetActive( false );
			}
			else
			{
				m_prevButton.SetActive( true );
			}
		}
	}

	private void SetVisibleOkButton( bool visible )
	{
		if ( m_buttonObject != null )
		{
			for ( int i= 0 ; i< m_buttonObject.Length; i++ )
			{
				GameObject button = m_buttonObject[ i ];
				if ( button != null )
				{
					button.SetActive( visible );
				}
			}
		}
	}

	private void SetTotalDistance( int distance, bool visible )
	{
		if ( m_totalDistance != null )
		{
			m_totalDistance.Num = distance;
			m_totalDistance.enabled = visible;
		}
	}

	private void SetBonusInfo( ServerMileageBonus.emBonusType? type, float coef )
	{
		if ( m_bonusObject != null )
		{
			m_bonusObject.SetInfo( type, coef );
		}
	}

	/// <summary>
	/// Counts decimal digits by repeated division, so 12 gives 2; 0 gives 0, which enables no
	/// image.
	/// </summary>
	private void SetMapNum( int num )
	{
		int digit = 0;
		int tmp = num;
		while ( tmp > 0 )
		{
			tmp = tmp / 10;
			digit++;	//	求めた数値から割り算出来なくなるまで1桁づつ求める
		}
		SetMapNum( digit, num );
	}
	
	//	桁数に応じた番号を描画する為の処理
	private void SetMapNum( int digit, int num )
	{
		if ( m_mapNum != null )
		{
			// m_mapNum[i] is the image used for numbers with i + 1 digits; the others are
			// disabled.
			for ( int i = 0; i < m_mapNum.Length; i++ )
			{
				if ( m_mapNum[ i ] != null )
				{
					int match = i + 1;
					if ( match == digit )
					{
						m_mapNum[ i ].Num = num;
						m_mapNum[ i ].enabled = true;
					}
					else
					{
						m_mapNum[ i ].enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Also unloads every stored texture key and asks Unity to free unused assets.
	/// </summary>
	private void ClearMileageData()
	{
		m_camera.CurrentMap.Clear();
		m_friendList.Clear();
		m_mapList.Clear();
		ClearTextureKey();
		Resources.UnloadUnusedAssets();
	}

	//	次のマップボタン
	private void Trigger_NextButton()
	{
		int nextIndex = m_camera.ScrollPageNum + 1;
		StartCoroutine( "SetupMapData", nextIndex );
	}
	//	一つ前のマップボタン
	private void Trigger_PrevButton()
	{
		// MapInfo is a class, so this edit stays in m_mapList: leaving a page mid-run saves the
		// player's position as the new start, and the run resumes there on return.
		MapInfo map = m_mapList[ m_camera.ScrollPageNum ];
		if ( map.start >= 0 && map.end >= 0 )
		{
			map.start = (int)m_player.distance;
		}
		int prevIndex = m_camera.ScrollPageNum - 1;
		StartCoroutine( "SetupMapData", prevIndex );
	}

	private void Event_ServerGetMileageData_Succeeded( ServerMileageState mileageState )
	{
		m_succeededGetMileageData = true;
		InitMileageData();
		StartCoroutine( "SetupMapData", m_currentIndex );
	}

	private void Event_ServerGetMileageData_Failed( ServerInterface.StatusCode statusCode )
	{
	}

	//	走行開始イベントコールバック
	public void Event_StartEvent( MenuMileageMapObject obj )
	{
	}
	//	ゴールイベントコールバック
	public void Event_GoalEvent( MenuMileageMapObject obj )
	{
		// Marks the finished map as having no run, opens the next page, and records it as the page
		// to reopen after the next data load.
		MapInfo map = m_mapList[ m_camera.ScrollPageNum ];
		map.start = -1;
		map.end = -1;
		int nextIndex = m_camera.ScrollPageNum + 1;
		StartCoroutine( "SetupMapData", nextIndex );
		m_currentIndex = nextIndex;
    }
	//	主人公走行終了時に呼ばれる(Playerに設定されてる)
	public void Event_PlayerMoveEndEvent( MenuMileageMapObject obj )
	{
		// The OK buttons hidden in InitMileageData reappear half a second after the player stops.
		StartCoroutine( PlayerMoveEndEventCoroutine( 0.5f ) );
	}

	private System.Collections.IEnumerator PlayerMoveEndEventCoroutine( float seconds )
	{
		yield return new WaitForSeconds( seconds );
		SetVisibleOkButton( true );
	}

	public int GetMapNum()
	{
		// ScrollPageNum is 0-based, so this returns 1 for the first map.
		return m_camera.ScrollPageNum + 1;
	}

	/// <summary>
	/// start and end are map-local run distances, with -1 meaning no run on this map; total is the
	/// summed goal distance of all earlier maps.
	/// </summary>
	private class MapInfo
	{
		public int start;
		public int end;
		public int total;
		public ServerMileageMap info = null;
	}
}
