/*
 * Requests Game/getEnergyBoostList and keeps each parsed entry of energyBoostList in a list that
 * callers read through resultLists and GetResultEnergyBoostData.
 */
using System;
using System.Collections.Generic;

namespace Belletra
{
	/** 
	  * @brief	エナジーブースト情報取得
	  */
	public class NetServerGetEnergyBoostList : NetBase
	{
		public NetServerGetEnergyBoostList()
		{
		}

		protected override void DoRequest()
		{
			SetAction("Game/getEnergyBoostList");
		}
		
		protected override void DoDidSuccess(LitJson.JsonData jdata)
		{
			GetResponse_EnergyBoostData(jdata);
		}
		protected override void DoDidSuccessEmulation()
		{
		}
		
		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent("ServerGetEnergyBoostList");
		}


		// レスポンスの数
		public int resultLists { get { return resultEnergyBoostList==null? 0 : resultEnergyBoostList.Count; } }
		/// <summary>
		/// Protected, so subclasses can read or replace it; it is null until the first success
		/// response.
		/// </summary>
		protected List<ServerEnergyBoostData> resultEnergyBoostList { get; set; }	// データー
		
		/// レスポンスで取得したデータを取得する
		public ServerEnergyBoostData GetResultEnergyBoostData(int index)
		{
			// Returns null for any index outside 0 to resultLists-1, which includes every index
			// before a response arrives.
			if (0<=index && resultLists>index)
			{
				return resultEnergyBoostList[index];
			}
			return null;
		}

		private void GetResponse_EnergyBoostData(LitJson.JsonData jdata)
		{
			// Each success starts a new list, so entries from an earlier response are dropped.
			resultEnergyBoostList = new List<ServerEnergyBoostData>();
			LitJson.JsonData jArray = NetUtil.GetJsonArray(jdata, "energyBoostList");
			for (int count = jArray.Count, i = 0; i < count; i++)
			{
				LitJson.JsonData jdataItem = jArray[i];
				ServerEnergyBoostData data = NetUtil.AnalyzeEnergyBoostDataJson(jdataItem, string.Empty);
				
				resultEnergyBoostList.Add(data);
			}
		}
	}
}
