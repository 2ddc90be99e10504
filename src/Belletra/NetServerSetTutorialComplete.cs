/*
 * Reports a finished tutorial to Player/setTutorialComplete and sends its id as tutorialId. The
 * response body is ignored on both real and emulated success.
 */
namespace Belletra
{
    using LitJson;
    using UnityEngine;
    
    
    public class NetServerSetTutorialComplete : NetBase
    {
        
        /// <summary>
        /// With no argument the id is 0, and that is what gets sent unless paramTutorialId is set
        /// before the request.
        /// </summary>
        public NetServerSetTutorialComplete() : 
                this(0)
        {
        }
        
        public NetServerSetTutorialComplete(int tutorialId)
        {
            this.paramTutorialId = tutorialId;
        }
        
        protected override void DoRequest()
        {
            this.SetAction("Player/setTutorialComplete");
            this.SetParameter();
        }
        
        protected override void DoDidSuccess(JsonData jdata)
        {
        }
        
        protected override void DoDidSuccessEmulation()
        {
        }
        
        public override void GenerateRequest()
        {
            EventDispatch.GenerateEvent("ServerSetTutorialComplete", new object[] {
                        this.paramTutorialId});
        }
        
        public int paramTutorialId { get; set; }
        
        private void SetParameter()
        {
            this.WriteActionParamValue("tutorialId", this.paramTutorialId);
        }
    }
}
