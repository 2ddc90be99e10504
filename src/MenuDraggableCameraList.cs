/*
 * Scrolls an NGUI item list by moving a draggable camera, and reports when the camera passes the
 * list's top or bottom. AddListItem instantiates children, names them by index and lays out the
 * grid again, which refreshes the cached bounds. In each Update, CheckReachingEdge recomputes the
 * bounds and the constraint offset. Only when the edge state changes does it fire the matching
 * callback and, if looping is on, move the camera to the opposite edge. Initialize creates the
 * item list, so it must run before any item is added; Start calls it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
 * リストの構成
 *	+ MenuDraggableCameraList				... UIDraggablePanel
 * 	  + ManuDraggableCameraTable			... UITable
 * 	    + $(Row1)
 * 		  + $(Column1)
 * 		    + MenuItem
 * 		  + $(Column2)
 * 		    + MenuItem	
 * 	    + $(Row2)
 * 		  + $(Column1)
 * 		    + MenuItem
 * 		  + $(Column2)
 * 		    + MenuItem
 * 		  ・
 * 		  ・
 * 		  ・
 */
public class MenuDraggableCameraList : MonoBehaviour {

	/// <summary>
	/// Update compares against the stored state, so a callback fires once per transition and not on
	/// every frame the camera stays past an edge.
	/// </summary>
	enum emState {
		Default = 0,		//< 初期状態
		TopEdge = 1,		//< リスト上端到達
		BottomEdge = 2		//< リスト下端到達
	};

	[SerializeField] private UIDraggableCamera m_draggableCamera = null;		//!< BaseCameraのUIDraggableCamera
	private UIGrid m_displayGrid = null;										//!< 表示項目のグリッド

	private Vector3 m_cameraInitPos;            	//!< カメラの初期座標
	private Vector3 m_cameraInitPos2;           	//!< カメラの初期座標(通常)
	private Bounds  m_bounds;						//!< リストの範囲
	private emState m_state = emState.Default;		//!< 状態
	/// <summary>
	/// Update invokes these when the state changes into TopEdge or BottomEdge; a null value means
	/// no callback is called.
	/// </summary>
	private System.Action m_triggerReachingTopEdge = null;
	private System.Action m_triggerReachingBottomEdge = null;
	/// <summary>
	/// Guards Initialize so that calling it again, explicitly or from Start, does not replace the
	/// item list and lose items already added.
	/// </summary>
	private bool m_finishInitialize = false;		//!< 初期化が終わったか
	private bool m_enableLoop = false;				//!< ループ可能か

	/// <summary>
	/// When this is false, Update skips edge detection entirely. Enable sets it together with the
	/// camera components.
	/// </summary>
	private bool m_enable = true;					//!< 有効無効

