/*
 * Exchanges tokens for one item at Store/tokenExchange, sending exchangeItemId, and exposes the
 * resulting player state. A real success parses playerState from the response. In emulation, the
 * current ServerInterface.PlayerState is used and RefreshFakeState is called on it, so
 * resultPlayerState is set on both paths.
 */
namespace Belletra
{
    using LitJson;
    using UnityEngine;
    
    
    public class NetServerTokenExchange : NetBase
    {
        
        /// <summary>
        /// There is no parameterless constructor, so every instance carries an item id from the
        /// start.
        /// </summary>
        public NetServerTokenExchange(int exchangeItemId)
        {
            this.paramExchangeItemId = exchangeItemId;
        }
        
        protected override void DoRequest()
        {
            this.SetAction("Store/tokenExchange");
            this.SetParameter();
        }
        
        protected override void DoDidSuccess(JsonData jdata)
        {
            this.GetResponse_PlayerState(jdata);
        }
        
        protected override void DoDidSuccessEmulation()
        {
            this.resultPlayerState = ServerInterface.PlayerState;
            this.resultPlayerState.RefreshFakeState();
        }
        
        public override void GenerateRequest()
        {
            EventDispatch.GenerateEvent("ServerPurchase", new object[] {
                        this.paramExchangeItemId});
        }
        
        public int paramExchangeItemId { get; set; }
        
        private void SetParameter()
        {
            this.WriteActionParamValue("exchangeItemId", this.paramExchangeItemId);
        }
        
        public ServerPlayerState resultPlayerState { get; private set; }

        private void GetResponse_PlayerState(JsonData jdata)
        {
            this.resultPlayerState = NetUtil.AnalyzePlayerStateJson(jdata, "playerState");
        }
    }
}
