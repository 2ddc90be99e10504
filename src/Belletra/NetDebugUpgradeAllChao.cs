/*
 * Builds a debug request to the "Debug/upgradeAllChao" action that carries one level value.
 * DoRequest sets the action name and then writes paramLevel under the key "lv". The success,
 * emulation and GenerateRequest overrides are empty, so a reply leaves no result on this object.
 */
namespace Belletra
{
	/// <summary>
	/// デバッグ用チャオアップグレードAPI
	/// </summary>
	public class NetDebugUpgradeAllChao : NetBase
	{
		//------------------------------------------------------------------------------
		// パブリック関数
		//------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetDebugUpgradeAllChao()
			: this(0)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="level"/>上昇するレベル</param>
		public NetDebugUpgradeAllChao( int level )
		{
			// The parameterless constructor chains here with 0, so a default instance sends lv =
			// 0.
			this.paramLevel = level;
		}



		/// <summary>
		/// 送信成功処理
		/// </summary>
		/// <param name="jdata"/>結果JSONデータ</param>
		protected override void DoDidSuccess( LitJson.JsonData jdata )
		{
		}

		/// <summary>
		/// リクエスト処理
		/// </summary>
		protected override void DoRequest()
		{
			this.SetAction( "Debug/upgradeAllChao" );
			this.SetParameter_AllChao();
		}


		/// <summary>
		/// 送信成功時のエミュレーション処理
		/// </summary>
		protected override void DoDidSuccessEmulation()
		{
		}


		/// <summary>
		/// リクエスト発行
		/// </summary>
		public override void GenerateRequest()
		{
		}


		//------------------------------------------------------------------------------
		// パブリックプロパティ
		//------------------------------------------------------------------------------
		public int paramLevel
		{
			get;
			set;
		}


		//------------------------------------------------------------------------------
		// プライベート関数
		//------------------------------------------------------------------------------
		void SetParameter_AllChao()
		{
			// The level is read when DoRequest calls this, so changing paramLevel after
			// construction but before the request still changes what is sent.
			this.WriteActionParamValue( "lv"		, this.paramLevel );
		}
	}
}
