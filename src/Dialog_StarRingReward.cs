/// <summary>
/// The dialog that tells the player of a red star ring reward: a message popup with the text of
/// the reason, "STAR_RING_REWARD_" and the reason's name in capitals.
/// </summary>
public class Dialog_StarRingReward
{
	public static void Display(StarRingsRewards.Reason reason)
	{
		PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
		popup.SetMessageContent(LanguageStrings.First.GetString("STAR_RING_REWARD_" + reason.ToString().ToUpperInvariant()));
	}
}
