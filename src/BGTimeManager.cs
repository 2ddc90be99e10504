using UnityEngine;
using System.Collections;

/// <summary>
///  時間帯により背景の見た目が変わるマネージャ
///  時間帯によるパターン（色も含めて）は4つ
/// </summary>
public class BGTimeManager : MonoBehaviour
{
	/// <summary>
	/// Colour arrays set in the inspector need at least this many entries, since they are indexed
	/// by m_timeIndex from 0 to 3.
	/// </summary>
	const int PATTERN_COUNT = 4;		//< 時間帯のパターン数
	//------------------------------------------------
	// .Inspectorからセットするもの
	//------------------------------------------------
	[SerializeField]										// 空のマテリアル
	private Material m_skydomeMat;							// 空のマテリアル

	[SerializeField]										// 水平線のマテリアル
	private Material m_horizonMat;							// 水平線のマテリアル

	[SerializeField]										// 水平線の色
	private Color[] m_horizonCols;							// 水平線の色

	[SerializeField]										// 遠景のマテリアル
	private Material m_scenicsMat;							// 遠景のマテリアル

	[SerializeField]										// 遠景の色
	private Color[] m_scenicsCols;							// 遠景の色

	[SerializeField]										// 地表の色
	private Color[] m_surfaceCols;							// 地表の色

	[SerializeField]										// サンゴのマテリアル
	private Material m_coralMat;							// サンゴのマテリアル

	[SerializeField]										// サンゴの色
	private Color[] m_coralCols;							// サンゴの色

	[SerializeField]										// 太陽のライト
	private Light m_sunLight;								// 太陽のライト

	[SerializeField]										// 太陽の色
	private Color[] m_sunCols;								// 太陽の色

	[SerializeField]										// 何回Springが通ったら切り替えるか
	private int m_waitTime;									// 何回Springが通ったら切り替えるか

	//------------------------------------------------
	// ローカル変数
	//------------------------------------------------
	private int m_waitCount;								// 待ち回数
	/// <summary>
	/// Current pattern index, 0 to PATTERN_COUNT-1.
	/// </summary>
	private int m_timeIndex;								// 時間帯のインデント

	// 次のスカイドームのテクスチャ
	private Texture m_nextSkydomeTex;

	// 次の遠景のテクスチャ
	private Texture m_nextScenicsTex;

	// 次のサンゴのテクスチャ
	private Texture m_nextCoralTex;

	//------------------------------------------------
	//. 静的変数
	//------------------------------------------------
	public static BGTimeManager m_instance = null;			// インスタンス

	public static int CurrentTime
	{
		// Throws before any instance has run Start, since m_instance is still null.
		get { return m_instance.m_timeIndex; }
	}

	/// <summary>
	///	scriptがアクティブになった際に呼ばれる関数
	/// </summary>
	void Start()
	{
		// インスタンスをセットする
		m_instance = this;

		// SpringのイベントをもらってくるためにEventDispatchへの登録
		EventDispatch.RegisterInterest( "OnSpringStart", this );

		//Trackを増やすごとに、Pieceのマテリアルのパラメータをセットする
		EventDispatch.RegisterInterest( "TrackMergeEnd", this );

		//FocusOutした時に値をリセットする為の登録
		EventDispatch.RegisterInterest( "OnGameReset", this );
		//リトライ、タイトルに戻れるボタンを押した際に値をリセットするための登録
		EventDispatch.RegisterInterest( "OnLoadFadeOutEnd", this );

		// 時間帯インデントをセットし、待ちカウントをリセット
		m_instance.m_timeIndex = 0;
		// The next textures start as pattern 01 but are not applied here; UpdateTex runs only on
		// Reset or after a pattern change.
		m_waitCount = 0;

		// 最初に時間帯のテクスチャをロードしておく
		LoadDefaultTexture();
	}

	// 値をリセットする
	public void Reset()
	{
		// 時間帯インデントをセットし、待ちカウントをリセット
		m_timeIndex = 0;
		m_waitCount = 0;
		
		// 最初に時間帯のテクスチャをロードしておく
		LoadDefaultTexture();
		// Applies pattern 01 at once and starts preloading pattern 02.
		UpdateTex();
	}

	// リセットイベント
	void Event_OnGameReset()
	{
		Reset();
	}

	// リセットイベント（こっちはFadeOut中に処理を行わないと、黒いところに変化が見えてしまう）
	void Event_OnLoadFadeOutEnd()
	{
		Reset();
	}

	/// <summary>
	///  Springで呼ばれるイベント関数
	/// </summary>
	void Event_OnSpringStart( SpringTV.Type springType )
	{
		// １回通るごとに待ちカウントをあげる
		++m_waitCount;

		// もし待ちカウントが待ち回数に達したら
		if ( m_waitCount >= m_waitTime )
		{
			// 待ちカウントをリセット
			m_waitCount = 0;

			// 時間帯インデントをインクリメント
			m_timeIndex = ++m_timeIndex % PATTERN_COUNT;

			// スカイドームのテクスチャをセットし直す
			UpdateTex();

			// Told the new pattern index after the textures are swapped.
			PowerUps.Update( m_timeIndex );

			// Golden状態を解除する 
			RunModifierStorage.ResetGoldenEnemies();
		}
	}

