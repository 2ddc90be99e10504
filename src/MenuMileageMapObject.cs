using UnityEngine;

/// <summary>
/// One thing on a mileage map: the player, the start or the goal, an incentive, a hint, a piece of
/// a bonus strip or a friend. It stands at a distance along the map's route. The player moves from
/// its start distance to its end one and tells m_moveEndReceiver when it stops; a thing with a hit
/// event calls it once the player in play reaches it, from the map's PreUpdate of the next frame.
/// </summary>
public class MenuMileageMapObject : MonoBehaviour
{
	public delegate void MapObjectEvent(MenuMileageMapObject obj);

	public enum EventType
	{
		None,
		Bonus,
		Friend,
		Hint,
		Incentive,
		Start,
		Goal,
		Player,
	}

	private enum HitState
	{
		None,
		Waiting,	// in the map's wait list
		Done,
	}

	//
	//	メンバ
	//
	[SerializeField]
	private UISprite m_sprite = null;						// what the thing is
	[SerializeField]
	private UITexture m_icon = null;						// an incentive's item
	[SerializeField]
	private UILabel m_label = null;							// how many, the hint or the friend's name
	[SerializeField]
	private float m_moveTime = 3.0f;						// seconds the player takes to cross a whole map
	[SerializeField]
	private GameObject m_moveEndReceiver = null;			// told when the player stops
	[SerializeField]
	private string m_moveEndFunction = "Event_PlayerMoveEndEvent";

	private MenuMileageMap m_map = null;
	private MenuMileageMapObject m_player = null;
	private EventType m_eventType = EventType.None;
	private float m_distance = 0;
	private float m_endDistance = 0;
	private bool m_enable = true;
	private bool m_isActive = true;							// false while its icon loads
	private bool m_arrived = false;
	private HitState m_hitState = HitState.None;
	private MapObjectEvent m_hitEvent = null;
	private Texture m_iconTexture = null;

	// 距離
	public float distance
	{
		get { return m_distance; }
	}

	// 描画と更新の順（小さいものから）
	public int priority
	{
		get { return (int)m_eventType; }
	}

	public EventType eventType
	{
		get { return m_eventType; }
	}

	public bool IsActive
	{
		get { return m_isActive; }
	}

	public Texture iconTexture
	{
		get { return m_iconTexture; }
	}

	// プレイヤーが触れたときの処理
	public MapObjectEvent hitEvent
	{
		get { return m_hitEvent; }
		set { m_hitEvent = value; }
	}

	//=====================================================================
	// パブリック
	//=====================================================================

	// 初期化（その距離に置く）
	public void Init(MenuMileageMap map, float distance, MenuMileageMapObject player)
	{
		Init(map, distance, distance, player);
	}

	// 初期化（startからendへ動く）
	public void Init(MenuMileageMap map, float start, float end, MenuMileageMapObject player)
	{
		m_map = map;
		m_player = player;
		m_distance = start;
		m_endDistance = end;
		m_arrived = false;
		m_hitState = HitState.None;
		m_hitEvent = null;
		SetPosition();
	}

	public void SetPlayerEvent()
	{
		SetEvent(EventType.Player, "mm_player", string.Empty);
	}

	public void SetStartEvent()
	{
		SetEvent(EventType.Start, "mm_start", string.Empty);
	}

	public void SetGoalEvent()
	{
		SetEvent(EventType.Goal, "mm_goal", string.Empty);
	}

	// インセンティブ: 内容はアイテム、その数を出す
	public void SetIncentiveEvent(ServerMileageEvent incentive)
	{
		SetEvent(EventType.Incentive, "mm_incentive", incentive.Num.ToString());

		m_isActive = false;
		string key = Belletra.DLCManager.Instance.Load(incentive.Content, DidLoadIcon, DidFailIcon);
		MenuMileageWindow.AddTextureKey(incentive.Content, key);
	}

