/*
 * Requests one page of the friends' chao that can be rented, starting at paramFirst and asking for
 * paramCount entries, then parses the reply into a list and the offset of the last entry. The
 * constructor stores the two paging values, DoRequest writes them as the action parameters, and
 * GenerateRequest raises its event with the same two values in the same order. Each successful
 * reply builds a new list, so an earlier page is replaced, not extended. The emulation path gives
 * an empty list, stamps the current time as the last server time and reports -1, the same value a
 * last page gives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// フレンドのレンタルチャオ取得: a page of the friends' chao that the player can rent.
	/// </summary>
	public class NetServerGetChaoRentalStates : NetBase
	{
		//------------------------------------------------------------------------------
		// パブリック関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetServerGetChaoRentalStates( int first, int count )
		{
			this.paramFirst = first;
			this.paramCount = count;
		}

		/// <summary>
		/// リクエスト処理
		/// </summary>
		protected override void DoRequest()
		{
			this.SetAction( "Chao/getChaoRentalStates" );
			this.WriteActionParamValue( "first", this.paramFirst );
			this.WriteActionParamValue( "count", this.paramCount );
		}

		/// <summary>
		/// 送信成功処理
		/// </summary>
		/// <param name="jdata"/>結果JSONデータ</param>
		protected override void DoDidSuccess( LitJson.JsonData jdata )
		{
			this.resultChaoRentalStateList = new List<ServerChaoRentalState>();

			// A missing or non-array chaoRentalState yields an empty array, so the loop runs zero
			// times and the list stays empty rather than null.
			LitJson.JsonData list = NetUtil.GetJsonArray( jdata, "chaoRentalState" );
			for( int i = 0; i < list.Count; ++i )
			{
				// Each element is itself the rental object, so it is passed with an empty key and
				// parsed in place.
				this.resultChaoRentalStateList.Add( NetUtil.AnalyzeChaoRentalStateJson( list[ i ], string.Empty ) );
			}

			// -1 when the list ends with this page.
			this.resultLastOffset = NetUtil.GetJsonInt( jdata, "lastOffset" );
		}

		/// <summary>
		/// 送信成功時のエミュレーション処理
		/// </summary>
		protected override void DoDidSuccessEmulation()
		{
			this.resultChaoRentalStateList = new List<ServerChaoRentalState>();
			BelletraComponents.Instance.LastNetServerTime = Utility.GetCurrentUnixTime();
			this.resultLastOffset = -1;
		}

		/// <summary>
		/// リクエスト発行
		/// </summary>
		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerGetChaoRentalStates", this.paramFirst, this.paramCount );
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

		public List<ServerChaoRentalState> resultChaoRentalStateList
		{
			get;
			private set;
		}
	}
}
