/*
 * Holds one record of game tuning values and fills it from a packed binary table. DbCtrGame keeps
 * a single DbGameInfo for its whole life. Make overwrites its fields from the buffer, Clear zeroes
 * them through Reset, and GetDbGameInfo hands out that same instance, so callers holding it see
 * later reloads and clears. Every value is stored as a 32-bit integer in thousandths and turned
 * into a float when read.
 */
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// Plain holder of tuning values; every field is zero until a Make call fills it.
	/// </summary>
	public class DbGameInfo
	{
		public float MagnetDuration { get; set; }
		public float ShieldDuration { get; set; }
		public float FeverGaugeIncRing { get; set; }
		public float FeverGaugeIncStreak { get; set; }
		public float FeverDuration { get; set; }
		public float StreakScore { get; set; }
		public float EnemyScoreRolling { get; set; }
		public float EnemyScoreHoming { get; set; }
		public float EnemyScoreDiving { get; set; }
		public float MileageScore { get; set; }
		public float FlyingScore { get; set; }
		public float BankAppearSec { get; set; }
		public float BankAppearProb { get; set; }
		public float GoldEnemyComboMag { get; set; }
		public float DefaultSpeed { get; set; }
		public float MaxSpeed { get; set; }
		public float OnceUpSeed { get; set; }
		public float PearlScoreGold { get; set; }
		public float PearlScoreSilver { get; set; }
		public float PearlScoreCopper { get; set; }
		public float FinalBankedRingsIncRate { get; set; }
		public float ForwardAttackRecoveryTime { get; set; }
		public float EvenDashLength { get; set; }
		public float BonusMedalFrequency { get; set; }
		public float BonusFeverTime { get; set; }
		public float ChaoTokenDistanceCopper { get; set; }
		public float ChaoTokenDistanceSilver { get; set; }
		public float ChaoTokenDistanceGold { get; set; }
		public float ChaoTokenDistancePlatinum { get; set; }
		public float ChaoTokenFrequency { get; set; }

		public DbGameInfo()
		{
			Reset();
		}

		/// <summary>
		/// Sets every field back to zero. Both the constructor and DbCtrGame.Clear call it, so a
		/// cleared record looks the same as a new one.
		/// </summary>
		public void Reset()
		{
			ChaoTokenFrequency = 0;
			ChaoTokenDistancePlatinum = 0;
			ChaoTokenDistanceGold = 0;
			ChaoTokenDistanceSilver = 0;
			ChaoTokenDistanceCopper = 0;
			
			BonusFeverTime = 0;
			BonusMedalFrequency = 0;
			EvenDashLength = 0;
			ForwardAttackRecoveryTime = 0;
			FinalBankedRingsIncRate = 0;
			PearlScoreCopper = 0;
			PearlScoreSilver = 0;
			PearlScoreGold = 0;
			OnceUpSeed = 0;
			MaxSpeed = 0;
			DefaultSpeed = 0;
			GoldEnemyComboMag = 0;
			BankAppearProb = 0;
			BankAppearSec = 0;
			FlyingScore = 0;
			MileageScore = 0;
			EnemyScoreDiving = 0;
			EnemyScoreHoming = 0;
			EnemyScoreRolling = 0;
			StreakScore = 0;
			FeverDuration = 0;
			FeverGaugeIncStreak = 0;
			FeverGaugeIncRing = 0;
			ShieldDuration = 0;
			MagnetDuration = 0;
		}
	}

	public class DbCtrGame : DbCtrBase
	{
		/// <summary>
		/// Created once in the constructor and never replaced, so references returned by
		/// GetDbGameInfo stay valid across Clear and Make.
		/// </summary>
		private DbGameInfo				mInfo;

		//---------------------------------------------------------------------
		// インスタンス生成
		//---------------------------------------------------------------------
		public DbCtrGame()
		{
			mInfo = new DbGameInfo();
		}

		//---------------------------------------------------------------------
		// クリア
		//---------------------------------------------------------------------
		public override void Clear()
		{
			mInfo.Reset();
		}

		//---------------------------------------------------------------------
		// 作成
		//---------------------------------------------------------------------
		public override void Make(byte[] bytes, DbPackFileInfo fileInfo)
		{
			// With no file entry the current values stay as they were, which is zero after
			// construction or Clear.
			if (fileInfo == null) {
				return;
			}
			// Reading starts at the entry's offset. Unlike the list tables, this one reads a fixed
			// count of 30 values and does not consult fileInfo.end.
			int offset = fileInfo.offset;

			// 値を読み込む（小数３桁までしか入っていないので、１０００で割る）
			mInfo.MagnetDuration = GetValue(bytes, ref offset);
			mInfo.ShieldDuration = GetValue(bytes, ref offset);

			mInfo.FeverGaugeIncRing = GetValue(bytes, ref offset);
			mInfo.FeverGaugeIncStreak = GetValue(bytes, ref offset);
			mInfo.FeverDuration = GetValue(bytes, ref offset);

			mInfo.StreakScore = GetValue(bytes, ref offset);
			mInfo.EnemyScoreRolling = GetValue(bytes, ref offset);
			mInfo.EnemyScoreHoming = GetValue(bytes, ref offset);
			mInfo.EnemyScoreDiving = GetValue(bytes, ref offset);
			mInfo.MileageScore = GetValue(bytes, ref offset);
			mInfo.FlyingScore = GetValue(bytes, ref offset);

			mInfo.BankAppearSec = GetValue(bytes, ref offset);
			mInfo.BankAppearProb = GetValue(bytes, ref offset);

			mInfo.GoldEnemyComboMag = GetValue(bytes, ref offset);

			mInfo.DefaultSpeed = GetValue(bytes, ref offset);
			mInfo.MaxSpeed = GetValue(bytes, ref offset);
			mInfo.OnceUpSeed = GetValue(bytes, ref offset);

			mInfo.PearlScoreGold = GetValue(bytes, ref offset);
			mInfo.PearlScoreSilver = GetValue(bytes, ref offset);
			mInfo.PearlScoreCopper = GetValue(bytes, ref offset);

			mInfo.FinalBankedRingsIncRate = GetValue(bytes, ref offset);
			
			mInfo.ForwardAttackRecoveryTime = GetValue(bytes, ref offset);

			mInfo.EvenDashLength = GetValue(bytes, ref offset);

			mInfo.BonusMedalFrequency = GetValue(bytes, ref offset);

			mInfo.BonusFeverTime = GetValue(bytes, ref offset);

			mInfo.ChaoTokenDistanceCopper = GetValue(bytes, ref offset);
			mInfo.ChaoTokenDistanceSilver = GetValue(bytes, ref offset);
			mInfo.ChaoTokenDistanceGold = GetValue(bytes, ref offset);
			mInfo.ChaoTokenDistancePlatinum = GetValue(bytes, ref offset);

			mInfo.ChaoTokenFrequency = GetValue(bytes, ref offset);
		}

		//---------------------------------------------------------------------
		// ゲーム情報取得
		//---------------------------------------------------------------------
		public DbGameInfo GetDbGameInfo()
		{
			return mInfo;
		}


		//---------------------------------------------------------------------
		// プライベートメソッド
		//---------------------------------------------------------------------
		private float GetValue(byte[] bytes, ref int offset)
		{
			// Converts a stored integer in thousandths to a float, so 1500 becomes 1.5 and 250
			// becomes 0.25. The read also advances offset for the next call.
			return Utility.GetValueInt32(bytes, ref offset) / 1000.0f;
		}
	}
}
