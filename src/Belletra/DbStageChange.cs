/*
 * Holds a stage number and a fixed table of six short values, read and written by index; an index
 * outside 0 to 5 throws IndexOutOfRangeException.
 */
namespace Belletra
{
	public class DbStageChange
	{
		public const int TableCount = 6;

		public short Stage
		{
			get { return mStage; }
			set { mStage = value; }
		}
		private short mStage;/* !< M_stage変数. */

		/// <summary>テーブル　※バージョン毎に調整が入りやすい項目なため、テーブルを持つ。</summary>
		public short GetTable(int index)
		{
			return mTable[index];
		}
		public void SetTable(int index, short value)
		{
			mTable[index] = value;
		}
		private short[] mTable = new short[TableCount];/* !< Table配列. */
	}
}
