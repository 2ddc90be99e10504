/*
 * Requests a page of the in-game friend list from "Friend/getGameFriendsList" and keeps the parsed
 * entries and the last offset. DoRequest always writes "first" and "count", so the default
 * instance sends 0 and 0. DoDidSuccess replaces the list with the parsed "friendList" entries;
 * emulation instead builds dummy entries and records the current Unix time as the last server
 * time. Results are read through resultGameFriends and GetResultGameFriendEntry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// フレンドリスト取得
	/// </summary>
	public class NetServerGetGameFriendsList : NetBase
	{
		//------------------------------------------------------------------------------
		// パブリック関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerGetGameFriendsList()
			: this( 0, 0 )
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerGetGameFriendsList(int first, int count)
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
			this.SetAction( "Friend/getGameFriendsList" );
			this.SetParameter();
		}


		/// <summary>
		/// 送信成功処理
		/// </summary>
		/// <param name="jdata"/>結果JSONデータ</param>
		protected override void DoDidSuccess( LitJson.JsonData jdata )
		{
			// レスポンスパラメータの取得
			this.GetResponse_FriendList( jdata );
		}

		/// <summary>
		/// 送信成功時のエミュレーション処理
		/// </summary>
		protected override void DoDidSuccessEmulation()
		{
			// ダミーのリストを作成する

			this.resultGameFriendEntriesList = new List<ServerGameFriendEntry>( this.paramCount );

			// The shared BelletraComponents instance gets the current Unix time as its last server
			// time before any dummy entry is built.
			BelletraComponents.Instance.LastNetServerTime = Utility.GetCurrentUnixTime();

			int last = this.paramFirst + this.paramCount;
			// Dummy indexes run from paramFirst to paramFirst + paramCount - 1, capped below 78;
			// first 70 and count 20 give 70 to 77, eight entries named like "Belletra_0070".
			for( int i = this.paramFirst; i < 78 && i < last; ++i )
			{
				ServerGameFriendEntry entry = new ServerGameFriendEntry();

				entry.m_hspId = "Belletra_" + string.Format( "{0:D4}", i );
				entry.m_name = "Belletra_" + string.Format( "{0:D4}", i );
				entry.m_stateFlags = ServerFriendEntry.FriendStateFlags.None;
				entry.m_url = string.Empty;

				// The flags are set to None just above, so the expiry is always 0 here; a
				// RequestedEnergy entry would get now plus 60 seconds.
				entry.m_expireTime = ( entry.m_stateFlags == ServerFriendEntry.FriendStateFlags.RequestedEnergy ) ? ( Utility.GetCurrentUnixTime() + ( 1L * 60 ) ) : 0;
				this.resultGameFriendEntriesList.Add( entry );
			}
		}


		/// <summary>
		/// リクエスト発行
		/// </summary>
		public override void GenerateRequest()
		{
			// イベントを発生させる
			EventDispatch.GenerateEvent( "ServerGetGameFriendsList", this.paramFirst, this.paramCount );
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

		public int resultLastOffset
		{
			get;
			private set;
		}

		public int resultGameFriends
		{
			get{ return ( this.resultGameFriendEntriesList != null ) ? this.resultGameFriendEntriesList.Count : 0; }
		}


		//------------------------------------------------------------------------------
		// プライベート変数
		//------------------------------------------------------------------------------
		private List<ServerGameFriendEntry> resultGameFriendEntriesList
		{
			get;
			set;
		}

		public ServerGameFriendEntry GetResultGameFriendEntry( int index )
		{
			// Null for a negative index or one at or past the count, which is 0 until a list
			// exists.
			return ( ( 0 <= index && this.resultGameFriends > index ) ? this.resultGameFriendEntriesList[ index ] : null );
		}


		//------------------------------------------------------------------------------
		// プライベート関数
		//------------------------------------------------------------------------------
		private void SetParameter()
		{
			this.WriteActionParamValue( "first", this.paramFirst );
			this.WriteActionParamValue( "count", this.paramCount );
		}

		private void GetResponse_FriendList( LitJson.JsonData jdata )
		{
			this.resultGameFriendEntriesList = new List<ServerGameFriendEntry>();

			int count = NetUtil.GetJsonArray( jdata, "friendList" ).Count;

			for( int i = 0; i < count; ++i )
			{
				LitJson.JsonData info = NetUtil.GetJsonArrayObject( jdata, "friendList", i );

				ServerGameFriendEntry entry = NetUtil.AnalyzeGameFriendEntryJson( info, string.Empty );
				this.resultGameFriendEntriesList.Add( entry );
			}


			// Read only from a real reply; emulation leaves resultLastOffset unchanged.
			this.resultLastOffset = NetUtil.GetJsonInt( jdata, "lastOffset" );
		}
	}
}
