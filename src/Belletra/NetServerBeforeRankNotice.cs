/*
 * Calls the server action Player/beforeRankNotice with no parameters and reads nothing back. Real
 * and emulated success both leave no result, and GenerateRequest raises an event with no
 * arguments.
 */
namespace Belletra
{
    using LitJson;
    using UnityEngine;
    
    
    public class NetServerBeforeRankNotice : NetBase
    {
        
        public NetServerBeforeRankNotice()
        {
        }
        
        protected override void DoRequest()
        {
            this.SetAction("Player/beforeRankNotice");
        }
        
        protected override void DoDidSuccess(JsonData jdata)
        {
        }
        
        protected override void DoDidSuccessEmulation()
        {
        }
        
        public override void GenerateRequest()
        {
            EventDispatch.GenerateEvent("ServerBeforeRankNotice", new object[0]);
        }
    }
}
