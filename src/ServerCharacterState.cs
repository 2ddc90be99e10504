using Belletra;

/// <summary>
/// One character as the player holds it: its id (type 30 and the character's index), level and
/// whether it is owned; its badge (type 14) with the badge's level and price; the tokens held
/// toward its unlock, those already spent and those it needs; and the red star rings of its next
/// step (the unlock while locked, the next level once owned). A state with id 0 stands for a
/// character the player's state does not list.
/// </summary>
public class ServerCharacterState
{
	public int Id { get; set; }
	public int Level { get; set; }
	public CharacterPossessionStatus Status { get; set; }
	public int BadgeId { get; set; }
	public int Cost { get; set; }

	public int m_badgeLevel;
	public int m_badgeCost;
	public int m_numTokens;			// tokens held, not spent yet
	public int m_currentUnlocks;	// tokens spent toward the unlock
	public int m_tokenCost;			// tokens the unlock needs

	public int GetBadgeLevel()
	{
		return m_badgeLevel;
	}

	public int GetBadgeCost()
	{
		return m_badgeCost;
	}

	/// <summary>
	/// The badge's price in a badge campaign now in its period, 0 when none runs.
	/// </summary>
	public int GetCampaignBadgeCost()
	{
		ServerCampaignData campaign = ServerInterface.CampaignState.GetCampaignInSession( Constants.Campaign.emType.CharacterBadgeLevel, BadgeId );
		return ( campaign != null ) ? campaign.iContent : 0;
	}
}
