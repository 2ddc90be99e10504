/*
 * Turns a 3×3 grid of map chips into a 9×9 walkable grid and finds a route across it from the left
 * column to the right column with an A*-style search. Distances along the run are then mapped onto
 * that route, and map objects are placed at them: the start and goal, incentives, hints, bonus
 * markers and friends. Call Init first, because it stores the server map and builds the route.
 * SetupMapObject comes next, because it sets the player that every created object receives. The
 * GameObject stays hidden until reading isActive finds every object and chip active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// マイレージマップ管理
/// </summary>
public class MenuMileageMap : MonoBehaviour
{
	/// <summary>
	/// The map is Width×Height chips, and each chip holds 3×3 points, so the route grid is 9×9
	/// cells.
	/// </summary>
	public const int Width = 3;
	public const int Height = 3;

	/// <summary>
	/// A wall cell cannot be walked; IsWall also treats any cell outside the grid as a wall.
	/// </summary>
	public const int MAP_WALL = 0;	// マップの壁を示す

	//
	//	メンバ
	//
	[SerializeField]
	private MenuMileageMapObject m_eventTemplate = null;

	/// <summary>
	/// Chips are stored row by row (index = row * Width + column); MakeMapData and GetPosForNode
	/// both depend on this order.
	/// </summary>
	[SerializeField]
	private MenuMileageMapChip[] m_mapChip = new MenuMileageMapChip[Width * Height];

	/// <summary>
	/// Every object spawned by this map; Clear calls Clear on each and destroys its GameObject, and
	/// SetupMapObject keeps the list sorted by priority.
	/// </summary>
	private List<MenuMileageMapObject> m_objectList = new List<MenuMileageMapObject>();
	/// <summary>
	/// Objects queued by AddWaitObject; PreUpdate updates each one once and then empties the queue.
	/// </summary>
	private List<MenuMileageMapObject> m_waitList = new List<MenuMileageMapObject>();			// 更新待ちリスト

	private MenuMileageMapObject m_player = null;           // プレイヤー

	private ServerMileageMap m_srvMap = null;				// マップ情報
	private List<ServerMileageIncentive> m_srvIncentive = null;	// インセンティブ情報
	private ServerMileageBonus m_srvBonus = null;           // ボーナス情報

	private GuiTrigger			m_guiTrigger = null;		// GuiTrigger
	/// <summary>
	/// Holds CheckProc from Init until the map becomes active, then is set to null so isActive
	/// stops polling.
	/// </summary>
	private Action				m_checkProc = null;

	MapData m_mapData = new MapData();						// マップ情報

	private float m_startDistance = 0;						// マップの表示開始距離
	private float m_goalDistance  = 0;						// マップの表示終了距離
	/// <summary>
	/// For example, a start of 200 and a goal of 1200 give 1000; dividing this by the route's step
	/// count gives the distance of one step.
	/// </summary>
	private float m_mapDistance   = 0;						// m_startからm_goalの距離

	private MenuMileageMapObject.MapObjectEvent m_startEvent = null;
	private MenuMileageMapObject.MapObjectEvent m_goalEvent  = null;

	private bool m_isActive = false;						// アクティブかどうか

	private List<BonusInfo> m_bonusList = new List<BonusInfo>();	// ボーナス情報
	private List<PopupBase> m_popupList = new List<PopupBase>();	// ポップアップリスト

	// マップが有効か常にチェック
	public bool isActive
	{
		// Each read runs the pending check, so calling code that polls isActive is what finally
		// shows the map.
		get
		{
			if (m_checkProc != null)
			{
				m_checkProc();
			}

			return m_isActive;
		}
	}

	// マップの表示開始距離
	public float startDistance
	{
		get { return m_startDistance; }
	}

	// マップの表示終了距離
	public float goalDistance
	{
		get { return m_goalDistance; }
	}

	// mapDataの距離
	public float mapDistance
	{
		get { return m_mapDistance; }
	}

	// スタート地点に触れたときの処理
	public MenuMileageMapObject.MapObjectEvent startEvent
	{
		get { return m_startEvent; }
		set { m_startEvent = value; }
	}

	// ゴール地点に触れたときの処理
	public MenuMileageMapObject.MapObjectEvent goalEvent
	{
		get { return m_goalEvent; }
		set { m_goalEvent = value; }
	}

	// ボーナスリスト
	public List<BonusInfo> bonusList
	{
		get { return m_bonusList; }
	}

    //=====================================================================
    // パブリック
    //=====================================================================

    // 初期化
	public void Init(GuiTrigger guiTrigger, ServerMileageMap map, List<ServerMileageIncentive> incentive, ServerMileageBonus bonus)
	{
		m_guiTrigger = guiTrigger;

		m_srvMap = map;
		m_srvIncentive = incentive;
		m_srvBonus = bonus;

		// Distances come from the server map; every distance helper below works relative to this
		// span.
		m_startDistance = map.GetStartDistance();		// マップの表示開始距離
		m_goalDistance  = map.GetGoalDistance();		// マップの表示終了距離
		m_mapDistance   = m_goalDistance - m_startDistance;

		// マップの地形を初期化する
		List<int> idxList = new List<int>();
		{
			int[] landData = map.LandData;
			int[] mapData  = map.MapData;

			// If either array is null, the chips are not initialised and MapData stays empty, so
			// routeCount is 0 and the distance helpers return 0, a zero vector or null.
			if ((landData != null) && (mapData != null))
			{
				for (int i = 0; i < landData.Length; i++)
				{
					int idIdx = Belletra.Constants.GetIdIndex(mapData[i]);
					
					// m_mapChip and mapData must each have at least landData.Length entries,
					// because all three are indexed by the same i.
					m_mapChip[i].Init(map.Location, landData[i], idIdx);
				}

				m_mapData.Init(m_mapChip);
			}
		}

		//　常にアクティブチェックを行う
		m_checkProc = CheckProc;

		// ゲームオブジェクト無効化
		this.gameObject.SetActive(false);					// MapDataの初期化が終わるまでは非アクティブ
	}

    // マップ上のオブジェクトを設定する
	public void SetupMapObject(MenuMileageMapObject player)
	{
		// The player must be stored before any object is made: MakeMapObject passes it to each
		// object, and the incentive and hint filters read its distance.
		m_player = player;

		List<ServerMileageEvent> eventList = m_srvMap.EventList;
		ServerMileageEvent beginEvent = null;

		for (int i = 0; i < eventList.Count; ++i)
		{
			// イベントごとに生成
			ServerMileageEvent evnt = eventList[i];

			switch (evnt.EventType)
			{
			case ServerMileageEvent.emEventType.Goal:	// ゴール
				AddTerminalObject(0, evnt.Distance, Event_StartEvent, Event_GoalEvent);
				break;
			case ServerMileageEvent.emEventType.BeginBonus:
				beginEvent = evnt;
				break;
			case ServerMileageEvent.emEventType.EndBonus:
				// An EndBonus with no pending BeginBonus is ignored, and a second BeginBonus
				// before an EndBonus replaces the first one.
				if (beginEvent != null)
				{
					AddBonusEvent(beginEvent, evnt);
					beginEvent = null;
				}
				break;
			case ServerMileageEvent.emEventType.Incentive:
				AddIncentiveObject(evnt);
				break;
			case ServerMileageEvent.emEventType.Hint:
				AddHintObject(evnt);
				break;
			}

			// 優先度でソート（オブジェクト毎に優先度が設定されてる）
			m_objectList.Sort(delegate(MenuMileageMapObject obj1, MenuMileageMapObject obj2)
			{
				return (obj1.priority - obj2.priority);
			});
		}
	}

    // クリア
	public void Clear()
	{
		m_startDistance  = 0;
		m_goalDistance   = 0;
		m_mapDistance    = 0;

		m_player = null;

		// マップデータのクリア
		if (m_mapData != null)
		{
			m_mapData.Clear();
		}

		m_bonusList.Clear();
		m_popupList.Clear();

		// マップチップのクリア
		for (int i = 0; i < m_mapChip.Length; i++)
		{
			m_mapChip[i].Clear();
		}

		// オブジェクト削除
		for (int i = 0; i < m_objectList.Count; ++i)
		{
			// DeleteObject calls Clear on each object and destroys its GameObject before the list
			// is emptied.
			DeleteObject(m_objectList[i]);
		}

		m_objectList.Clear();
	}

	/// <summary>
	/// 更新待ちオブジェクトを追加
	/// </summary>
	public void AddWaitObject(MenuMileageMapObject obj)
	{
		// Duplicates are ignored, so an object queued several times in one frame is updated only
		// once in PreUpdate.
		if (m_waitList.Contains(obj) == false)
		{
			m_waitList.Add(obj);
		}
	}

    //=====================================================================
    // プライベート
    //=====================================================================

    // ボーナス情報追加
	private void AddBonus(ServerMileageBonus.emBonusType? type, float coef, int start, int end)
	{
		BonusInfo info = new BonusInfo();
		info.type  = type;
		info.coef  = coef;
		info.start = start;
		info.end   = end;

		m_bonusList.Add(info);
	}

	// 常にアクティブかどうかをチェック
	private void CheckProc()
	{
		// During a GUI transition the check is put off and m_isActive keeps its last value.
		if (m_guiTrigger != null && (m_guiTrigger.Transition))
		{
			return;
		}

		// The result is an AND over all objects and all non-null chips; one inactive chip makes it
		// false, and the check is tried again on the next read.
		m_isActive = true;

		for (int i = 0; i < m_objectList.Count; i++)
		{
			m_isActive &= m_objectList[i].IsActive;
		}

		for (int i = 0; i < m_mapChip.Length; i++)
		{
			if (m_mapChip[i] != null)
			{
				m_isActive &= m_mapChip[i].IsActive;
			}
		}

		// Once everything is active, the map is shown and the check is dropped, so later isActive
		// reads return true at once.
		if (m_isActive)
		{
			this.gameObject.SetActive(true);
			m_checkProc = null;
		}
	}

    // 次のインセンティブ取得
	public MenuMileageMapObject GetNextIncentive()
	{
		MenuMileageMapObject nextObject = null;
		float lastDist = float.PositiveInfinity;
		for (int i = 0; i < m_objectList.Count; i++)
		{
			MenuMileageMapObject mapObject = m_objectList[i];

			if (mapObject.eventType == MenuMileageMapObject.EventType.Incentive)
			{
				// Needs m_player to be set; it returns the incentive with the smallest
				// non-negative distance ahead of the player, or null if there is none.
				float restDist = mapObject.distance - m_player.distance; // プレイヤーからの残り距離

				// An object exactly at the player's distance (restDist 0) still counts as ahead;
				// on equal distances the one earlier in the list wins.
				if (restDist < 0) continue;    // 通過済み

				if (restDist < lastDist)
				{
					nextObject = mapObject;
					lastDist = restDist;
				}
			}
		}

		return nextObject;
	}

    // ポップアップ有効かどうか
	public bool IsEnablePopup()
	{
		return (m_popupList.Count > 0);
	}

    // ポップアップ追加
	public void AddPopup(PopupBase popup)
	{
		if (m_popupList.Contains(popup) == false)
		{
			m_popupList.Add(popup);
		}
	}

    // ポップアップ削除
	public void RemovePopup(PopupBase popup)
	{
		if (m_popupList.Contains(popup) == true)
		{
			m_popupList.Remove(popup);
		}
	}

	// スタート地点イベント
	public void Event_StartEvent(MenuMileageMapObject obj)
	{
		if (m_startEvent != null)
		{
			m_startEvent(obj);
		}
	}

	// ゴール地点イベント
	public void Event_GoalEvent(MenuMileageMapObject obj)
	{
		if (m_goalEvent != null)
		{
			m_goalEvent(obj);
		}
	}

	//	起動時
	public void DoStart()
	{
	}

	//	有効時
	public void DoEnable()
	{
		// The count is read once, so objects added during this loop are not visited until the next
		// call.
		int num = m_objectList.Count;
		for (int i = 0; i < num; ++i)
		{
			m_objectList[i].DoEnable();
		}
	}

	//	無効時
	public void DoDisable()
	{
		int num = m_objectList.Count;
		for (int i = 0; i < num; ++i)
		{
			m_objectList[i].DoDisable();
		}
	}

    // 更新
	public void DoUpdate()
	{
		int num = m_objectList.Count;
		for (int i = 0; i < num; ++i)
		{
			m_objectList[i].DoUpdate();
		}
	}

	/// <summary>
	/// マップカメラの更新前に動かす
	/// </summary>
	public void PreUpdate()
	{
		if (m_waitList.Count > 0)
		{
			int num = m_waitList.Count;
			for (int i = 0; i < num; ++i)
			{
				m_waitList[i].DoUpdate();
			}

			m_waitList.Clear();
		}
	}

	//	イベントオブジェクトの生成
	private MenuMileageMapObject MakeMapObject(string name, float distance)
	{
		// Clones the event template as a child of this map.
		GameObject taskObject = NGUITools.AddChild(this.gameObject, m_eventTemplate.gameObject);
		taskObject.name = name;

		MenuMileageMapObject mapObject = taskObject.GetComponent<MenuMileageMapObject>();
		// Passes the current m_player, so objects made before SetupMapObject, or after Clear,
		// receive null.
		mapObject.Init(this, distance, m_player);

		return mapObject;
	}

    // オブジェクト削除
	private void DeleteObject(MenuMileageMapObject obj)
	{
		if (obj != null)
		{
			obj.Clear();
			GameObject.Destroy(obj.gameObject);
		}
	}

	/// <summary>
	/// スタートとゴールを作る
	/// </summary>
	private void AddTerminalObject(int start, int end, MenuMileageMapObject.MapObjectEvent startEvent, MenuMileageMapObject.MapObjectEvent endEvent)
	{
		MenuMileageMapObject mapObj = MakeMapObject("start", start);
		mapObj.SetStartEvent();
		mapObj.hitEvent = startEvent;

		m_objectList.Add(mapObj);

		// The goal object sits one distance unit short of the given end.
		mapObj = MakeMapObject("end", end - 1);
		mapObj.SetGoalEvent();
		mapObj.hitEvent = endEvent;

		m_objectList.Add(mapObj);
	}

	/// <summary>
	/// インセンティブイベントを作る
	/// </summary>
	private void AddIncentiveObject(ServerMileageEvent incentive)
	{
		// Only incentives still ahead of an active player are created; ones already passed are
		// skipped.
		if ((incentive != null) &&
			(m_player.gameObject.active) &&
			(m_player.distance < incentive.Distance))
		{
			MenuMileageMapObject evnt = MakeMapObject("incentive", incentive.Distance);
			evnt.SetIncentiveEvent(incentive);

			m_objectList.Add(evnt);
		}
	}

	/// <summary>
	/// ヒントイベントを作る
	/// </summary>
	private void AddHintObject(ServerMileageEvent hint)
	{
		if ((hint != null) &&
			(m_player.gameObject.active) &&
			(m_player.distance < hint.Distance))
		{
			MenuMileageMapObject evnt = MakeMapObject("hint", hint.Distance);
			evnt.SetHintEvent(hint);

			m_objectList.Add(evnt);
		}
	}

    // ボーナスイベント追加
	private void AddBonusEvent(ServerMileageEvent start, ServerMileageEvent end)
	{
		// Both ends snap to their nearest route nodes, and one marker is placed per route step
		// between them.
		Node startNode = GetNearNodeForDistance(start.Distance);
		Node endNode = GetNearNodeForDistance(end.Distance);

		List<float> nodes = new List<float>();

		float startDistance = GetDistanceForNode(startNode);
		float endDistance = GetDistanceForNode(endNode);
		float oneDistance = GetDistanceBetweenOneNodes();

		// Nodeごとの距離を作る
		for (float dis = startDistance; dis <= endDistance; dis += oneDistance)
		{
			nodes.Add(dis);
		}

		for (int i = 0; i < nodes.Count; i++)
		{
			float distance = nodes[i];
			Node node = GetNearNodeForDistance(distance);

			MenuMileageMapObject marker = MakeMapObject("bonus", distance);
			bool upWall = false;
			bool downWall = false;
			bool leftWall = false;
			bool rightWall = false;

			// The first and last markers get no wall flags; inner markers have walls where
			// CheckRouteType finds no open direction.
			if (i != 0 && i != nodes.Count - 1)
			{
				// Bits 1, 2, 4 and 8 mark open up, down, left and right cells, so a clear bit
				// means a wall on that side.
				int type = m_mapData.CheckRouteType(node);
				upWall = (type & 1) == 0;
				downWall = (type & 2) == 0;
				leftWall = (type & 4) == 0;
				rightWall = (type & 8) == 0;
			}

			marker.SetBonusEvent((ServerMileageBonus.emBonusType)start.Content, upWall, downWall, leftWall, rightWall);

			m_objectList.Add(marker);
		}

		{
			// The coefficient stays 1 unless NumType is Number or Coefficient.
			float coef = 1.0f;

			ServerMileageBonus.emBonusType contentType = (ServerMileageBonus.emBonusType)start.Content;
			switch (start.NumType)
			{
			case ServerConstants.NumType.Number:
				coef = Belletra.DataMediator.ConvertNumber(start.Num);
				break;
			case ServerConstants.NumType.Coefficient:
				coef = Belletra.DataMediator.ConvertCoefficient(start.Num);
				break;
			default:
				break;
			}
			// The bonus range stores the raw server distances, not the snapped node distances used
			// for the markers.
			AddBonus(contentType, coef, start.Distance, end.Distance);
		}
	}

    // 友達オブジェクト生成
	public void SetFriendObject(ServerMileageFriendEntry entry, float distance)
	{
		if (entry != null)
		{
			MenuMileageMapObject evnt = MakeMapObject("friend", distance);
			evnt.SetFriendEvent(entry);

			m_objectList.Add(evnt);
		}
	}

    //=====================================================================
    // 外部から使用できるMapData用ユーティリティ関数
    //=====================================================================

    // MapDataから取得 =============================================

	public float GetDistanceBetweenOneNodes()
	{
		return GetDistanceBetweenOneNodes(m_mapDistance);
	}

	public float GetDistanceBetweenOneNodes(float mapDistance)
	{
		return mapDistance / m_mapData.routeCount;
	}

	public float GetDistanceForNode(Node node)
	{
		return GetDistanceForNode(node, m_mapDistance);
	}

	/// <summary>
	/// Walks parent links back from the goal while counting i down from routeCount, so a matched
	/// node ends with its step index from the start. For example, with routeCount 10 and
	/// mapDistance 1000, a node three links before the goal gives 7 × 100 = 700, truncated to int.
	/// A node that is never found gives 0.
	/// </summary>
	public float GetDistanceForNode(Node node, float mapDistance)
	{
		int distance = 0;

		if (m_mapData.routeCount > 0)
		{
			int i = m_mapData.routeCount;

			Node n = m_mapData.goalNode;
			while (i > 0)
			{
				if (node == n)
				{
					break;
				}
				n = n.GetParentNode();
				i--;
			}

			float stepDistance = GetDistanceBetweenOneNodes(mapDistance);
			distance = (int)(i * stepDistance);
		}

		return distance;
	}

    // distance(距離)に一番近いNodeを返す
	public Node GetNearNodeForDistance(float distance)
	{
		return GetNearNodeForDistance(distance, m_mapDistance);
	}

	/// <summary>
	/// Walks back from the goal in whole steps and then picks whichever of the two bracketing nodes
	/// is nearer. With mapDistance 1000, 10 steps and distance 640, gdis is 360 and falls to 60
	/// after three steps at the node for 700; since 60 is not under 50, the parent node for 600 is
	/// returned. A distance at or past mapDistance returns null.
	/// </summary>
	public Node GetNearNodeForDistance(float distance, float mapDistance)
	{
		if (distance < mapDistance && m_mapData.routeCount > 0)
		{
			Node n = m_mapData.goalNode;
			Node p = null;

			float stepDistance = GetDistanceBetweenOneNodes(mapDistance);
			float gdis = mapDistance - distance;

			while ((p = n.GetParentNode()) != null)
			{
				if (stepDistance < gdis)
				{
					// 次を進める
					gdis -= stepDistance;
					n = p;
				}
				else
				{
					if (stepDistance / 2 > gdis)
					{
						return n;
					}
					else
					{
						return p;
					}
				}
			}
		}

		return null;
	}

    // 該当distance(距離)の座標を返す
	public Vector2 GetPosForDistance(float distance)
	{
		Node p;
		Node n;

		return GetPosForDistance(distance, out p, out n);
	}

	public Vector2 GetPosForDistance(float distance, out Node prev, out Node next)
	{
		return GetPosForDistance(distance, m_mapDistance, out prev, out next);
	}

	public Vector2 GetPosForDistance(float distance, float mapDistance)
	{
		Node p;
		Node n;

		return GetPosForDistance(distance, mapDistance, out p, out n);
	}

	/// <summary>
	/// Uses the same walk as GetNearNodeForDistance, then interpolates from prev toward next by
	/// gdis / step. For 640 on a 1000/10 map, prev is the 700 node, next is the 600 node and par is
	/// 0.6. A distance equal to mapDistance gives the goal's position. If the walk reaches the
	/// start, next is null, so p2 is zero.
	/// </summary>
	public Vector2 GetPosForDistance(float distance, float mapDistance, out Node prev, out Node next)
	{
		Vector2 pos = Vector2.zero;

		prev = next = null;

		if (distance <= mapDistance && m_mapData.routeCount > 0)
		{
			Node n = m_mapData.goalNode;
			Node p = null;

			float stepDistance = mapDistance / m_mapData.routeCount;
			float gdis = mapDistance - distance;

			while ((p = n.GetParentNode()) != null)
			{
				if (stepDistance < gdis)
				{
					// 次を進める
					gdis -= stepDistance;
					n = p;
				}
				else
				{
					break;
				}
			}

			prev = n;
			next = p;

			Vector2 p1 = GetPosForNode(prev);
			Vector2 p2 = GetPosForNode(next);
			float par = gdis / stepDistance;
			pos = p1 + (p2 - p1) * par;
		}

		return pos;
	}

	/// <summary>
	/// Grid coordinates split into a chip and a point within it: node (5,7) is in chip column 1,
	/// row 2 (index 7), at point column 2, row 1 (index 5). The result is relative to this map's
	/// own transform.
	/// </summary>
	public Vector2 GetPosForNode(Node node)
	{
		Vector2 pos = Vector2.zero;

		if (node != null)
		{
			// どのチップに入っているか求める
			int mapPosX = node.x / 3;
			int mapPosY = node.y / 3;

			int mapIdx = mapPosY * 3 + mapPosX;
			MenuMileageMapChip chip = m_mapChip[mapIdx];

			// チップ内の位置を求める
			int posX = node.x % 3;
			int posY = node.y % 3;

			int pointIdx = posY * 3 + posX;

			GameObject point = chip.mapPoint[pointIdx];
			if (point != null)
			{
				Vector3 tPos = point.transform.position;
				Vector3 oPos = this.gameObject.transform.position;
				pos = new Vector2(tPos.x - oPos.x, tPos.y - oPos.y);
			}
		}

		return pos;
	}

    // 各マップのクラス
	private class MapData
	{
		private Node m_startNode = null;
		private Node m_goalNode = null;
		private int m_routeCount = 0;

		private int[,] m_mapData = null;  // マップの地形情報

		// マップ情報から、開始、終了位置と、その距離を出す
		public void Init(MenuMileageMapChip[] mapChip)
		{
			// マップの地形データを取る
			MakeMapData(mapChip);

			// 地形データから道の情報を作る
			MakeRoute();
		}

		// オブジェクトクリア
		public void Clear()
		{
			m_mapData = null;
			m_startNode = null;
			m_goalNode = null;
			m_routeCount = 0;
		}

		// 上下左右のうち壁でない方向をビットで返す
		public int CheckRouteType(Node node)
		{
			int  up = IsWall(node.x, node.y - 1) ? 0 : 1;
			int  down = IsWall(node.x, node.y + 1) ? 0 : 2;
			int  left = IsWall(node.x - 1, node.y) ? 0 : 4;
			int  right = IsWall(node.x + 1, node.y) ? 0 : 8;

			return up + down + left + right;
		}

		// 壁かどうかをチェックする
		private bool IsWall(int posX, int posY)
		{
			bool isWall = true;

			// Any coordinate outside the grid counts as a wall, so cells on the edge have closed
			// sides there.
			if ((0 <= posX && posX < m_mapData.GetLength(1)) && (0 <= posY && posY < m_mapData.GetLength(0)))
			{
				isWall = m_mapData[posY, posX] == MAP_WALL;
			}

			return isWall;
		}

        // スタート座標の取得
		private Vector2 GetStartPos()
		{
			Vector2 pos = Vector2.zero;

			// Looks only at column 0; each open cell overwrites pos, so the open row with the
			// highest index is chosen, and (0,0) is used if none is open.
			for (int y = 0; y < m_mapData.GetLength(0); ++y)
			{
				int x = 0;

				if (m_mapData[y, x] != MAP_WALL)
				{
					pos.x = x;
					pos.y = y;
				}
			}

			return pos;
		}

        // ゴール座標の取得
		private Vector2 GetGoalPos()
		{
			// Same as GetStartPos, but for the rightmost column.
			Vector2 pos = Vector2.zero;

			for (int y = 0; y < m_mapData.GetLength(0); ++y)
			{
				int x = m_mapData.GetLength(1) - 1;

				if (m_mapData[y, x] != MAP_WALL)
				{
					pos.x = x;
					pos.y = y;
				}
			}

			return pos;
		}

        // ゴールノードまでのコスト計算
		private int CalcCostToGoalNode(int posX, int posY)
		{
			Vector2 pos = GetGoalPos();
			// Manhattan distance to the goal cell; it estimates the remaining cost in the route
			// search.
			return (int)(Math.Abs(pos.x - posX) + Math.Abs(pos.y - posY));
		}
		private int CalcCostToGoalNode(Node node)
		{
			return CalcCostToGoalNode(node.x, node.y);
		}

        // ノードチェック
		private Node IsInNodeList(List<Node> list, Node node)
		{
			Node tmpNode = null;

			for (int i = 0; i < list.Count; ++i)
			{
				tmpNode = list[i];
				if (node.PosCompareTo(tmpNode))
				{
					return tmpNode;
				}
			}

			return null;
		}

        // MapDataを生成する
		private void MakeMapData(MenuMileageMapChip[] mapChip)
		{
			if (mapChip != null)
			{
				const int chipWidth = 3;  // チップ1枚の横幅
				const int chipHeight = 3;  // チップ1枚の縦幅
				const int MapWidth = chipWidth * MenuMileageMap.Width;	// 横幅
				const int MapHeight = chipHeight * MenuMileageMap.Height;// 縦幅

				// Rows come first: the index is [y, x].
				m_mapData = new int[MapHeight, MapWidth];

				int[] chipData = null;

				for (int i = 0; i < mapChip.Length; i++)
				{
					// どのテーブルに入れてるか求める
					int tableX = (i % MenuMileageMap.Width) * chipWidth;
					int tableY = (i / MenuMileageMap.Width) * chipHeight;

					chipData = mapChip[i].mapPointData;
					for (int j = 0; j < chipData.Length; j++)
					{
						int posX = tableX + (j % chipWidth);
						int posY = tableY + (j / chipWidth);

						m_mapData[posY, posX] = chipData[j];
					}
				}
			}
		}

        // ルートを探す
		private void MakeRoute()
		{
			// 開いてるノードリスト、閉じてるノードリスト
			List<Node> openNodeList = new List<Node>();
			// Searches from the start to the goal over four-neighbour cells, each step costing 1.
			// The search always expands the open node with the lowest cost-so-far plus Manhattan
			// estimate.
			List<Node> closeNodeList = new List<Node>();

			// 開始場所のセット
			m_startNode = new Node(GetStartPos());
			int costTogoal = CalcCostToGoalNode(m_startNode);
			m_startNode.SetCostToGoalNode(costTogoal);

			// ゴール場所
			m_goalNode = new Node(GetGoalPos());

			// The number of steps of the route found, which the distance helpers divide by.
			m_routeCount = 0;				// ノードの数をリセット

			openNodeList.Add(m_startNode);	// スタートを開いてるリストに入れておく

			// 開いてるノードリストが無くなったら終了
			while (openNodeList.Count > 0)
			{
				// コストが一番小さい物がリストの最後に来るようにソートする
				openNodeList.Sort(delegate(Node node1, Node node2)
				{
					// Sorts in descending order of total cost, so the cheapest node is last and
					// can be taken from the end.
					return node2.GetTotalCost() - node1.GetTotalCost();
				});

				// 一番最後の要素をとる(=コストが一番小さい要素)
				Node node = openNodeList[openNodeList.Count - 1];

				// 開いてるノードリストから削除
				openNodeList.Remove(node);

				// ゴールと座標が同じだったならルートが見つかった
				if (node.PosCompareTo(m_goalNode))
				{
					// Copying gives m_goalNode the found path's parent chain, and routeCount
					// becomes the number of steps. If the goal is never reached, routeCount stays
					// 0 and the goal has no parent.
					node.CopyTo(m_goalNode);
					m_routeCount = node.GetCostFromStartNode();
					break;	// ループ抜ける
				}

				// 閉じてるリストに一旦入れておく
				closeNodeList.Add(node);

				// 周囲４方向を調べる
				for (int y = -1; y <= 1; ++y)
				{
					for (int x = -1; x <= 1; ++x)
					{
						if ((x == 0) && (y == 0))
						{
							continue; // 自分がいる位置
						}

						if ((x != 0) && (y != 0))
						{
							continue; // 斜め方向は無し
						}

						int posX = node.x + x;
						int posY = node.y + y;

						// 壁なら処理しない
						if (IsWall(posX, posY))
						{
							continue;
						}

						// コスト算出
						int costFromStartNode = node.GetCostFromStartNode() + 1;	//スタート地点からのコスト
						int costToGoalNode = CalcCostToGoalNode(posX, posY);		//ゴールまでのコスト

						// 新規ノード作成
						Node newNode = new Node(posX, posY);
						newNode.SetParentNode(node);
						newNode.SetCostFromStartNode(costFromStartNode);
						newNode.SetCostToGoalNode(costToGoalNode);

						// ※開いてるノードリストに同じ場所があったら合計コストが小さくなるか
						Node tmpNode = null;
						// If a node already in the open list costs more, it is overwritten in
						// place with the cheaper path; otherwise the new node is dropped.
						if ((tmpNode = IsInNodeList(openNodeList, newNode)) != null)
						{
							if (newNode.GetTotalCost() < tmpNode.GetTotalCost())
							{
								newNode.CopyTo(tmpNode);
							}

							// 条件を満たしたならこのノードの処理は終了
							continue;
						}

						// ※閉じてるノードリストに同じ場所があったら
						//   ・合計コストが小さくなるなら
						//     閉じてるノードリストから削除して
						//     開いてるノードリストに入れる
						if ((tmpNode = IsInNodeList(closeNodeList, newNode)) != null)
						{
							// The closed entry is removed and the new, cheaper node is added to
							// the open list in its place.
							if (newNode.GetTotalCost() < tmpNode.GetTotalCost())
							{
								// 閉じてるノードリストから削除
								closeNodeList.Remove(tmpNode);
								openNodeList.Add(newNode);
							}
						}
						else
						{
							// どちらのノードリストにも存在しない場合は
							// 開いてるノードリストに入れる
							openNodeList.Add(newNode);
						}
					}
				}
			}
		}

        // ルートの文字列化
		private void DebugLog()
		{
			// Builds a listing of the route from the goal back to the start, one line per node
			// with a two-digit index.
			string text = string.Empty;

			int i = 0;

			Node n = m_goalNode;
			while (n != null)
			{
				text += i.ToString("D2") + "x:" + n.x + ", y:" + n.y;
				text += Environment.NewLine;

				n = n.GetParentNode();
				i++;
			}
		}


		//
		//	プロパティ
		//
		public Node startNode
		{
			get { return m_startNode; }
		}
		public Node goalNode
		{
			get { return m_goalNode; }
		}
		public int routeCount
		{
			get { return m_routeCount; }
		}
		public int[,] mapData
		{
			get { return m_mapData; }
		}
	}

    // 道のノードのクラス
	public class Node
	{
		/// <summary>
		/// Links back toward the start; following it from the goal traces the route.
		/// </summary>
		private Node m_parentNode = null;

		// 座標
		private int m_posX = 0;
		private int m_posY = 0;

		private int m_costFromStartNode = 0;    // スタートからのコスト
		private int m_costToGoalNode = 0;       // ゴールまでのコスト

		/// <summary>
		/// Vector coordinates are truncated to int.
		/// </summary>
		public Node(Vector2 pos)
			: this((int)pos.x, (int)pos.y)
		{
		}

		public Node(int posX, int posY)
		{
			this.m_parentNode = null;
			this.m_posX = posX;
			this.m_posY = posY;
			this.m_costFromStartNode = 0;
			this.m_costToGoalNode = 0;
		}

		//
		//	プロパティ
		//
		public int x
		{
			get { return m_posX; }
			set { m_posX = value; }
		}

		public int y
		{
			get { return m_posY; }
			set { m_posY = value; }
		}

		//
		//	公開メソッド
		//
		public Node SetParentNode(Node node)
		{
			this.m_parentNode = node;
			return this;
		}

		public Node GetParentNode()
		{
			return this.m_parentNode;
		}

		public Node SetCostFromStartNode(int costFromStartNode)
		{
			this.m_costFromStartNode = costFromStartNode;
			return this;
		}

		public int GetCostFromStartNode()
		{
			return this.m_costFromStartNode;
		}

		public Node SetCostToGoalNode(int costToGoalNode)
		{
			this.m_costToGoalNode = costToGoalNode;
			return this;
		}

		public int GetCostToGoalNode()
		{
			return this.m_costToGoalNode;
		}

		// スタートからの合計コスト取得
		public int GetTotalCost()
		{
			return (this.m_costFromStartNode + this.m_costToGoalNode);
		}

		public bool PosCompareTo(Node node)
		{
			return ((this.m_posX == node.m_posX && this.m_posY == node.m_posY));
		}

		/// <summary>
		/// Overwrites every field of the target, including its parent link and both costs.
		/// </summary>
		public void CopyTo(Node to)
		{
			to.m_parentNode = this.m_parentNode;
			to.m_posX = this.m_posX;
			to.m_posY = this.m_posY;
			to.m_costFromStartNode = this.m_costFromStartNode;
			to.m_costToGoalNode = this.m_costToGoalNode;
		}
	}


	/// <summary>
	/// One bonus range recorded by AddBonusEvent: its type, its coefficient and its start and end
	/// distances.
	/// </summary>
	public class BonusInfo
	{
		private ServerMileageBonus.emBonusType? m_type;
		private float m_coef;
		private int m_start;
		private int m_end;

		//
		//	プロパティ
		//
		public ServerMileageBonus.emBonusType? type
		{
			get { return m_type; }
			set { m_type = value; }
		}
		public float coef
		{
			get { return m_coef; }
			set { m_coef = value; }
		}
		public int start
		{
			get { return m_start; }
			set { m_start = value; }
		}
		public int end
		{
			get { return m_end; }
			set { m_end = value; }
		}
	}
}
