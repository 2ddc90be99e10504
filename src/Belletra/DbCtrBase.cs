/*
 * Defines the contract shared by the database tables: Make parses one table's records out of a
 * shared byte buffer, starting where a DbPackFileInfo points, and Clear empties what was parsed.
 */
namespace Belletra
{
	public abstract class DbCtrBase
	{
		//---------------------------------------------------------------------
		// インスタンス生成
		//---------------------------------------------------------------------
		protected DbCtrBase()
		{
		}

		//---------------------------------------------------------------------
		// 作成
		//---------------------------------------------------------------------
		abstract public void Make(byte[] bytes, DbPackFileInfo fileInfo);

		//---------------------------------------------------------------------
		// クリア
		//---------------------------------------------------------------------
		abstract public void Clear();
	}
}
