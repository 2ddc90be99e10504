/*
 * Requests a page of the friend list from "Friend/getFriendsList" and keeps the parsed reply:
 * friend entries, the total of invited friends, the item incentive list and the last offset.
 * DoRequest sends "first" and "count" only when both are 0 or more, so the default (-1, -1)
 * instance asks without paging values. DoDidSuccess parses the three parts in turn, each replacing
 * its field. Emulation builds dummy entries instead, and callers read results through counts and
 * index getters that return null when out of range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// フレンドリスト取得
	/// </summary>
	public class NetServerGetFriendsList : NetBase
	{
		//------------------------------------------------------------------------------
		// パブリック関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerGetFriendsList()
			: this( -1, -1 )
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerGetFriendsList( int first, int count )
		{
			// リクエストパラメータの設定
			this.paramFirst = first;
			this.paramCount = count;
		}



		/// <summary>
		/// リクエスト処理
		/// </summary>
		protected override void DoRequest()
		{
			SetAction( "Friend/getFriendsList" );
			SetParameter();
		}

		/// <summary>
		/// 送信成功処理
		/// </summary>
		/// <param name="jdata"/>結果JSONデータ</param>
		protected override void DoDidSuccess( LitJson.JsonData jdata )
		{
			// レスポンスパラメータの取得
			GetResponse_FriendList( jdata );
			GetResponse_InvitedTotalFriends( jdata );
			GetResponse_IncentiveList( jdata );
		}

		/// <summary>
		/// 送信成功時のエミュレーション処理
		/// </summary>
		protected override void DoDidSuccessEmulation()
		{
			// ダミーのリストを作成する

			this.resultFriendEntriesList = new List<ServerFriendEntry>( Mathf.Max( 0, this.paramCount ) );

			// Dummy indexes run from paramFirst to paramFirst + paramCount - 1, capped below 125;
			// first 120 and count 10 give 120 to 124, five entries. With the default -1, -1, last
			// is -2, so the list stays empty.
			int last = this.paramFirst + this.paramCount;
			for( int i = this.paramFirst; i < 125 && i < last; ++i )
			{
				ServerFriendEntry entry = new ServerFriendEntry();

				// The name and id are both the zero-padded index, so i = 7 gives "Belletra_0007".
				entry.m_name = "Belletra_" + string.Format( "{0:D4}", i );
				entry.m_hspId = "Belletra_" + string.Format( "{0:D4}", i );
				this.resultFriendEntriesList.Add( entry );
			}

			// Emulation reports no invited friends and an empty incentive list, so
			// resultIncentives is 0.
			this.resultInvitedTotalFriends = 0;

			this.resultIncentiveList = new List<ServerItemIncentiveState>();
		}


		/// <summary>
		/// リクエスト発行
		/// </summary>
		public override void GenerateRequest()
		{
			// イベントを発生させる
			EventDispatch.GenerateEvent( "ServerGetFriendsList", this.paramFirst, this.paramCount );
		}


		//------------------------------------------------------------------------------
		// パブリックプロパティ
		//------------------------------------------------------------------------------
		public int paramFirst
		{
			get;
			set;
		}

		public int paramCount
		{
			get;
			set;
		}

		public int resultInvitedTotalFriends
		{
			get;
			private set;
		}

		/// <summary>
		/// Set from "lastOffset" only by a real reply; emulation leaves it as it was.
		/// </summary>
		public int resultLastOffset
		{
			get;
			private set;
		}

		public int resultFriends
		{
			get{ return ( this.resultFriendEntriesList != null ) ? this.resultFriendEntriesList.Count : 0; }
		}

		public int resultIncentives
		{
			get{ return ( this.resultIncentiveList != null ) ? this.resultIncentiveList.Count : 0; }
		}


		//------------------------------------------------------------------------------
		// プライベート変数
		//------------------------------------------------------------------------------
		private List<ServerFriendEntry> resultFriendEntriesList
		{
			get;
			set;
		}

		public ServerFriendEntry GetResultFriendEntry( int index )
		{
			// Returns null for a negative index or one at or past the count, which is 0 before any
			// list exists.
			return ( ( 0 <= index && this.resultFriends > index ) ? this.resultFriendEntriesList[ index ] : null );
		}


		private List<ServerItemIncentiveState> resultIncentiveList
		{
			get;
			set;
		}

		public ServerItemIncentiveState GetResultIncentiveState( int index )
		{
			return ( ( 0 <= index && this.resultIncentives > index ) ? this.resultIncentiveList[ index ] : null );
		}


		//------------------------------------------------------------------------------
		// プライベート関数
		//------------------------------------------------------------------------------
		private void SetParameter()
		{
			// First 0 with count 20 sends both keys; if either value is negative, neither key is
			// sent.
			if( -1 < paramFirst && -1 < paramCount )
			{
				this.WriteActionParamValue( "first", this.paramFirst );
				this.WriteActionParamValue( "count", this.paramCount );
			}
		}

		private void GetResponse_FriendList( LitJson.JsonData jdata )
		{
			this.resultFriendEntriesList = new List<ServerFriendEntry>();

			// The list is replaced before parsing, so a second success drops the entries of an
			// earlier reply rather than appending to them.
			int count = NetUtil.GetJsonArray( jdata, "friendList" ).Count;

			for( int i = 0; i < count; ++i )
			{
				LitJson.JsonData info = NetUtil.GetJsonArrayObject( jdata, "friendList", i );

				ServerFriendEntry entry = NetUtil.AnalyzeFriendEntryJson( info, string.Empty );
				this.resultFriendEntriesList.Add( entry );
			}


			this.resultLastOffset = NetUtil.GetJsonInt( jdata, "lastOffset" );
		}

		private void GetResponse_IncentiveList( LitJson.JsonData jdata )
		{
			this.resultIncentiveList = new List<ServerItemIncentiveState>();

			// Incentive states are parsed in array order, so GetResultIncentiveState(i) matches
			// the i-th element of the reply.
			int count = NetUtil.GetJsonArray( jdata, "incentivList" ).Count;

			for( int i = 0; i < count; ++i )
			{
				LitJson.JsonData info = NetUtil.GetJsonArrayObject( jdata, "incentivList", i );

				ServerItemIncentiveState itemincentivestate = NetUtil.AnalyzeItemIncentiveStateJson( info, string.Empty );
				this.resultIncentiveList.Add( itemincentivestate );
			}
		}

		private void GetResponse_InvitedTotalFriends( LitJson.JsonData jdata )
		{
			this.resultInvitedTotalFriends = NetUtil.GetJsonInt( jdata, "totalInviteFriends" );
		}
	}
}
