/*
 * Shows icons for the run modifiers chosen for a run. LoadTexture starts one download per used
 * item id and IsLoading reports whether any are still pending. The callbacks put each texture into
 * the slot whose id matches. On a new game, loaded textures are packed into the leading icon
 * objects, and a table maps each modifier type to its position in the use list. Activation plays
 * particles at that icon, while finishing or suspending clears the icons, unloads the textures and
 * resets the table. The static methods reach the instance through the singleton set in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunModifierHUD : MonoBehaviour
{
	[SerializeField] private ParticleSystem m_particles;

	private int m_loadCount = 0;

	private Vector3 m_initTrans;
	private static RunModifierHUD m_singleton;

	[SerializeField]
	private GameObject[] m_runModifierIcons	= new GameObject[MODIFIER_NUM];
	
	private Texture[] m_texture             = new Texture[MODIFIER_NUM];
	private string[] m_key					= new string[MODIFIER_NUM];
	
	/// <summary>
	/// Maps each modifier type to its index in the use-item list, or to -1 when the type is not in
	/// use.
	/// </summary>
	private int[] m_typeIndexTable = new int[ServerConstants.RunModifierNum];

	/// <summary>
	/// Static initialisers run before any instance exists, so the instance arrays above are created
	/// with 10 slots.
	/// </summary>
	private static int MODIFIER_NUM = 10;
	
	void Start ()
    {
		m_singleton = this;

        EventDispatch.RegisterInterest("OnNewGameStarted", this);
        EventDispatch.RegisterInterest("OnGameFinished", this);
		EventDispatch.RegisterInterest( "OnModifierActivated", this );
		EventDispatch.RegisterInterest( "OnGameSuspended", this );

		m_initTrans = this.transform.position;

		for(int i=0; i<m_typeIndexTable.Length; ++i)
		{
			m_typeIndexTable[i] = -1;
		}
    }

	void Event_OnNewGameStarted()
	{
		transform.position = m_initTrans;
	
		int runModifierNum = 0;
		// Icons are packed. If only slots 0 and 2 hold textures, icons 0 and 1 show them and the
		// rest are hidden.
		for( int i = 0; i < MODIFIER_NUM; i++ )
		{
			if ( null != m_texture[i] )
			{
				m_runModifierIcons[runModifierNum].SetActive(true);

                UITexture tex = m_runModifierIcons[runModifierNum].GetComponentInChildren<UITexture>();

                tex.mainTexture = m_texture[i];
				runModifierNum++;
			}
		}

		for( int i = runModifierNum; i < m_runModifierIcons.Length; i++ )
		{
			m_runModifierIcons[i].SetActive(false);
		}


		List<int> useItemIDList = RunModifierStorage.UseItemIDList;
		// Types whose item id is absent from the use list keep -1, set in Start or by the last
		// unload.
		for(int i=0; i<ServerConstants.RunModifierNum; ++i)
		{
			var id = ServerPlayerState.GetItemID((ServerConstants.RunModifierType)i);

			for(int j=0; j<useItemIDList.Count; ++j)
			{
				if(useItemIDList[j] == id)
				{
					m_typeIndexTable[i] = j;
					break;
				}
			}
		}
	}

	void Event_OnGameFinished()
	{
		// Get rid of the icon GameObjects
		for( int i = 0; i < m_runModifierIcons.Length; i++ )
		{
			var tex = m_runModifierIcons[i].GetComponentInChildren<UITexture>();

			if(tex)
			{
				tex.mainTexture = null;
			}

			m_runModifierIcons[i].SetActive(false);
		}

		UnloadTexture();
    }

	void Event_OnGameSuspended()
    {
		Event_OnGameFinished();		// Logic is the same
    }

	private void Event_OnModifierActivated( ServerConstants.RunModifierType modifierActivated )
	{
		int index = m_typeIndexTable[(int)modifierActivated];

		// Icon particles play only for mapped types with an icon, while the per-type effects below
		// play regardless. The icons are packed, so a slot's icon follows the loaded slots before it.
		if(index >= 0 && m_texture[index] != null)
		{
			// Counts the loaded slots before this one to find its packed icon. For example, with
			// slots 0, 2 and 3 loaded, index 3 maps to icon 2.
			int icon = 0;
			for(int i=0; i<index; ++i)
			{
				if(m_texture[i] != null)
				{
					icon++;
				}
			}
			m_particles.transform.position = m_singleton.m_runModifierIcons[icon].transform.position;
			ParticlePlayer.Play( m_particles );
		}

		switch( modifierActivated )
		{
		case ServerConstants.RunModifierType.EnemyCombo:
			ParticlePlayer.Play( ParticleControllerScript.instance.m_enemyComboParticles );
			break;

		case ServerConstants.RunModifierType.GoldenEnemy:
			ParticlePlayer.Play( ParticleControllerScript.instance.m_goldenEnemyKillParticles );
			break;

		case ServerConstants.RunModifierType.RingStreak:
			Audio.PlayClip( RunModifierStorage.RingStreakAudio, false );
			break;
		default:
			break;
		}
	}


	public static void LoadTexture()
	{
		m_singleton.LoadTextureInner();
	}

	public static bool IsLoading()
	{
		return m_singleton.m_loadCount > 0;
	}

	void LoadTextureInner()
	{
		// Each request adds one and each success or failure callback subtracts one, so IsLoading
		// becomes false once every callback has arrived.
		m_loadCount = 0;
		
		var useItemIDList = RunModifierStorage.UseItemIDList;
		
		for(int i=0; i<useItemIDList.Count; ++i)
		{
			var id = useItemIDList[i];
			m_key[i] = Belletra.DLCManager.Instance.Load(id, DidDownloadSuccess, DidDownloadFailure);
			m_loadCount++;
		}
	}
	
	void DidDownloadSuccess(Belletra.AssetBundleResult result)
	{
		var useItemIDList = RunModifierStorage.UseItemIDList;

		for(int i=0; i<useItemIDList.Count; ++i)
		{
			var id = useItemIDList[i];

			// A result goes to the first empty slot whose id appears in the asset path, and the
			// break makes sure one result fills only one slot.
			if(m_texture[i] == null && result.Path.Contains(id.ToString()))
			{
				m_texture[i] = result.Texture;
				break;
			}
		}
		
		m_loadCount--;
	}
	
	void DidDownloadFailure(Belletra.AssetBundleResult result)
	{
		m_loadCount--;
	}

	void UnloadTexture()
	{
		for(int i=0; i<m_texture.Length; i++)
		{
			// Only slots that received a load key are released, so the key array decides what gets
			// unloaded.
			if(m_key[i] != null)
			{
				m_texture[i] = null;
				Belletra.DLCManager.Instance.UnloadWithCancel(m_key[i]);
				m_key[i] = null;
			}
		}
		
		for(int i=0; i<m_typeIndexTable.Length; i++)
		{
			m_typeIndexTable[i] = -1;
		}
	}

	public static Texture GetTexture(ServerConstants.RunModifierType type)
	{
		Texture tex = null;

		// Returns null for types that are not in the use list, and for slots whose download has
		// not yet succeeded.
		int index = m_singleton.m_typeIndexTable[(int)type];

		if(index >= 0)
		{
			tex = m_singleton.m_texture[index];
		}

		return tex;
	}
}
