/*
 * Requests Chao/equipChao for a chao id and a ChaoDealing value, then keeps the player state the
 * server returns in resultPlayerState.
 */
namespace Belletra
{
	/** 
	  * @brief	チャオ装着
	  */
	public class NetServerEquipChao : NetBase
	{
		public NetServerEquipChao() : this(0, 0)
		{
		}
		/// <summary>
		/// The int is cast to ServerChaoState.ChaoDealing without a range check, so a number
		/// outside the enum's members is kept and sent unchanged.
		/// </summary>
		public NetServerEquipChao(int chaoId, int chaoDealing)
			: this(chaoId, (ServerChaoState.ChaoDealing)chaoDealing)
		{
		}
		public NetServerEquipChao(int chaoId, ServerChaoState.ChaoDealing chaoDealing)
		{
			paramChaoId = chaoId;
			paramChaoDealing = chaoDealing;
		}
		
		protected override void DoRequest()
		{
			SetAction("Chao/equipChao");
			SetParameter();
		}
		
		protected override void DoDidSuccess(LitJson.JsonData jdata)
		{
			GetResponse_PlayerState(jdata);
		}
		protected override void DoDidSuccessEmulation()
		{
		}
		
		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent("ServerEquipChao", paramChaoId, paramChaoDealing);
		}


		//================================================================================
		// パラメータ							//パラメータ項目							//値
		public int paramChaoId { get; set; }
		public ServerChaoState.ChaoDealing paramChaoDealing { get; set; }
		
		/// パラメータをセットする
		private void SetParameter()
		{
			WriteActionParamValue("chaoId", paramChaoId);
			// The enum is sent under the key setStatus as its underlying int; a value built from 1
			// goes out as 1.
			WriteActionParamValue("setStatus", (int)paramChaoDealing);
		}
		
		// レスポンス
		public ServerPlayerState resultPlayerState { get; private set; }

		/// レスポンスを受信
		private void GetResponse_PlayerState(LitJson.JsonData jdata)
		{
			// サーバからの応答内容を取得します.
			resultPlayerState = NetUtil.AnalyzePlayerStateJson(jdata, "playerState");
		}
	}
}
