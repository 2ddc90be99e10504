using System.Collections.Generic;

/// <summary>
/// チャオトークン交換所交換データクラス.
/// </summary>
public class ServerTokenExchangeData
{
	/// <summary>
	/// 交換アイテムID
	/// </summary>
	public int						m_exchangeItemId;
	
	/// <summary>
	/// 交換アイテムデータ
	/// </summary>
	public	ServerItemState			m_exchangeItemData;
	
	/// <summary>
	/// 必要なアイテムリスト
	/// </summary>
	public	List< ServerItemState >	m_costItemList;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public	ServerTokenExchangeData()
	{
		m_exchangeItemId	= 0;
		// The exchange item data starts as null. The cost list starts empty and is never null.
		m_exchangeItemData	= null;
		m_costItemList		= new List<ServerItemState>();
	}
}
