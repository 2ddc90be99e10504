/// <summary>
/// Which update a script is in: its first, or one of those after it.
/// </summary>
public enum UpdateState
{
	FirstUpdate,
	NextUpdate
}
