using UnityEngine;

/// <summary>
/// One of the 3x3 chips of a mileage map: a picture of the land with a road over its 3x3 cells.
/// The road pattern (the database's road_pattern table, 0 is a wall) says which cells the route
/// may take; m_mapPoint holds where each cell stands, in the same upper-left-first order. The
/// picture is the art of the location's land, downloaded; the chip is active once it has come.
/// </summary>
public class MenuMileageMapChip : MonoBehaviour
{
	public const int PointNum = 9;
	private const int TextureIdType = 51;					// DLCManager's TEX_MILEAGE_ROAD_D6 art

	//
	//	メンバ
	//
	[SerializeField]
	private UITexture m_texture = null;						// 土地の絵
	[SerializeField]
	private GameObject[] m_mapPoint = new GameObject[PointNum];	// 各マスの位置

	private int[] m_mapPointData = new int[PointNum];		// 各マスの道（0は壁）
	private bool m_isActive = false;

	public GameObject[] mapPoint
	{
		get { return m_mapPoint; }
	}

	public int[] mapPointData
	{
		get { return m_mapPointData; }
	}

	public bool IsActive
	{
		get { return m_isActive; }
	}

	//=====================================================================
	// パブリック
	//=====================================================================

	// 初期化: 場所と土地の絵、道のパターン
	public void Init(int location, int land, int index)
	{
		Belletra.DbRoadPatternInfo pattern = Belletra.DbManager.Instance.GetDbCtrRoadPattern().GetDbRoadPatternInfoById(index);
		m_mapPointData = (pattern != null) ? (int[])pattern.array.Clone() : new int[PointNum];

		// 土地の絵の id: 場所ごとに百まで
		int id = Belletra.Constants.MakeId(TextureIdType, location * 100 + land);
		m_isActive = false;
		string key = Belletra.DLCManager.Instance.Load(id, DidLoadTexture, DidFailTexture);
		MenuMileageWindow.AddTextureKey(id, key);
	}

	// クリア
	public void Clear()
	{
		m_mapPointData = new int[PointNum];
		m_isActive = false;
		if (m_texture != null)
		{
			m_texture.mainTexture = null;
		}
	}

	//=====================================================================
	// プライベート
	//=====================================================================

	private void DidLoadTexture(Belletra.AssetBundleResult result)
	{
		if (m_texture != null)
		{
			m_texture.mainTexture = result.Texture;
		}
		m_isActive = true;
	}

	// 絵が無くても道は出す
	private void DidFailTexture(Belletra.AssetBundleResult result)
	{
		m_isActive = true;
	}
}
