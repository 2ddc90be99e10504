// Stand-in for the social-platform SDK's HSPUiFactory: makes the address of an SDK screen.
public class HSPUiFactory
{
	public static HSPUiUri GetUiUri( string name )
	{
		return new HSPUiUri( name );
	}
}
