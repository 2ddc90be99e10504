/*
 * Declares a screen type that adds nothing to what it inherits from ResultsFlowScreen.
 */
using UnityEngine;

public class ScoreBreakDownScreen : ResultsFlowScreen
{
}
