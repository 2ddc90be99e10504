// Stand-in for the social-platform SDK's HSPCoinHistory: one entry of a coin history; none is made.
public class HSPCoinHistory
{
	private HSPCoinHistory()
	{
	}
}
