/*
 * Calls Player/sendReviewNotice without parameters and reads back the updated player state and a
 * present list. The present list is exposed directly as a public property instead of through a
 * count and an index getter. It is null until a real success, and emulated success fills neither
 * result.
 */
namespace Belletra
{
    using LitJson;
    using UnityEngine;
    using System.Collections.Generic;
    
    
    public class NetServerSendReviewNotice : NetBase
    {
        
        public NetServerSendReviewNotice()
        {
        }
        
        protected override void DoRequest()
        {
            this.SetAction("Player/sendReviewNotice");
        }
        
        protected override void DoDidSuccess(JsonData jdata)
        {
            this.GetResponse_PlayerState(jdata);
            this.GetResponse_PresentStateList(jdata);
        }
        
        protected override void DoDidSuccessEmulation()
        {
        }
        
        public override void GenerateRequest()
        {
            EventDispatch.GenerateEvent("ServerSendReviewNotice", new object[0]);
        }
        
        public ServerPlayerState resultPlayerState { get; private set; }
        
        public System.Collections.Generic.List<ServerPresentState> resultPresentStateList { get; private set; }

        private void GetResponse_PlayerState(JsonData jdata)
        {
            this.resultPlayerState = NetUtil.AnalyzePlayerStateJson(jdata, "playerState");
        }
        
        private void GetResponse_PresentStateList(JsonData jdata)
        {
            JsonData jary = NetUtil.GetJsonArray(jdata, "presentList");
            int num = jary.Count;
            // The capacity is taken from the array size, so adding num entries never grows the
            // list. An empty presentList array gives an empty list.
            this.resultPresentStateList = new System.Collections.Generic.List<ServerPresentState>(num);
            for (int i = 0; (i < num); i = (i + 1))
            {
                JsonData jnode = jary[i];
                ServerPresentState item = NetUtil.AnalyzePresentStateJson(jnode, string.Empty);
                this.resultPresentStateList.Add(item);
            }
        }
    }
}
