/// <summary>
/// An empty subclass that adds no members to ResultsFlowScreen.
/// </summary>
public class AfterHighScoreScreen : ResultsFlowScreen
{
}