	// ヒント: 内容はヒントの番号
	public void SetHintEvent(ServerMileageEvent hint)
	{
		SetEvent(EventType.Hint, "mm_hint", LanguageStrings.First.GetString("MILEAGE_HINT_" + hint.Content));
	}

	// ボーナスの帯の一片: 壁のある方向を名前に付ける
	public void SetBonusEvent(ServerMileageBonus.emBonusType type, bool upWall, bool downWall, bool leftWall, bool rightWall)
	{
		string walls = (upWall ? "u" : "") + (downWall ? "d" : "") + (leftWall ? "l" : "") + (rightWall ? "r" : "");
		string spriteName = "mm_bonus_" + type.ToString().ToLower() + (walls.Length > 0 ? "_" + walls : "");
		SetEvent(EventType.Bonus, spriteName, string.Empty);
	}

	public void SetFriendEvent(ServerMileageFriendEntry entry)
	{
		SetEvent(EventType.Friend, "mm_friend", entry.m_name);
	}

	//	有効時
	public void DoEnable()
	{
		m_enable = true;
	}

	//	無効時
	public void DoDisable()
	{
		m_enable = false;
	}

	// 更新: プレイヤーは進み、ほかはプレイヤーが来たかを見る
	public void DoUpdate()
	{
		if (m_map == null || !m_enable)
		{
			return;
		}

		if (m_eventType == EventType.Player)
		{
			MovePlayer();
		}
		else if (m_hitState == HitState.Waiting)
		{
			m_hitState = HitState.Done;
			m_hitEvent(this);
		}
		else if (m_hitState == HitState.None && IsReached())
		{
			if (m_hitEvent != null)
			{
				m_hitState = HitState.Waiting;
				m_map.AddWaitObject(this);
			}
			if (m_eventType == EventType.Incentive)
			{
				// 取ったインセンティブは消える
				gameObject.SetActive(false);
			}
		}

		SetPosition();
	}

	// クリア
	public void Clear()
	{
		m_map = null;
		m_player = null;
		m_hitEvent = null;
		m_iconTexture = null;
		m_isActive = true;
		m_hitState = HitState.None;
	}

	//=====================================================================
	// プライベート
	//=====================================================================

	private void SetEvent(EventType type, string spriteName, string text)
	{
		m_eventType = type;
		if (m_sprite != null)
		{
			m_sprite.spriteName = spriteName;
		}
		if (m_label != null)
		{
			m_label.text = text;
		}
		gameObject.SetActive(true);
	}

	// 動いているプレイヤーがここまで来たか
	private bool IsReached()
	{
		return (m_player != null) && m_player.gameObject.activeSelf && (m_player.distance >= m_distance);
	}

	// 止まった次のフレームに知らせる（ゴールに着いたときは先にマップが替わる）
	private void MovePlayer()
	{
		if (m_distance < m_endDistance)
		{
			float speed = m_map.mapDistance / m_moveTime;
			m_distance = Mathf.Min(m_distance + speed * Time.deltaTime, m_endDistance);
		}
		else if (!m_arrived)
		{
			m_arrived = true;
			if (m_moveEndReceiver != null)
			{
				m_moveEndReceiver.SendMessage(m_moveEndFunction, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// ルート上の位置（マップの位置から）
	private void SetPosition()
	{
		if (m_map != null)
		{
			Vector2 pos = m_map.GetPosForDistance(m_distance);
			transform.position = m_map.transform.position + new Vector3(pos.x, pos.y, 0);
		}
	}

	private void DidLoadIcon(Belletra.AssetBundleResult result)
	{
		m_iconTexture = result.Texture;
		if (m_icon != null)
		{
			m_icon.mainTexture = m_iconTexture;
		}
		m_isActive = true;
	}

	// 絵が無くても出す
	private void DidFailIcon(Belletra.AssetBundleResult result)
	{
		m_isActive = true;
	}
}
