/*
 * Shows one chao in the chao menu grid. Init stores the parent window and the chao's server state,
 * then loads the chao's texture asset; once it arrives, the callback fills in the name, level,
 * rarity, status button, leader/sub mark, selection frame and power rank. The select button stays
 * hidden until that load succeeds, so an item can't be tapped before it has data. Tapping it tells
 * the parent MenuChaoWindow which chao is selected, opens a chao popup for the stored state and,
 * after a one-second wait, starts a tutorial that isn't done yet. A power-up success event redraws
 * the rank from the same stored state.
 */
using System.Collections;
using UnityEngine;

public class ChaoListItem : MonoBehaviour
{
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_levelLabel;
	[SerializeField] private UITexture m_chaoImage;
	[SerializeField] private UISprite[] m_rarityImage = new UISprite[3];
	[SerializeField] private UISprite[] m_rarityBgImage = new UISprite[3];
	[SerializeField] private GameObject m_buttonObject;
	[SerializeField] private UISprite m_selectImage;
	[SerializeField] private UISprite m_leaderImage;
	[SerializeField] private UISprite m_subImage;
	[SerializeField] private ChaoPowerRank m_chaoPowerRank;

	private MenuChaoWindow m_parentWindow;
	private ServerChaoState m_chaoState;
	private bool m_isSelected;

	public void SetPosition( Vector3 pos )
	{
		transform.localPosition = pos;
	}

	public void Init( MenuChaoWindow parent, ServerChaoState state )
	{
		// Hidden first so a reused item shows no button while its asset loads. It also stays
		// hidden when the state is null or its Id is not positive.
		m_buttonObject.SetActive( false );

		m_parentWindow = parent;
		m_chaoState = state;

		if ( m_chaoState == null )
			return;
		
		if ( m_chaoState.Id > 0 )
		{			
			// The asset id is rebuilt from the index part of the chao's Id, with a fixed first
			// argument. The loaded bundle supplies the chao's texture.
			int assetId = Belletra.Constants.MakeId( 41, Belletra.Constants.GetIdIndex( m_chaoState.Id ) );			
		
			Belletra.DLCManager.Instance.Load( assetId,
				delegate( Belletra.AssetBundleResult result ) // success callback
				{
					// The callback reads m_chaoState when the load completes, so it uses whatever
					// state the item holds at that moment.
					string chaoName = Belletra.DataMediator.GetNameById( m_chaoState.Id );
					Texture chaoTexture = result.Texture;

					SetChaoImage( chaoTexture );
					SetName( chaoName );
					// SetLevel runs before SetStatus so that a MaxLevel status can replace the
					// number with "Lv.Max".
					SetLevel( m_chaoState.Level );
					SetRarity( m_chaoState.Rarity );
					SetStatus( m_chaoState.Status );
					SetDealing( m_chaoState.Dealing );
					SetSelect( false );

					// Show rank.
					m_chaoPowerRank.SetRank( m_chaoState.PowerUpLevel, ChaoPowerRank.emFormat.NumCount );
				},
				delegate( Belletra.AssetBundleResult result ) // failure callback
				{
				} );
		}
	}

	public void SetChaoImage( Texture tex )
	{
		if ( m_chaoImage != null )
		{
			// A null texture hides the image instead of showing an empty one.
			if ( tex != null )
			{
				m_chaoImage.mainTexture = tex;
				m_chaoImage.active = true;
			}
			else
			{
				m_chaoImage.active = false;
			}
		}
	}

	public void SetStatus( ServerChaoData.ChaoStatus status )
	{
		if ( m_buttonObject != null )
		{
			// Only Owned and MaxLevel make the item tappable; any other status hides the button.
			switch ( status )
			{
				case ServerChaoData.ChaoStatus.Owned:
					m_buttonObject.SetActive( true );
					break;
				case ServerChaoData.ChaoStatus.MaxLevel:
					SetLevel( "Max" );
					m_buttonObject.SetActive( true );
					break;
				default:
					m_buttonObject.SetActive( false );
					break;
			}
		}
	}
	