	private List<GameObject> m_itemList;			//!< アイテムリスト
	/*========================*
	 *			プロパティ	  *
	 *========================*/
	public System.Action TriggerReachingTopEdge
	{
		set { m_triggerReachingTopEdge = value; }
	}
	public System.Action TriggerReachingBottomEdge
	{
		set { m_triggerReachingBottomEdge = value; }
	}
	/// <summary>
	/// リストの初期化
	/// </summary>
	public void Initialize()
	{
		if(!m_finishInitialize)
		{
			m_itemList = new List<GameObject>();

			// リスト
			m_displayGrid = Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);

			// カメラの初期位置を保存
			m_cameraInitPos = m_draggableCamera.transform.localPosition;
			m_cameraInitPos2 = m_cameraInitPos;
			m_finishInitialize = true;
		}
	}

    /// <summary>
    /// アイテムリストの数を返す
    /// </summary>
    /// <returns></returns>
    public int ListCount()
    {
        if (m_itemList != null) {
            return m_itemList.Count;
        }
        return 0;
    }

	/// <summary>
	/// ループの有効無効設定
	/// </summary>
	/// <param name="enable">true:有効 false:無効</param>
	public void EnableLoop(bool enable)
	{
		m_enableLoop = enable;
	}

	/// <summary>
	/// リストの有効無効を設定
	/// </summary>
	/// <param name="enable">有効にするか</param>
	public void Enable(bool enable)
	{
		// Turning off both the UICamera and the Camera stops input handling and rendering for the
		// list.
		UICamera cam = m_draggableCamera.gameObject.GetComponent<UICamera>();
		cam.enabled = enable;

		Camera renderCamera = m_draggableCamera.gameObject.GetComponent<Camera>();
		renderCamera.enabled = enable;

		m_enable = enable;
	}
    /// <summary>
    /// リストの更新
    /// </summary>
    public void UpdateGrid()
    {
		// Reposition lays out the children first, so the bounds computed next match the new
		// layout.
		m_displayGrid.sorted = true;
        m_displayGrid.Reposition();

		// 表示アイテムの範囲を更新する
		m_bounds = NGUIMath.CalculateAbsoluteWidgetBounds(m_draggableCamera.rootForBounds);
    }

	/// <summary>
	/// ドラッグするカメラをリスト上端にセット
	/// </summary>
	public void SetPositionTopEdge()
	{
		float posX = m_draggableCamera.transform.position.x;
		// The camera is placed 0.5 inside the top bound. For example, with max.y 10 the camera
		// goes to 9.5, and CheckReachingEdge's strict test 9.5 < 9.5 is false, so this position
		// counts as Default.
		float posY = m_bounds.max.y - 0.5f;
		float posZ = m_draggableCamera.transform.position.z;
		m_draggableCamera.transform.position = new Vector3(posX, posY, posZ);
	}

	/// <summary>
	/// ドラッグするカメラをリスト下端にセット
	/// </summary>
	public void SetPositionBottomEdge()
	{
		float posX = m_draggableCamera.transform.position.x;
		// This mirrors the top case. With min.y 2 the camera goes to 2.5, and 2.5 > 2.5 is false,
		// so the position is not treated as the bottom edge.
		float posY = m_bounds.min.y + 0.5f;
		float posZ = m_draggableCamera.transform.position.z;
		m_draggableCamera.transform.position = new Vector3(posX, posY, posZ);
	}

	/// <summary>
	/// リストに項目を追加
	/// </summary>
	/// <param name="listItem">リスト項目</param>
	public GameObject AddListItem(GameObject listItem)
	{
		// Instantiates a copy of the given object as a child of this object.
		GameObject newItem = NGUITools.AddChild(gameObject, listItem);
        UIDragCamera uiDragCamera = newItem.GetComponent<UIDragCamera>();
        // Items without a UIDragCamera are still added; they simply do not drive the camera.
        if(null != uiDragCamera) {
			uiDragCamera.draggableCamera = m_draggableCamera;
        }
        // The name comes from the count at the time of adding. For example, with 7 items the new
        // item is named "item_0007".
        newItem.name = string.Format("{0}_{1:D4}", "item", m_itemList.Count);
        m_itemList.Add(newItem);

		// サイズを再計算
		UpdateGrid();
		return newItem;
	}

	/// <summary>
	/// アイテムをリストから削除
	/// </summary>
	/// <param name="listItem">削除アイテム</param>
	public void RemoveListItem(GameObject listItem)
	{
		if(null != listItem) {
			// An object that is not in the list is still destroyed, and Remove then has no effect.
			// The grid is not laid out again here.
			NGUITools.Destroy(listItem);
			m_itemList.Remove(listItem);
		}
	}

	/// <summary>
	/// アイテムをリストから削除
	/// </summary>
	/// <param name="index">リストインデックス</param>
	public void RemoveListItem(int index)
	{
		GameObject listItem = GetListItem(index);
		RemoveListItem(listItem);
	}

	/// <summary>
	/// リスト項目を取得
	/// </summary>
	/// <param name="index">リスト内のインデックス</param>
	public GameObject GetListItem(int index)
	{
		// An out-of-range index returns null, so RemoveListItem(int) does nothing for it.
		if(0 <= index && m_itemList.Count > index) {
            return m_itemList[index];
        }
		return null;
	}


	/*======================*
	 * 			標準		*
	 *======================*/
	// Use this for initialization
	void Start ()
	{
		Initialize();
	}

	void OnEnable ()
    {
	}
	
	/// <summary>
	/// The camera returns to the top edge, so the list starts from its top when shown again.
	/// </summary>
	void OnDisable ()
    {
		// カメラの位置をリスト上端にリセット
		ResetDragCameraPos();
	}


	void Update()
	{
		if(!m_enable) {
			return;
		}

		// 状態
		emState newState = CheckReachingEdge();
		
		// 状態が異なるなら
		if(m_state != newState) {
			// ToTopイベント
			if(newState == emState.TopEdge){
				// リスト上端到達コールバック
				if(m_triggerReachingTopEdge != null) {
					m_triggerReachingTopEdge();
				}

				// After the jump, the camera sits exactly at the bottom inset, which
				// CheckReachingEdge reads as Default. This keeps the bottom callback from firing
				// at once.
				if(m_enableLoop) {
					SetPositionBottomEdge();
				}
			}
			// ToBottomイベント
			else if(newState == emState.BottomEdge) {
				// リスト下端到達コールバック
				if(m_triggerReachingBottomEdge != null) {
					m_triggerReachingBottomEdge();
				}

				if(m_enableLoop) {
					SetPositionTopEdge();
				}
			}

			// 現在の状態を更新
			m_state = newState;
		}
	}

	/// <summary>
	/// ドラッグカメラをリスト上端にセット
	/// </summary>
	void ResetDragCameraPos()
	{
		SetPositionTopEdge();
	}

	/// <summary>
	/// リストの端に到達しているか確認
	/// </summary>
	emState CheckReachingEdge()
	{
		// 現在の状態
		emState newState = emState.Default;

		// オフセットを取得
		Vector3 constraint = CalculateConstrainOffset();
		
		// 制限オフセットの長さが0より大きいなら
		if(constraint.magnitude > 0f) {
			// リスト項目の 上端・下端 と比較
			if(m_bounds.max.y - 0.5f < m_draggableCamera.transform.position.y) {
				// 上端到達
				newState = emState.TopEdge;
			}
			else if(m_bounds.min.y + 0.5f > m_draggableCamera.transform.position.y) {
				// 下端到達
				newState = emState.BottomEdge;
			}
		}
		
		// 現在の状態を返す
		return newState;
	}

	/// <summary>
	/// 制限オフセットを計算する
	/// </summary>
	Vector3 CalculateConstrainOffset()
	{
		// nullなら処理なし
		if( (null == m_draggableCamera.rootForBounds)
		 || (0 == m_draggableCamera.rootForBounds.childCount) ) {
			// Returns early and leaves m_bounds unchanged.
			return Vector3.zero;
		}
		
		// Boundsを作成
		m_bounds = NGUIMath.CalculateAbsoluteWidgetBounds(m_draggableCamera.rootForBounds);
		
		// パネルのスクリーン座標の左下と右上取得
		Camera cam = m_draggableCamera.camera;
		// cam.rect is a normalized viewport. For example, an xMin of 0.25 on an 800-pixel-wide
		// screen gives a pixel x of 200.
		Vector3 panelSP1 = new Vector3(cam.rect.xMin*Screen.width, cam.rect.yMin*Screen.height, 0.0f);
		Vector3 panelSP2 = new Vector3(cam.rect.xMax*Screen.width, cam.rect.yMax*Screen.height, 0.0f);
		
		// スクリーン座標をワールド座標に変換
		panelSP1 = cam.ScreenToWorldPoint(panelSP1);
		panelSP2 = cam.ScreenToWorldPoint(panelSP2);
		
		// Scroll Viewとはminとmaxが逆になるので、制限範囲再計算
		Vector2 tempMin = new Vector2(m_bounds.min.x, m_bounds.min.y);
		Vector2 tempMax = new Vector2(m_bounds.max.x, m_bounds.max.y);
		
		// 制限オフセット
		return NGUIMath.ConstrainRect(tempMin, tempMax, panelSP1, panelSP2);
	}
}
