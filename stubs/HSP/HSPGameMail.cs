// Stand-in for the social-platform SDK's HSPGameMail: only its callback type is used.
using System.Collections.Generic;

public class HSPGameMail
{
	public interface HSPLoadGameMailsForPageCB
	{
		void OnGameMailsLoad( List<HSPGameMail> mails, int totalCount, HSPResult result );
	}
}
