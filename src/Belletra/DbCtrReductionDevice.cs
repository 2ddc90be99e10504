/*
 * Loads a list of named flag sets from a packed binary table, kept in file order and read back by
 * position. Each record is a length-prefixed UTF-16 name, then DbReductionDevice.ParamCount 32-bit
 * values turned into booleans, then unused four-byte reserve slots. Make appends records until the
 * entry's end, and Count with GetInfo give indexed access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belletra
{
	public class DbReductionDeviceInfo
	{
		/// <summary>
		/// 表示する文字列
		/// </summary>
		public string name{ get; private set; }
		public bool[] param{ get; private set; }

		public DbReductionDeviceInfo(string name, bool[] param)
		{
			this.name = name;
			this.param = param;
		}
	}

	public class DbCtrReductionDevice : DbCtrBase
	{
		private const int		DEFAULT_SIZE = 16;
		private List<DbReductionDeviceInfo>	mList;


		//---------------------------------------------------------------------
		// インスタンス生成
		//---------------------------------------------------------------------
		public DbCtrReductionDevice()
		{
			mList = new List<DbReductionDeviceInfo>(DEFAULT_SIZE);
		}

		//---------------------------------------------------------------------
		// クリア
		//---------------------------------------------------------------------
		public override void Clear()
		{
			if (mList != null) {
				mList.Clear();
			}
		}

		//---------------------------------------------------------------------
		// 作成
		//---------------------------------------------------------------------
		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			if (fileInfo == null) {
				return;
			}
			int offset = fileInfo.offset;

			// データの数だけデータ作成
			while (offset < fileInfo.end) {
                // 文字列バイト数
				int size = Utility.GetValueInt16(bytes, ref offset);

                // 名称文字列
                string name = System.Text.Encoding.Unicode.GetString(bytes, offset, size-2);
                // The 16-bit size covers the whole name field, but the last two bytes are left out
                // of the string. For size 10, eight bytes decode to four characters, and offset
                // still moves on by all 10.
                offset += size;

                // パラメータのフラグ
                bool[] param = new bool[DbReductionDevice.ParamCount];
                for (int i = 0; i < DbReductionDevice.ParamCount; i++) {
                    int param_value = Utility.GetValueInt32(bytes, ref offset);
                    // Any positive value sets the flag; zero and negative values clear it.
                    param[i] = param_value > 0;
                }
                for (int i = 0; i < DbReductionDevice.ReserveCount; i++) {
					offset += 4;
				}
				// リストにデータ追加
				DbReductionDeviceInfo info = new DbReductionDeviceInfo(name, param);
				mList.Add(info);
			}
		}
		
		public int Count{
			get{
				return mList.Count;
			}
		}
		public DbReductionDeviceInfo GetInfo(int index)
		{
			// An index at or past Count yields null instead of an entry.
			if(index < mList.Count){
				return mList[index];
			}
			return null;
		}
	}
}
