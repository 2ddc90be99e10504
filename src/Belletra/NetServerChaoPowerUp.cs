/*
 * Requests Chao/chaoPowerUp for one chao id and, on success, reads the power-up state and two red
 * ring counts into result properties. Item states listed in the response are not stored in this
 * class but merged into the shared ServerInterface.PlayerState, so a successful call also changes
 * player-wide item data.
 */
using System;

namespace Belletra
{
	/** 
	  * @brief	チャオ レアリティアップ
	  */
	public class NetServerChaoPowerUp : NetBase
	{
		/// <summary>
		/// Sends chaoId 0 unless paramChaoId is set before the request.
		/// </summary>
		public NetServerChaoPowerUp() : this(0)
		{
		}
		
		public NetServerChaoPowerUp(int chaoId)
		{
			paramChaoId = chaoId;
		}
		
		protected override void DoRequest()
		{
			SetAction("Chao/chaoPowerUp");
			SetParameter();
		}
		
		protected override void DoDidSuccess(LitJson.JsonData jdata)
		{
			GetResponse_ChaoPowerUpState(jdata);
		}
		protected override void DoDidSuccessEmulation()
		{
		}
		
		public override void GenerateRequest()
		{
			// Raises the ServerChaoPowerUp event with the chao id as its argument.
			EventDispatch.GenerateEvent("ServerChaoPowerUp", paramChaoId);
		}


		//================================================================================
		// パラメータ							//パラメータ項目							//値
		public int paramChaoId { get; set; }
		
		/// パラメータをセットする
		private void SetParameter()
		{
			WriteActionParamValue("chaoId", paramChaoId);
		}
		
		// レスポンス
		public ServerChaoPowerUpState resultChaoPowerUpState { get; set; }		//パワーアップ状態
		/// <summary>
		/// Filled from the response key numRedRings.
		/// </summary>
		public int resultNumFreeRedRings { get; set; }							//フリーレッドリング
		public int resultNumBuyRedRings { get; set; }							//スタンダードレッドリング
		
		/// レスポンスを受信
		private void GetResponse_ChaoPowerUpState(LitJson.JsonData jdata)
		{
			// パワーアップ状態
			resultChaoPowerUpState = NetUtil.AnalyzeChaoPowerUpStateJson(jdata, "chaoPowerUpState");

			// フリーレッドリング
			resultNumFreeRedRings = NetUtil.GetJsonInt(jdata, "numRedRings");

			// スタンダードレッドリング
			resultNumBuyRedRings = NetUtil.GetJsonInt(jdata, "numBuyRedRings");

			// アイテム
			ServerPlayerState playerState = ServerInterface.PlayerState;
			LitJson.JsonData jArray = NetUtil.GetJsonArray(jdata, "items");
			// Each item entry is parsed with an empty key and merged into the player state one at
			// a time, in array order.
			for (int count = jArray.Count, i = 0; i < count; i++)
			{
				LitJson.JsonData jdataItem = jArray[i];

				ServerItemState state = NetUtil.AnalyzeItemStateJson(jdataItem, string.Empty);
				playerState.UpdateItemState(state);
			}
		}
	}
}