	/// <summary>
	///  Trackが作られた際に呼ばれるイベント関数
	/// </summary>
	void Event_TrackMergeEnd()
	{
		// プールされたピースのマテリアルのパラメータを今の時間に対応した物に変える
		GameObject pieces = GameObject.Find( "Pieces" );
		// Needs an object named "Pieces" in the scene; without it Find returns null and this line
		// throws.
		Renderer[] renderers = pieces.GetComponentsInChildren<Renderer>();

		// プールされたピースをすべて舐める
		for( int i = 0; i < renderers.Length; ++i )
		{
			// すべてのマテリアルを舐める
			Material[] mats = renderers[ i ].sharedMaterials;
			// Changes sharedMaterials, so every renderer that uses the same material changes too.
			for ( int j = 0; j < mats.Length; ++j )
			{
				// マテリアルがnullならContinue
				if( mats[j] == null )
					continue;

				// 波打ち際のマテリアルを管理する
				if( mats[ j ].name.Contains( "water_underside" ) == true )
				{
					// 波打ち際の波下のメインカラーをセット
					mats[j].SetColor( "_MainColor", m_surfaceCols[ m_timeIndex ] );
				}

				// 波入り口付近のビーチのマテリアルを管理する
				if( mats[ j ].name.Contains( "ssh_beach_combined_01_d_ref" ) == true )
				{
					// 波入り口付近のビーチの色をセット
					mats[j].SetColor( "_Color1", m_surfaceCols[ m_timeIndex ] );
				}
				
			}
		}
	}

	/// <summary>
	///  テクスチャを更新させる
	/// </summary>
	void UpdateTex()
	{
		// スカイドームの空が存在していたら
		if( m_skydomeMat != null )
		{
			//前のテクスチャの解放
			Resources.UnloadAsset( m_skydomeMat.GetTexture( "_MainTex" ) );
			// スカイドームの空であるテクスチャをセットする
			m_skydomeMat.SetTexture( "_MainTex", m_nextSkydomeTex );
		}

		// 遠景のテクスチャが存在していたら
		if( m_scenicsMat != null )
		{
			//前のテクスチャの解放
			Resources.UnloadAsset( m_scenicsMat.GetTexture( "_MainTex" ) );
			// 遠景のテクスチャをセットする
			m_scenicsMat.SetTexture( "_MainTex", m_nextScenicsTex );

			// 遠景の色をセットする
			m_scenicsMat.SetColor( "_Color", m_scenicsCols[ m_timeIndex ] );
		}

		// サンゴのテクスチャが存在していたら
		if( m_coralMat != null )
		{
			//前のテクスチャの解放
			Resources.UnloadAsset( m_coralMat.GetTexture( "_MainTex" ) );
			// サンゴのテクスチャをセットする
			m_coralMat.SetTexture( "_MainTex", m_nextCoralTex );

			// サンゴの色をセットする
			m_coralMat.SetColor( "_Color", m_coralCols[ m_timeIndex ] );
		}

		// reefが存在していたら
		if( BuildReef.m_instance != null )
		{
			// reefのマテリアルをセット
			BuildReef.m_instance.UpdateMaterial();
		}

		// 水平線が存在していたら
		if( m_horizonMat != null )
		{
			// 水平線の色をセットする
			m_horizonMat.SetColor( "_Color", m_horizonCols[ m_timeIndex ] );
		}

		// 太陽のライトが存在していたら
		if( m_sunLight != null )
		{
			// 太陽光の色をセットする
			m_sunLight.color = m_sunCols[ m_timeIndex ];
		}

		// 他の時間帯のテクスチャをロードしておく
		StartCoroutine( LoadNextTexture() );
	}

	/// <summary>
	///  デフォルトのテクスチャのロード
	/// </summary>
	void LoadDefaultTexture()
	{
		// スカイドームの空のテクスチャをロード
		m_nextSkydomeTex = Resources.Load( "BGTex/ssh_skydome_01", typeof( Texture ) ) as Texture;

		// 遠景のテクスチャをロード
		m_nextScenicsTex = Resources.Load( "BGTex/ssh_distant_scenics_01", typeof( Texture ) ) as Texture;

		// サンゴのテクスチャをロード
		m_nextCoralTex = Resources.Load( "BGTex/ssh_coral_01", typeof( Texture ) ) as Texture;
	}

	/// <summary>
	///  次のテクスチャのロード
	/// </summary>
	IEnumerator LoadNextTexture()
	{
		// スカイドームの空のテクスチャをロード
		m_nextSkydomeTex = Resources.Load( "BGTex/ssh_skydome_" + (((m_timeIndex + 1) % PATTERN_COUNT ) + 1).ToString( "d2" ), typeof( Texture ) ) as Texture;

		// 遠景のテクスチャをロード
		m_nextScenicsTex = Resources.Load( "BGTex/ssh_distant_scenics_" + (((m_timeIndex + 1) % PATTERN_COUNT ) + 1).ToString( "d2" ), typeof( Texture ) ) as Texture;

		// サンゴのテクスチャをロード
		m_nextCoralTex = Resources.Load( "BGTex/ssh_coral_" + (((m_timeIndex + 1) % PATTERN_COUNT ) + 1).ToString( "d2" ), typeof( Texture ) ) as Texture;

		// All three loads run synchronously before this yield, so the next textures are ready as
		// soon as UpdateTex returns. For index 3 the next file is (3+1)%4+1 = 1, so "_01".
		yield return null;
	}
}
