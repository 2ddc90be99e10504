/*
 * Requests Chao/getChaoPowerUpData without parameters and collects each entry of
 * chaoPowerUpStateList into a private list that callers read by index.
 */
using System;
using System.Collections.Generic;

namespace Belletra
{
	/** 
	* @brief	チャオパワーアップ情報取得
	*/
	public class NetServerGetChaoPowerUpData : NetBase
	{
		public NetServerGetChaoPowerUpData()
		{
		}
		
		/// 通信開始直前の実処理
		protected override void DoRequest()
		{
			SetAction("Chao/getChaoPowerUpData");
		}
		
		/// 通信成功後の処理
		protected override void DoDidSuccess(LitJson.JsonData jdata)
		{
			GetResponse_ChaoPowerUpState(jdata);
		}
		
		/// 通信成功後の処理(エミュレータ)
		protected override void DoDidSuccessEmulation()
		{
		}
		
		/// イベント通知による要求発行
		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent("ServerGetChaoPowerUpData");
		}


		// レスポンス
		public int resultChaoPowerUpState { get { return resultChaoPowerUpStateList==null? 0 : resultChaoPowerUpStateList.Count; } }
		private List<ServerChaoPowerUpState> resultChaoPowerUpStateList { get; set; }
		public ServerChaoPowerUpState GetChaoPowerUpState(int index)
		{
			// Out-of-range indexes return null instead of throwing: with 3 entries, index 2 gives
			// the last one, while -1 or 3 give null.
			if (0<=index && resultChaoPowerUpState>index)
			{
				return resultChaoPowerUpStateList[index];
			}
			return null;
		}
		
		/// レスポンスを受信
		private void GetResponse_ChaoPowerUpState(LitJson.JsonData jdata)
		{
			// A fresh list replaces the previous result on every success, and it stays empty
			// rather than null when the key is absent.
			resultChaoPowerUpStateList = new List<ServerChaoPowerUpState>();
			if (NetUtil.IsExist(jdata, "chaoPowerUpStateList"))
			{
				LitJson.JsonData jArray = NetUtil.GetJsonArray(jdata, "chaoPowerUpStateList");
				for (int count = jArray.Count, i = 0; i < count; i++)
				{
					LitJson.JsonData jdataItem = jArray[i];
					ServerChaoPowerUpState state = NetUtil.AnalyzeChaoPowerUpStateJson(jdataItem, string.Empty);
					resultChaoPowerUpStateList.Add(state);
				}
			}
		}
	}
}
