/*
 * Sends energy to a friend through Message/sendEnergy and collects what the server returns. The
 * shorter constructors chain into the four-argument one and fill the gaps with an empty friend id,
 * SendEnergy, evocationPlayer false and talkSend true. DoRequest writes friendId, evocationPlayer
 * and talkSend as action parameters. The message type is not written as a parameter and only
 * travels in the generated event. On success, the player state, present list and expire time are
 * parsed into result properties. Emulated success fills none of them.
 */
namespace Belletra
{
    using LitJson;
    using UnityEngine;
    using System.Collections.Generic;
    
    
    public class NetServerSendMessage : NetBase
    {
        
        /// <summary>
        /// With no arguments the friend id is an empty string, and that is what gets sent unless
        /// paramFriendId is set before the request.
        /// </summary>
        public NetServerSendMessage() : 
                this(string.Empty, ServerMessageEntry.MessageType.SendEnergy, false, true)
        {
        }
        
        public NetServerSendMessage(string friendId) : 
                this(friendId, ServerMessageEntry.MessageType.SendEnergy, false, true)
        {
        }
        
        public NetServerSendMessage(string friendId, bool evocationPlayer, bool talkSend) : 
                this(friendId, ServerMessageEntry.MessageType.SendEnergy, evocationPlayer, talkSend)
        {
        }
        
        /// <summary>
        /// The parameter properties are public, so a caller can still change them after
        /// construction. SetParameter writes whatever they hold when DoRequest runs.
        /// </summary>
        public NetServerSendMessage(string friendId, ServerMessageEntry.MessageType messageType, bool evocationPlayer, bool talkSend)
        {
            this.paramFriendId = friendId;
            this.paramMessageType = messageType;
            this.paramEvocationPlayer = evocationPlayer;
            this.paramTalkSend = talkSend;
        }
        
        protected override void DoRequest()
        {
            this.SetAction("Message/sendEnergy");
            this.SetParameter();
        }
        
        protected override void DoDidSuccess(JsonData jdata)
        {
            // The three parsers read separate keys of the same response (playerState, presentList
            // and expireTime) and do not depend on each other's output.
            this.GetResponse_PlayerState(jdata);
            this.GetResponse_PresentStateList(jdata);
            this.GetResponse_ExpireTime(jdata);
        }
        
        protected override void DoDidSuccessEmulation()
        {
        }
        
        public override void GenerateRequest()
        {
            // The arguments are in the same order as in the four-argument constructor: friend id,
            // message type, evocation flag, talk flag.
            EventDispatch.GenerateEvent("ServerSendMessage", new object[] {
                        this.paramFriendId,
                        this.paramMessageType,
                        this.paramEvocationPlayer,
                        this.paramTalkSend});
        }
        
        public string paramFriendId { get; set; }
        
        public ServerMessageEntry.MessageType paramMessageType { get; set; }
        
        public bool paramEvocationPlayer { get; set; }
        
        public bool paramTalkSend { get; set; }
        
        private void SetParameter()
        {
            this.WriteActionParamValue("friendId", this.paramFriendId);
            this.WriteActionParamBool("evocationPlayer", this.paramEvocationPlayer);
            this.WriteActionParamBool("talkSend", this.paramTalkSend);
        }
        
        public ServerPlayerState resultPlayerState { get; private set; }
        
        /// <summary>
        /// Stays 0 until a successful response sets it from expireTime.
        /// </summary>
        public long resultExpireTime { get; private set; }
        
        public int resultPresentStates
        {
            get
            {
                if ((this.resultPresentStateList != null))
                {
                    return this.resultPresentStateList.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
        
        private System.Collections.Generic.List<ServerPresentState> resultPresentStateList { get; set; }
        
        public ServerPresentState GetResultPresentState(int index)
        {
            // Before any response the list is null, so resultPresentStates is 0 and every index
            // returns null. With 2 presents, only indexes 0 and 1 return an entry.
            if (((0 <= index) 
                        && (this.resultPresentStates > index)))
            {
                return this.resultPresentStateList[index];
            }
            else
            {
                return null;
            }
        }

        private void GetResponse_PlayerState(JsonData jdata)
        {
            this.resultPlayerState = NetUtil.AnalyzePlayerStateJson(jdata, "playerState");
        }
        
        private void GetResponse_ExpireTime(JsonData jdata)
        {
            this.resultExpireTime = NetUtil.GetJsonLong(jdata, "expireTime");
        }
        
        private void GetResponse_PresentStateList(JsonData jdata)
        {
            // The list is rebuilt for each response, so presents from an earlier response never
            // remain.
            this.resultPresentStateList = new System.Collections.Generic.List<ServerPresentState>();
            JsonData jary = NetUtil.GetJsonArray(jdata, "presentList");
            int num = jary.Count;
            for (int i = 0; (i < num); i = (i + 1))
            {
                JsonData jnode = jary[i];
                ServerPresentState item = NetUtil.AnalyzePresentStateJson(jnode, string.Empty);
                this.resultPresentStateList.Add(item);
            }
        }
    }
}
