/*
 * Sends the Debug/resetTutorialData action with the user id in paramUserId as uid, and keeps
 * nothing from the response.
 */
namespace Belletra
{
	/** 
	  * @brief	デバッグ(チュートリアル情報削除)
	  */
	public class NetDebugResetTutorialData : NetBase
	{
		/// <summary>
		/// Falls back to user id 0; set paramUserId before the request to target another user.
		/// </summary>
		public NetDebugResetTutorialData() : this(0)
		{
		}

		public NetDebugResetTutorialData(int userId)
		{
			paramUserId = userId;
		}

		/// 開始直前の実処理
		protected override void DoRequest()
		{
			SetAction("Debug/resetTutorialData");
			// The uid parameter is written only after the action path has been set.
			SetParameter_User();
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

		//================================================================================
		// パラメータ項目						//値
		public int paramUserId { get; set; }	//ユーザーID
		
		/// ユーザー用 パラメータをセットする
		private void SetParameter_User()
		{
			WriteActionParamValue("uid", paramUserId);
		}
	}
}
