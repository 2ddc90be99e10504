/*
 * Fetches the token exchange entries from Store/getTokenExchangeList and keeps them for reading by
 * index. On a real success, DoDidSuccess parses the itemList array into a new list. Callers then
 * use resultItems for the count and GetResultTokenExchangeData for each entry. Until a real
 * success the list is null, so the count is zero and every lookup returns null. Emulated success
 * leaves it that way.
 */
namespace Belletra
{
    using LitJson;
    using UnityEngine;
    using System.Collections.Generic;
    
    
    public class NetServerGetTokenExchangeList : NetBase
    {
        
        public NetServerGetTokenExchangeList()
        {
        }
        
        protected override void DoRequest()
        {
            this.SetAction("Store/getTokenExchangeList");
        }
        
        protected override void DoDidSuccess(JsonData jdata)
        {
            this.GetResponse_TokenExchangeDataList(jdata);
        }
        
        protected override void DoDidSuccessEmulation()
        {
        }
        
        public override void GenerateRequest()
        {
            EventDispatch.GenerateEvent("ServerGetTokenExchangeList", new object[0]);
        }
        
        public int resultItems
        {
            get
            {
                if ((this.resultTokenExchangeDataList != null))
                {
                    return this.resultTokenExchangeDataList.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
        
        private System.Collections.Generic.List<ServerTokenExchangeData> resultTokenExchangeDataList { get; set; }
        
        public ServerTokenExchangeData GetResultTokenExchangeData(int index)
        {
            // The index is checked against resultItems. With 3 entries, index 2 gives the last
            // entry, while 3 or -1 gives null instead of throwing.
            if (((0 <= index) 
                        && (this.resultItems > index)))
            {
                return this.resultTokenExchangeDataList[index];
            }
            else
            {
                return null;
            }
        }

        private void GetResponse_TokenExchangeDataList(JsonData jdata)
        {
            // Each response builds a new list, so a repeated request replaces the earlier entries
            // instead of appending to them.
            this.resultTokenExchangeDataList = new System.Collections.Generic.List<ServerTokenExchangeData>();
            JsonData jary = NetUtil.GetJsonArray(jdata, "itemList");
            int num = jary.Count;
            for (int i = 0; (i < num); i = (i + 1))
            {
                JsonData jnode = jary[i];
                ServerTokenExchangeData item = NetUtil.AnalyzeTokenExchangeDataJson(jnode, string.Empty);
                this.resultTokenExchangeDataList.Add(item);
            }
        }
    }
}
