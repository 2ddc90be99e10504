/// <summary>
/// Stand-in for the runner's gesture direction (the runner is not in this repository): the way the
/// player swiped in an aerial trick.
/// </summary>
public enum CartesianDir
{
	Up,
	Down,
	Left,
	Right,
}
