/*
 * Plain holder for one ability record: an id, a byte flag and a fixed block of reserve ints. Every
 * getter and setter stores or returns its value with no checks.
 */
namespace Belletra
{
	public class DbAbility
	{
		/// <summary>
		/// DbCtrAbility.Make uses ReserveCount to skip that many 4-byte values in each record, so
		/// changing it changes how packed ability data is parsed.
		/// </summary>
		public const int ReserveCount = 5;

		public int Id
		{
			get { return mId; }
			set { mId = value; }
		}
		private int mId;/* !< M_id変数. */

		/// <summary>値が存在するかどうか</summary>
		public byte IsExistParam
		{
			get { return mIsExistParam; }
			set { mIsExistParam = value; }
		}
		private byte mIsExistParam;/* !< M_isExistParam変数. */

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
