using System;
using System.Collections.Generic;

/// <summary>
/// チュートリアル達成クラス.
/// </summary>
public class ServerTutorialState
{
	private Dictionary< int, ServerTutorialData >	m_dic;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ServerTutorialState()
	{
		m_dic = new Dictionary<int, ServerTutorialData>();
	}
	
	/// <summary>
	/// 指定チュートリアルの達成判定
	/// </summary>
	public	bool	IsComplete( Belletra.Constants.Tutorial.emId id )
	{
		return IsComplete( (int)id );
	}

	/// <summary>
	/// 指定チュートリアルの達成判定
	/// </summary>
	public	bool	IsComplete( int id )
	{
		ServerTutorialData	data = null;

		if ( m_dic.TryGetValue( id, out data ) )
		{
			return	data.isComplete;
		}
		
		// An unknown id counts as complete. A tutorial is pending only when an entry for it is
		// marked incomplete.
		return	true;
	}

	/// <summary>
	/// 指定チュートリアルを達成に変更する.
	/// </summary>
	public	void	Complete( Belletra.Constants.Tutorial.emId id )
	{
		Complete( (int)id );
	}

	/// <summary>
	/// 指定チュートリアルを達成に変更する.
	/// </summary>
	public	void	Complete( int id )
	{
		SwitchCompleteFlag( id, true );
	}

	/// <summary>
	/// 指定チュートリアルを未達成に変更する.
	/// </summary>
	public	void	Incomplete( Belletra.Constants.Tutorial.emId id )
	{
		Incomplete( (int)id );
	}

	/// <summary>
	/// 指定チュートリアルを未達成に変更する.
	/// </summary>
	public	void	Incomplete( int id )
	{
		SwitchCompleteFlag( id, false );
	}

	/// <summary>
	/// 達成状態をクリアする.
	/// </summary>
	public	void	Clear()
	{
		m_dic.Clear();
	}

	/// <summary>
	/// 達成情報の追加.
	/// </summary>
	public	void	Add( ServerTutorialData addData )
	{
		if ( addData == null )
		{
			return;
		}

		ServerTutorialData	data = null;

		if ( m_dic.TryGetValue( addData.id, out data ) )
		{
			// 情報の更新
			addData.CopyTo( data );
		}
		else
		{
			// 情報を登録
			m_dic.Add( addData.id, addData );
		}
	}
	
	/// <summary>
	/// 達成フラグを切り替える.
	/// </summary>
	private	void	SwitchCompleteFlag( int id, bool complete )
	{
		ServerTutorialData	data = null;

		// An unknown id is ignored. Incomplete on an id that was never added leaves it reported as
		// complete.
		if ( m_dic.TryGetValue( id, out data ) )
		{
			data.isComplete		= complete;
		}
	}
}
