// Stand-in for the social-platform SDK's HSPResult: the outcome of a call, code 0 on success.
public class HSPResult
{
	internal static readonly HSPResult Success = new HSPResult( 0, "", "success" );

	private readonly int m_code;
	private readonly string m_domain;
	private readonly string m_detail;

	internal HSPResult( int code, string domain, string detail )
	{
		m_code = code;
		m_domain = domain;
		m_detail = detail;
	}

	public int GetCode()
	{
		return m_code;
	}

	public string GetDomain()
	{
		return m_domain;
	}

	public bool IsSuccess()
	{
		return m_code == 0;
	}

	public override string ToString()
	{
		return "HSPResult(code " + m_code + ( m_domain == "" ? "" : ", " + m_domain ) + ": " + m_detail + ")";
	}
}
