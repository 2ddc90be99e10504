// Stand-in for the social-platform SDK's HSPMessage: only its callback type is used.
public class HSPMessage
{
	public interface HSPSendPacketCB
	{
		void OnPacketSend( HSPResult result );
	}
}
