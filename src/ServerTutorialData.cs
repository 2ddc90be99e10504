/// <summary>
/// Holds one tutorial's id and completion flag; a new instance starts as complete.
/// </summary>
public class ServerTutorialData
{
	public	int	id
	{
		set; get;
	}

	public	bool	isComplete
	{
		set; get;
	}

	public	ServerTutorialData()
	{
		id			= 0;
		isComplete	= true;
	}

	public	void	CopyTo( ServerTutorialData to )
	{
		to.id			= id;
		to.isComplete	= isComplete;
	}
}
