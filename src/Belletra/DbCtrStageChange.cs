/*
 * Picks the next panel type for a stage by a weighted random draw. Make loads one DbStageChange
 * per record, made of a 16-bit stage number and TableCount 16-bit weights. GetNextStage rebuilds a
 * working copy of the weights whenever the stage differs from the last one, draws from it, and may
 * zero the drawn entry. InitSelect must be called at game start so the first draw rebuilds the
 * table even for the same stage.
 */
using System;
using System.Collections.Generic;

namespace Belletra
{
	public class DbCtrStageChange : DbCtrBase
	{
		private const int LOOP_START_STAGE = 11;	// 11ステージ目から繰り返し

		// パネルの出現率
		private List<DbStageChange> mList;

		// 抽選リスト
		private List<int>			mTable = new List<int>(DbStageChange.TableCount);
		// 抽選テーブルの合計値
		private int					mRateTotal;
		
		// 出現したらテーブルから消去していく
		private bool				mIsReduce;
		
		// 現在のステージの設定済みを判別するために使用する
		private int					mCurrentStage = -1;

		//---------------------------------------------------------------------
		// インスタンス生成
		//---------------------------------------------------------------------
		public DbCtrStageChange()
		{
			mList = new List<DbStageChange>();
		}

		//---------------------------------------------------------------------
		// クリア
		//---------------------------------------------------------------------
		public override void Clear()
		{
			mList.Clear();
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
				// ステージ
				DbStageChange info = new DbStageChange();
                info.Stage = Utility.GetValueInt16(bytes, ref offset);

                // パネルの出現率
                for (int i = 0; i < DbStageChange.TableCount; i++) {
					short rate = Utility.GetValueInt16(bytes, ref offset);
					info.SetTable(i, rate);
				}
				// リストにデータ追加
				mList.Add(info);
			}
		}
		
		public DbStageChange GetDbStageChange(int stage)
		{
			// Entries are found by list position, not by their stored Stage value.
			if (stage < mList.Count) {
				return mList[stage];
			}
			return null;
		}
		
		public int GetDataCount()
		{
			return mList.Count;
		}


		//---------------------------------------------------------------------
		// パブリックメソッド
		//---------------------------------------------------------------------

		// ゲーム開始時に呼ぶ
		public void InitSelect()
		{
			mCurrentStage = -1;
		}

		public SpringTV.Type GetNextStage(int stage, bool isNeedBank, System.Random rnd)
		{
			UpdateTable(stage);
			return GetNextStageInner(isNeedBank, rnd);
		}

		//---------------------------------------------------------------------
		// プライベートメソッド
		//---------------------------------------------------------------------
		
		// 合計値が変わっているかもしれないのでテーブルを更新する
		private void UpdateTable(int stage)
		{
			if (mCurrentStage != stage) {
				// ステージが切り替わったときのみテーブルを更新する
				int index;
				if (stage < mList.Count) {
					index = stage;
				} else {
					// Past the loaded entries, stages cycle through entries 11 onward. With 20
					// entries, stage 25 maps to 11 + 14 % 9 = 16, and stage 20 maps back to 11.
					// This needs more than 11 entries.
					index = LOOP_START_STAGE + (stage - LOOP_START_STAGE) % (mList.Count - LOOP_START_STAGE);
				}

				mTable.Clear();
				DbStageChange info = mList[index];

				// テーブルをコピーする
				int nonZeroRateCount = 0;
				mRateTotal = 0;
				// The count of nonzero weights decides reduction. Drawn panels are removed only
				// when at least three weights are nonzero, so a table with one or two choices
				// keeps offering them.
				for (int i = 0; i < DbStageChange.TableCount; i++) {
					int rate = info.GetTable(i);
					mRateTotal += rate;
					if (rate > 0) {
						nonZeroRateCount++;
					}
					mTable.Add(rate);
				}
				
				// 出現したら消すかどうか
				mIsReduce = nonZeroRateCount >= 3;

				mCurrentStage = stage;
			}
		}
		
		// 実際のロジック
		private SpringTV.Type GetNextStageInner(bool isNeedBank, System.Random rnd)
		{
			SpringTV.Type resultType = SpringTV.Type.Spikes;	// 仮決定

			// 追われそうならバンク出現
			if (isNeedBank) {
				resultType = SpringTV.Type.Bank;
			} else {
				// テーブルの合計値を元に、現在のテーブルを参照して図柄を決める
				int randomValue = rnd.Next(0, mRateTotal);

				// Next returns a value from 0 to mRateTotal-1, and subtracting the weights in
				// order finds its slot. Weights {2,0,3} with value 3 give 1, then 1, then -2,
				// which chooses index 2. If the total is 0, no weight turns the value negative and
				// Spikes stays the result.
				for (int i = 0; i < mTable.Count; i++) {
					randomValue -= mTable[i];
					if (randomValue < 0) {
						resultType = (SpringTV.Type)i;
						break;
					}
				}
			}

			// A forced Bank is also removed from the table when reduction is on.
			ReduceTable((int)resultType);
			
			return resultType;
		}

		// 出現した図柄をテーブルから除く
		private void ReduceTable(int selected)
		{
			if (mIsReduce) {
				mRateTotal -= mTable[selected];
				mTable[selected] = 0;
			}
		}
	}
}
