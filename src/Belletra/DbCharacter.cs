/*
 * Plain holder for a character record: an id, an open date and a close date kept as long values,
 * and ten reserve ints.
 */
namespace Belletra
{
	public class DbCharacter
	{
		/// <summary>
		/// DbCtrCharacter.Make skips ReserveCount 4-byte values after each record's dates, so this
		/// constant has to match the layout of the packed character data.
		/// </summary>
		public const int ReserveCount = 10;

		public int Id
		{
			get { return mId; }
			set { mId = value; }
		}
		private int mId;/* !< M_id変数. */

		public long OpenDate
		{
			get { return mOpenDate; }
			set { mOpenDate = value; }
		}
		private long mOpenDate;//!< mOpenDate変数.
		
		public long CloseDate
		{
			get { return mCloseDate; }
			set { mCloseDate = value; }
		}
		private long mCloseDate;/* !< M_closeDate変数. */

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
