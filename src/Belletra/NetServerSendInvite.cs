/*
 * Records a friend invite by sending the friend id to "Friend/sendInvite", and keeps the player
 * state and incentive present states that come back. DoRequest sets the action and writes
 * "friendId". DoDidSuccess parses "playerState" first and then each element of the "incentive"
 * array into a new list. Emulation only takes ServerInterface.PlayerState and calls
 * RefreshFakeState on it. GenerateRequest raises a "ServerSendInvite" event with the id.
 */
using System.Collections.Generic;

namespace Belletra
{
	/// <summary>
	/// フレンド招待記録
	/// </summary>
	public class NetServerSendInvite : NetBase
	{
		//------------------------------------------------------------------------------
		// パブリック関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerSendInvite()
			: this( string.Empty )
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="friendId"/>friendの(コード)</param>
		public NetServerSendInvite( string friendId )
		{
			// リクエストパラメータの設定
			this.paramFriendId = friendId;
		}


		/// <summary>
		/// リクエスト処理
		/// </summary>
		protected override void DoRequest()
		{
			SetAction( "Friend/sendInvite" );
			SetParameter();
		}

		/// <summary>
		/// 送信成功処理
		/// </summary>
		/// <param name="jdata"/>結果JSONデータ</param>
		protected override void DoDidSuccess( LitJson.JsonData jdata )
		{
			// レスポンスパラメータの取得
			GetResponse_PlayerState( jdata );
			GetResponse_IncentiveItemStateList( jdata );
		}

		/// <summary>
		/// 送信成功時のエミュレーション処理
		/// </summary>
		protected override void DoDidSuccessEmulation()
		{
			// とりあえず現在のメモリ上の情報を返しておく
			this.resultPlayerState = ServerInterface.PlayerState;

			// Emulation leaves the incentive list as it was, so resultIncentiveItemStates is 0
			// unless an earlier real reply filled it.
			this.resultPlayerState.RefreshFakeState();
		}


		/// <summary>
		/// リクエスト発行
		/// </summary>
		public override void GenerateRequest()
		{
			// イベントを発生させる
			EventDispatch.GenerateEvent( "ServerSendInvite", this.paramFriendId );
		}


		//------------------------------------------------------------------------------
		// パブリックプロパティ
		//------------------------------------------------------------------------------
		public string paramFriendId
		{
			get;
			set;
		}

		public ServerPlayerState resultPlayerState
		{
			get;
			private set;
		}


		public int resultIncentiveItemStates
		{
			get{ return ( this.resultIncentiveItemStateList != null ) ? this.resultIncentiveItemStateList.Count : 0; }
		}


		//------------------------------------------------------------------------------
		// プライベート変数
		//------------------------------------------------------------------------------
		private List<ServerPresentState> resultIncentiveItemStateList
		{
			get;
			set;
		}

		public ServerPresentState GetResultIncentiveItemState( int index )
		{
			// Null for a negative index, one at or past the end, or any index before a list
			// exists.
			return ( ( 0 <= index && this.resultIncentiveItemStates > index ) ? this.resultIncentiveItemStateList[ index ] : null );
		}


		//------------------------------------------------------------------------------
		// プライベート関数
		//------------------------------------------------------------------------------
		private void SetParameter()
		{
			// The id is written under "friendId"; a default instance carries string.Empty.
			this.WriteActionParamValue( "friendId"	, this.paramFriendId );
		}

		private void GetResponse_PlayerState( LitJson.JsonData jdata )
		{
			this.resultPlayerState = NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
		}

		private void GetResponse_IncentiveItemStateList( LitJson.JsonData jdata )
		{
			this.resultIncentiveItemStateList = new List<ServerPresentState>();

			// Elements are indexed straight from the array NetUtil returns and each is parsed as a
			// ServerPresentState, so the reply's order is kept for GetResultIncentiveItemState.
			LitJson.JsonData groupdata = NetUtil.GetJsonArray( jdata, "incentive" );
			int numPresentState = groupdata.Count;
			for( int i = 0; i < numPresentState; ++i )
			{
				LitJson.JsonData jdataPresentState			= groupdata[i];
				ServerPresentState presentState             = NetUtil.AnalyzePresentStateJson(jdataPresentState, string.Empty);

				this.resultIncentiveItemStateList.Add( presentState );
			}
		}
	}
}
