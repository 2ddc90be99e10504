/// <summary>
/// Holds one chao's server record and derives IsLvUp and IsNew by comparing it with an earlier
/// snapshot. The copy constructor reuses CopyTo, and both Check methods treat this object as the
/// newer state and srcData as the older.
/// </summary>
public class ServerChaoData
{
    public ServerChaoData()
    {
        Id				= 0;
		Level           = 0;
		Status			= ChaoStatus.NotOwned;
		Rarity			= -1;
		PowerUpLevel	= 0;
		IsLvUp			= false;
		IsNew			= false;
	}
    public ServerChaoData( ServerChaoData data )
    {
        data.CopyTo( this );
    }

    public int Id { get; set; }
	public int Level { get; set; }
	public ChaoStatus Status { get; set; }
	public int Rarity { get; set; }
	public int PowerUpLevel { get; set; }
	public bool IsLvUp { get; set; }
	public bool IsNew { get; set; }

	public void CopyTo( ServerChaoData to )
	{
		to.Id					= Id;
		to.Level				= Level;
		to.Status				= Status;
		to.Rarity				= Rarity;
		to.PowerUpLevel			= PowerUpLevel;
		to.IsLvUp				= IsLvUp;
		to.IsNew				= IsNew;
	}
	public void CheckIsLvUp( ServerChaoData srcData )
	{
		// Id 0 always clears the flag. Otherwise a set flag stays set, or it turns on when the
		// level rose above srcData's and is above 1, e.g. 1 to 2.
		IsLvUp	= ( 0 == Id ) ? false : IsLvUp || ( Level > srcData.Level && ( Level > 1 ) );
	}
	public void CheckIsNew( ServerChaoData srcData )
	{
		// Set when srcData was not owned and the chao now sits at level 1.
		IsNew	= ( 0 == Id ) ? false : IsNew || ( ( ChaoStatus.NotOwned == srcData.Status ) && ( Level == 1 ) );
	}

	public enum ChaoStatus
	{
        NotOwned = 0,
        Owned = 1,
        MaxLevel = 2
    }
}
