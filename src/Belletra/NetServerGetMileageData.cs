/*
 * Fetches the mileage screen state from "Game/getMileageData", which takes no request parameters,
 * and stores the parsed reply in resultMileageState. Emulation does nothing, so in that mode
 * resultMileageState stays null unless a real reply set it earlier. GenerateRequest raises a
 * "ServerGetMileageData" event with no arguments.
 */
namespace Belletra
{
	/// <summary>
	/// マイレージ画面状態の取得
	/// </summary>
	public class NetServerGetMileageData : NetBase
	{
		//------------------------------------------------------------------------------
		// パブリック関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerGetMileageData()
		{
		}



		/// <summary>
		/// リクエスト処理
		/// </summary>
		protected override void DoRequest()
		{
			SetAction( "Game/getMileageData" );
		}


		/// <summary>
		/// 送信成功処理
		/// </summary>
		/// <param name="jdata"/>結果JSONデータ</param>
		protected override void DoDidSuccess( LitJson.JsonData jdata )
		{
			// レスポンスパラメータの取得
			this.GetResponse_MileageState( jdata );
		}


		/// <summary>
		/// 送信成功時のエミュレーション処理
		/// </summary>
		protected override void DoDidSuccessEmulation()
		{
		}

		/// <summary>
		/// リクエスト発行
		/// </summary>
		public override void GenerateRequest()
		{
			// イベントを発生させる
			EventDispatch.GenerateEvent( "ServerGetMileageData" );
		}


		//------------------------------------------------------------------------------
		// パブリックプロパティ
		//------------------------------------------------------------------------------
		public ServerMileageState resultMileageState
		{
			get;
			private set;
		}


		//------------------------------------------------------------------------------
		// プライベート関数
		//------------------------------------------------------------------------------
		private void GetResponse_MileageState( LitJson.JsonData jdata )
		{
			// The whole reply object is parsed, with string.Empty as the key, rather than a named
			// child such as "playerState".
			this.resultMileageState = NetUtil.AnalyzeMileageStateJson( jdata, string.Empty );
		}
	}
}