	public void SetDealing( ServerChaoState.ChaoDealing dealing )
	{
		if ( m_leaderImage != null && m_subImage != null )
		{
			switch ( dealing )
			{
				case ServerChaoState.ChaoDealing.Leader:
					m_leaderImage.active = true;
					m_subImage.active = false;
					break;
				case ServerChaoState.ChaoDealing.Sub:
					m_leaderImage.active = false;
					m_subImage.active = true;
					break;
				default:
					m_leaderImage.active = false;
					m_subImage.active = false;
					break;
			}
		}
	}

	public void SetName( string name )
	{
		if ( m_nameLabel != null )
		{
			// An empty name hides the label instead of showing a blank one.
			if ( name != string.Empty )
			{
				m_nameLabel.text = name;
				m_nameLabel.active = true;
			}
			else
			{
				m_nameLabel.active = false;
			}
		}
	}

	public void SetLevel( int level )
	{
		// Zero or negative levels hide the label; for example, 7 shows "Lv.7".
		if ( level > 0 )
		{
			SetLevel( level.ToString() );
		}
		else
		{
			SetLevel( string.Empty );
		}
	}

	public void SetLevel( string level )
	{
		if ( m_levelLabel != null )
		{
			if ( level != string.Empty )
			{
				m_levelLabel.text = "Lv." + level;
				m_levelLabel.active = true;
			}
			else
			{
				m_levelLabel.active = false;
			}
		}
	}

	public void SetRarity( int rarity )
	{
		int imageSize = 3;
		// Rarity 3 or above leaves the icons unchanged. Rarity 0 to 2 shows only the matching
		// rarity sprite and background, and a negative value hides all of them.
		if ( imageSize <= rarity )
			return;

		for ( int i = 0; i < imageSize; ++i )
		{
			if ( m_rarityImage[i] != null )
			{
				bool enabled = false;
				if ( i == rarity )
					enabled = true;

				m_rarityImage[i].enabled = enabled;
			}
			if ( m_rarityBgImage[i] != null )
			{
				bool enabled = false;
				if ( i == rarity )
					enabled = true;

				m_rarityBgImage[i].enabled = enabled;
			}
		}
	}

	public void SetSelect( bool isSelect )
	{
		if ( m_selectImage != null )
		{
			m_selectImage.active = isSelect;
		}
	}

	private void Start()
	{
		// Registered in Start, so rank refreshes only begin once the object has started.
		EventDispatch.RegisterInterest( "ServerChaoPowerUp_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerChaoPowerUp_Failed", this );
	}

	// //////////////////////////////////////////////////////
	// Trigger.
	//

	private void Trigger_SelectButton()
	{
		// The tutorial below starts even when no state is set; only the selection and popup need
		// one.
		if ( m_chaoState != null )
		{
			// Lets the parent window move the selection frame to this item before the popup opens.
			m_parentWindow.Select( this, m_chaoState.Id );

			PopupChao chaoPopup = PopupBase.Create< PopupChao >( DialogStack.Type.ChaoPopup );
			chaoPopup.SetContentByState( m_chaoState, false, true );
			chaoPopup.SetButtonType( PopupChao.emOkButtonType.LeaderOrSub );
		}
		// Call new tutorial.
		StartCoroutine( StartTutorial(Belletra.Constants.Tutorial.emId._17, null, 1.0f) );
	}

	private void Event_ServerChaoPowerUp_Succeeded( ServerChaoPowerUpState chaoPowerUpState, int numFreeRedRings, int numBuyRedRings )
	{
		if ( m_chaoState == null )
			return;
		// The event arguments are not used; the rank is reread from the stored state's
		// PowerUpLevel.
		m_chaoPowerRank.SetRank( m_chaoState.PowerUpLevel, ChaoPowerRank.emFormat.NumCount );
	}


	private void Event_ServerChaoPowerUp_Failed( ServerInterface.StatusCode statusCode )
	{
	}

	// チュートリアル表示
	private IEnumerator StartTutorial( Belletra.Constants.Tutorial.emId id, System.Action action, float seconds )
	{
		// Waits the given seconds before checking, so a tutorial finished during the wait is not
		// started again.
		yield return new WaitForSeconds( seconds );
		if ( MenuTutorialSystem.Instance.IsDone(id) == false )
		{// チュートリアルが終わっていなければ行う処理を移譲
			MenuTutorialSystem.Instance.StartTutorial(id, action);
		}
	}
}
