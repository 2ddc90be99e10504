// Stand-in for the social-platform SDK's HSPUiUri: names a screen of the SDK and its parameters.
using System.Collections.Generic;

public class HSPUiUri
{
	private readonly string m_name;
	private readonly Dictionary<string, string> m_parameters = new Dictionary<string, string>();

	internal HSPUiUri( string name )
	{
		m_name = name;
	}

	public void SetParameter( string key, string value )
	{
		m_parameters[key] = value;
	}

	public override string ToString()
	{
		string text = m_name;
		foreach ( KeyValuePair<string, string> parameter in m_parameters )
		{
			text += " " + parameter.Key + "=" + parameter.Value;
		}
		return text;
	}
}
