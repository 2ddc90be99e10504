/*
 * Plain holder for an id and nine byte cells laid out as a three-by-three grid, named by row (Up,
 * Middle, Low) and column (Left, Middle, Right), plus three reserve bytes. Every property stores
 * its value as given, with no checks.
 */
namespace Belletra
{
	public class DbRoadPattern
	{
		public const int ReserveCount = 3;

		public int Id
		{
			get { return mId; }
			set { mId = value; }
		}
		private int mId;/* !< M_id変数. */

		/// <summary>左上</summary>
		public byte UpLeft
		{
			get { return mUpLeft; }
			set { mUpLeft = value; }
		}
		/// <summary>
		/// Each of the nine cell fields is a byte, so a cell holds a value from 0 to 255.
		/// </summary>
		private byte mUpLeft;/* !< M_upLeft変数. */

		/// <summary>真ん中上</summary>
		public byte UpMiddle
		{
			get { return mUpMiddle; }
			set { mUpMiddle = value; }
		}
		private byte mUpMiddle;/* !< M_upMiddle変数. */

		/// <summary>右上</summary>
		public byte UpRight
		{
			get { return mUpRight; }
			set { mUpRight = value; }
		}
		private byte mUpRight;/* !< M_upRight変数. */

		/// <summary>左中</summary>
		public byte MiddleLeft
		{
			get { return mMiddleLeft; }
			set { mMiddleLeft = value; }
		}
		private byte mMiddleLeft;/* !< M_middleLeft変数. */

		/// <summary>真ん中</summary>
		public byte MiddleMiddle
		{
			get { return mMiddleMiddle; }
			set { mMiddleMiddle = value; }
		}
		private byte mMiddleMiddle;/* !< M_middleMiddle変数. */

		/// <summary>右</summary>
		public byte MiddleRight
		{
			get { return mMiddleRight; }
			set { mMiddleRight = value; }
		}
		private byte mMiddleRight;/* !< M_middleRight変数. */

		/// <summary>左下 </summary>
		public byte LowLeft
		{
			get { return mLowLeft; }
			set { mLowLeft = value; }
		}
		private byte mLowLeft;/* !< M_lowLeft変数. */

		/// <summary>真ん中下</summary>
		public byte LowMiddle
		{
			get { return mLowMiddle; }
			set { mLowMiddle = value; }
		}
		private byte mLowMiddle;/* !< M_lowMiddle変数. */

		/// <summary>右下</summary>
		public byte LowRight
		{
			get { return mLowRight; }
			set { mLowRight = value; }
		}
		private byte mLowRight;/* !< M_lowRight変数. */

		/// <summary>予約　※バージョン毎に変更があるため、固定長で用意する。</summary>
		public byte GetReserve(int index)
		{
			return mReserve[index];
		}
		public void SetReserve(int index, byte value)
		{
			mReserve[index] = value;
		}
		/// <summary>
		/// Unlike the int reserve arrays in the other record classes, this reserve block holds
		/// bytes, and an index outside 0 to 2 throws IndexOutOfRangeException.
		/// </summary>
		private byte[] mReserve = new byte[ReserveCount];/* !< Reserve配列. */
	}
}
