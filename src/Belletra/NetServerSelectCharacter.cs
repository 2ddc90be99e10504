/*
 * Requests Character/selectCharacter with one characterId and reads nothing back from a success
 * response.
 */
namespace Belletra
{
	/** 
	  * @brief	キャラクター設定
	  */
	public class NetServerSelectCharacter : NetBase
	{
		/// <summary>
		/// Leaves characterId at 0 unless paramCharacterId is changed before the request.
		/// </summary>
		public NetServerSelectCharacter() : this(0)
		{
		}
		
		public NetServerSelectCharacter(int characterId)
		{
			paramCharacterId = characterId;
		}
		
		protected override void DoRequest()
		{
			SetAction("Character/selectCharacter");
			SetParameter();
		}
		
		protected override void DoDidSuccess(LitJson.JsonData jdata)
		{
		}
		protected override void DoDidSuccessEmulation()
		{
		}
		
		public override void GenerateRequest()
		{
			// Raises the ServerSelectCharacter event with the chosen character id.
			EventDispatch.GenerateEvent("ServerSelectCharacter", paramCharacterId);
		}


		//================================================================================
		// パラメータ							//パラメータ項目							//値
		public int paramCharacterId { get; set; }
		
		/// パラメータをセットする
		private void SetParameter()
		{
			// The id is written under the key characterId.
			WriteActionParamValue("characterId", paramCharacterId);
		}
	}
}
