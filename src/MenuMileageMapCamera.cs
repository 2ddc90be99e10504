/*
 * Scrolls the mileage maps by camera drags. Each frame, Update reads how far the camera moved from
 * its base position, puts the camera back there, and adds the x movement to a running scroll
 * amount. Each map is then placed at its recorded base x minus that amount. Start records the base
 * positions and the gap between the first two maps, and publishes this as Instance.
 */
using System;
using UnityEngine;

public class MenuMileageMapCamera : MonoBehaviour
{
	//
	//	定数
	//
	private const int SCROLL_MAP_NUM = 2;

	//
	//	メンバ
	//
	[SerializeField]
	private MenuMileageMap[] m_mapObject = new MenuMileageMap[SCROLL_MAP_NUM];
	/// <summary>
	/// Index of the next map; NextMap returns null when this equals the current index.
	/// </summary>
	private int m_cacheIndex = MenuMileageMapCamera.SCROLL_MAP_NUM - 1;

	/// <summary>
	/// This default is replaced in Start by the measured x gap between the first two maps.
	/// </summary>
	private float	m_mapDistance = 128f * 9;					// マップ間の距離

	private Vector3[] m_mapObjectBasePos = null;

	private int		m_currentIndex = 0;
	private Vector3 m_cameraBasePos = Vector3.zero;
	private Vector3 m_scrollPos = Vector3.zero;

	private Camera m_camera = null;

	private int m_scrollPageNum = 0;		// 現在スクロールしているページ数
	private int m_scrollPageMax = 0;		// スクロールできるページ数
	
	private Action m_scrollNextEvent = null;
	private Action m_scrollPrevEvent = null;

	private static MenuMileageMapCamera	s_instance	= null;
	public static MenuMileageMapCamera Instance
	{
		get { return s_instance; }
	}

	// スクロールしているページ数の取得
	public int ScrollPageNum
	{
		get { return m_scrollPageNum; }
		set { m_scrollPageNum = value; }
	}

	// スクロールできるページ数の取得
	public int ScrollPageMax
	{
		get { return m_scrollPageMax; }
		set { m_scrollPageMax = value; }
	}
	// 現在のマップ取得
	public MenuMileageMap CurrentMap
	{
		get
		{
			return m_mapObject[m_currentIndex];
		}
	}

	public MenuMileageMap NextMap
	{
		get
		{
			// With the defaults, current 0 and cache 1, this returns the second map.
			int nextIdx = m_cacheIndex;		// 次のマップのインデックス

			if (nextIdx == m_currentIndex)
			{ // 同じってことは頭打ちです
				return null;			
			}

			return m_mapObject[nextIdx];
		}
	}

	// マップを次のマップに移動する前に呼ばれる
	public Action ScrollNextEvent
	{
		set { m_scrollNextEvent = value; }
	}

	// マップを前のマップに移動する前に呼ばれる
	public Action ScrollPrevEvent
	{
		set { m_scrollPrevEvent = value; }
	}

	// カメラの座標
	public Vector3 NowCameraPos
	{
		get { return this.transform.localPosition; }
		set { this.transform.localPosition = value; }
	}

	// 起動時
	private void Start()
	{
		s_instance = this;

		// 各マップの基底位置をセットする
		m_mapObjectBasePos = new Vector3[m_mapObject.Length];
		for (int i = 0; i < m_mapObject.Length; ++i)
		{
			m_mapObjectBasePos[i] = m_mapObject[i].gameObject.transform.localPosition;
		}

		// マップ間の距離を求める
		{
			// Needs at least two maps in m_mapObject.
			m_mapDistance = Mathf.Abs(m_mapObject[1].gameObject.transform.localPosition.x - m_mapObject[0].gameObject.transform.localPosition.x);
		}

		// Cameraのベースを設定する
		m_camera = GetComponent<Camera>();
		m_cameraBasePos = NowCameraPos;
	}

	// 有効時
	private void OnEnable()
	{

	}

	// 無効時
	private void OnDisable()
	{

	}

    // 更新
	private void Update()
	{
		//実際に動かした量(相対値)を取る
		Vector3 dragOffset = NowCameraPos - m_cameraBasePos;
		//カメラは基底位置に戻す
		NowCameraPos = m_cameraBasePos;

		// 動かした量をスクロール量に加える
		m_scrollPos.x += dragOffset.x;


		// スクロール量に合わせて各マップを動かす
		for (int i = 0; i < m_mapObject.Length; ++i)
		{
			Transform xfm = m_mapObject[i].gameObject.transform;
			Vector3 pos = xfm.localPosition;
			// Only x scrolls; y and z keep their current values.
			pos.x = m_mapObjectBasePos[i].x - m_scrollPos.x;
			xfm.localPosition = pos;
		}
    }

    // 画面に映っているかどうか
	private bool IsScreen(GameObject target)
	{
		if (target == null)
		{
			return false;
		}

		// The target counts as on screen when its viewport x and y are both within 0 to 1
		// inclusive.
		Vector3 viewportPos = m_camera.WorldToViewportPoint(target.transform.position);
		
		if (viewportPos.x < 0 || viewportPos.x > 1)
		{
			return false;
		}

		if (viewportPos.y < 0 || viewportPos.y > 1)
		{
			return false;
		}

		return true;
	}
}
