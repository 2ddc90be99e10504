/*
 * Plain holder for an item record: an id, the ability id and ability level it carries, and ten
 * reserve ints, all stored without checks.
 */
namespace Belletra
{
	public class DbItem
	{
		public const int ReserveCount = 10;

		public int Id
		{
			get { return mId; }
			set { mId = value; }
		}
		private int mId;/* !< M_id変数. */

		public int AbilityId
		{
			get { return mAbilityId; }
			set { mAbilityId = value; }
		}
		private int mAbilityId;/* !< M_abilityId変数. */

		public int AbilityLv
		{
			get { return mAbilityLv; }
			set { mAbilityLv = value; }
		}
		private int mAbilityLv;/* !< M_abilityLv変数. */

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
		/// The array is fixed at ReserveCount (10) entries, so GetReserve or SetReserve with an
		/// index outside 0 to 9 throws IndexOutOfRangeException.
		/// </summary>
		private int[] mReserve = new int[ReserveCount];/* !< Reserve配列. */
	}
}
