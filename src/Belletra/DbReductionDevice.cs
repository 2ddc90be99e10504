/*
 * Plain holder for a named record with nine int parameters and eight reserve ints; both arrays are
 * read and written by index.
 */
namespace Belletra
{
	public class DbReductionDevice
	{
		public const int ParamCount = 9;
		public const int ReserveCount = 8;

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}
		private string mName;/* !< M_name変数. */

		public int GetParam(int index)
		{
			return mParam[index];
		}
		public void SetParam(int index, int value)
		{
			mParam[index] = value;
		}
		/// <summary>
		/// Both arrays are allocated once per instance at fixed sizes, so GetParam or SetParam with
		/// an index outside 0 to 8 throws IndexOutOfRangeException.
		/// </summary>
		private int[] mParam = new int[ParamCount];/* !< Param配列. */
	
		/// <summary>予約　※バージョン毎に変更があるため、固定長で用意する。</summary>
		public int GetReserve(int index)
		{
			return mReserve[index];
		}
		public void SetReserve(int index, int value)
		{
			mReserve[index] = value;
		}
		private int[] mReserve = new int[ReserveCount];/* !< Reserve配列. */
	}
}
