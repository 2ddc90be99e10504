/*
 * Sends the Debug/resetGameData action with no parameters; neither a real nor an emulated success
 * reads or stores anything.
 */
namespace Belletra
{
	/** 
	  * @brief	デバッグ(ゲームデータ削除)
	  */
	public class NetDebugResetGameData : NetBase
	{
		public NetDebugResetGameData()
		{
		}

		/// 開始直前の実処理
		protected override void DoRequest()
		{
			SetAction("Debug/resetGameData");
		}
		
		/// 通信成功後の処理
		protected override void DoDidSuccess(LitJson.JsonData jdata)
		{
		}
		
		/// 通信成功後の処理(エミュレータ)
		protected override void DoDidSuccessEmulation()
		{
			
		}
		
		public override void GenerateRequest()
		{
		}
	}
}
