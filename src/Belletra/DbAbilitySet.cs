/*
 * Plain holder that pairs an id with a content string and five reserve ints; the getters and
 * setters store values as given, with no checks.
 */
namespace Belletra
{
	public class DbAbilitySet
	{
		public const int ReserveCount = 5;

		public int Id
		{
			get { return mId; }
			set { mId = value; }
		}
		private int mId;/* !< M_id変数. */

		public string Content
		{
			get { return mContent; }
			set { mContent = value; }
		}
		private string mContent;/* !< M_content変数. */

		/// <summary>予約　※バージョン毎に変更があるため、固定長で用意する。</summary>
		public int GetReserve(int index)
		{
			return mReserve[index];
		}
		public void SetReserve(int index, int value)
		{
			mReserve[index] = value;
		}
		/// <summary>
		/// The array is fixed at ReserveCount entries, so GetReserve and SetReserve throw
		/// IndexOutOfRangeException for any index outside 0 to 4.
		/// </summary>
		private int[] mReserve = new int[ReserveCount];/* !< Reserve配列. */
	}
}
