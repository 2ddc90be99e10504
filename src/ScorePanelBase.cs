/*
 * Abstract result panel that MenuResultWindow drives stage by stage: each DoUpdate method receives
 * the 0–1 counting fraction and returns true once its stage is finished. DoInitialize stores the
 * energy boost count before counting starts.
 */
using UnityEngine;
using Belletra;

public abstract class ScorePanelBase : MonoBehaviour
{
	protected const string FINAL_SCORE_SPRITE_NAME = "fig_score_";

	public abstract bool DoUpdate_ScoreCount(float currentScoreFraction);
	public abstract bool DoUpdate_CharaBonusCount(float currentScoreFraction);
	public abstract bool DoUpdate_LeaderChaoBonusCount(float currentScoreFraction);
	public abstract bool DoUpdate_SubChaoBonusCount(float currentScoreFraction);
	public abstract bool DoUpdate_RentalChaoBonusCount(float currentScoreFraction);
	public abstract bool DoUpdate_EnergyBoostBonusCount(float currentScoreFraction);
	
	/// <summary>
	/// Boost counters for subclasses; only the total is set here, by DoInitialize.
	/// </summary>
	protected int m_energyBoostcurrentNum = 0;
	protected int m_energyBoostNum = 0;

	public virtual void DoInitialize(int energyBoostNum)
	{
		m_energyBoostNum = energyBoostNum;
	}
}
