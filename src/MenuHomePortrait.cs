/// <summary>
/// On each enable, loads the current character's menu texture, using an id built from the
/// MenuCharacter DLC type.
/// </summary>
public class MenuHomePortrait : MenuTexture 
{
	// Use this for initialization
	void OnEnable()
	{
		int id = Belletra.Constants.MakeId( (int)Belletra.Constants.DLC.emType.MenuCharacter, (int)CharacterManager.CurrentCharacter );
		SetLoadTexture(id);
	}
}
