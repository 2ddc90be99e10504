/*
 * Plain holder for a chao record: an id, three separate ability id slots and ten reserve ints, all
 * stored without validation.
 */
namespace Belletra
{
	public class DbChao
	{
		public const int ReserveCount = 10;

		public int Id
		{
			get { return mId; }
			set { mId = value; }
		}
		private int mId;/* !< M_id変数. */

		public int AbilityId_1
		{
			get { return mAbilityId_1; }
			set { mAbilityId_1 = value; }
		}
		private int mAbilityId_1;/* !< M_abilityId_1変数. */

		public int AbilityId_2
		{
			get { return mAbilityId_2; }
			set { mAbilityId_2 = value; }
		}
		private int mAbilityId_2;/* !< M_abilityId_2変数. */

		public int AbilityId_3
		{
			get { return mAbilityId_3; }
			set { mAbilityId_3 = value; }
		}
		private int mAbilityId_3;/* !< M_abilityId_3変数. */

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
		/// The array is sized by ReserveCount (10) and GetReserve and SetReserve index it directly,
		/// so an index outside 0 to 9 throws IndexOutOfRangeException.
		/// </summary>
		private int[] mReserve = new int[ReserveCount];/* !< Reserve配列. */
	}
}
