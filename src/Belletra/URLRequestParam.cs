/*
 * Holds a request parameter's name and value, set once by the constructor and read through
 * getter-only properties.
 */
namespace Belletra
{
	/// <summary>
	/// URLリクエストのパラメータ構造体.
	/// </summary>
	public class URLRequestParam
	{
		//--------------------------------------------
		// @brief パラメータのコンストラクタ.
		//	   @param[ value ] パラメータの値.
		//--------------------------------------------
		public URLRequestParam( string propertyName, string value )
		{
			mPropertyName = propertyName;
			mValue = value;
		}

		public string propertyName { get{ return mPropertyName; } }
		public string value { get{ return mValue; } }
		
		/// <summary>
		/// Neither field has a setter, so both are fixed after construction.
		/// </summary>
		private string mPropertyName;	// プロパティの名前.
		private string mValue;			// パラメータの値.
	};
}
