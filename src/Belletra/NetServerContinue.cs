/*
 * Sends a continue request to "Game/continue" with the client's continue count, and exposes the
 * player state that comes back. DoRequest sets the action and writes "continueCnt". DoDidSuccess
 * parses the "playerState" object of the reply into resultPlayerState. When emulating,
 * DoDidSuccessEmulation works on ServerInterface.PlayerState instead: it spends one energy, resets
 * the used-continue count and restarts the energy timer if it is due, or sets NotEnoughEnergy when
 * no energy is left.
 */
namespace Belletra
{
	/// <summary>
	/// コンティニュー
	/// </summary>
	public class NetServerContinue: NetBase
	{
		//------------------------------------------------------------------------------
		// パブリック関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerContinue()
			: this( 0 )
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="continueCnt"/>クライアント側でのコンティニュー回数</param>
		public NetServerContinue( int continueCnt )
		{
			// リクエストパラメータの設定
			this.paramContinueCnt = continueCnt;
		}


		/// <summary>
		/// リクエスト発行
		/// </summary>
		public override void GenerateRequest()
		{
			// イベントを発生させる
			EventDispatch.GenerateEvent( "ServerContinue", this.paramContinueCnt );
		}


		//------------------------------------------------------------------------------
		// パブリックプロパティ
		//------------------------------------------------------------------------------
		public int paramContinueCnt
		{
			get;
			set;
		}

		public ServerPlayerState resultPlayerState
		{
			get;
			private set;
		}


		//------------------------------------------------------------------------------
		// プロテクト関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// リクエスト処理
		/// </summary>
		protected override void DoRequest()
		{
			SetAction( "Game/continue" );
			SetParameter_ContinueCount();
		}


		/// <summary>
		/// 送信成功処理
		/// </summary>
		/// <param name="jdata"/>結果JSONデータ</param>
		protected override void DoDidSuccess( LitJson.JsonData jdata )
		{
			// レスポンスパラメータの取得
			GetResponse_PlayerState( jdata );
		}


		/// <summary>
		/// 送信成功時のエミュレーション処理
		/// </summary>
		protected override void DoDidSuccessEmulation()
		{
			// とりあえず現在のメモリ上の情報を返しておく
			resultPlayerState = ServerInterface.PlayerState;

			resultPlayerState.RefreshFakeState();

			// With no energy the status becomes NotEnoughEnergy and the method returns before
			// energy or the continue count is touched, though RefreshFakeState has already run.
			if( resultPlayerState.m_numEnergy < 1 )
			{
				resultStCd = ServerInterface.StatusCode.NotEnoughEnergy;
				return;
			}

			// エナジーを減らして、コンティニュー回数をリセットする
			this.resultPlayerState.m_numEnergy--;

			this.resultPlayerState.m_numContinuesUsed = 0;

			System.DateTime now	= DCTime.GetCurrentTime();
			// The renewal time moves only when it is already due: with a refresh time of 10
			// minutes and a renewal time in the past, it becomes now plus 10 minutes, while a
			// renewal still pending is left alone.
			if( this.resultPlayerState.m_energyRenewsAt <= now )
			{
				this.resultPlayerState.m_energyRenewsAt	= now + this.resultPlayerState.m_energyRefreshTime;
			}
		}


		//------------------------------------------------------------------------------
		// プライベート関数
		//------------------------------------------------------------------------------
		private void GetResponse_PlayerState( LitJson.JsonData jdata )
		{
			// Only the "playerState" child of the reply is parsed; GenerateRequest, by contrast,
			// just raises a "ServerContinue" event with the count.
			this.resultPlayerState = NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
		}


		//------------------------------------------------------------------------------
		// リクエストパラメータ関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンティニュー回数設定
		/// </summary>
		void SetParameter_ContinueCount()
		{
			this.WriteActionParamValue( "continueCnt", this.paramContinueCnt );
		}
	}
}
