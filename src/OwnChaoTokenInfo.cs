/*
 * Shows an icon and a count for each configured token id, with m_tokenId, m_image and m_count
 * matched by index. On enable, one coroutine per id waits a frame, loads the texture with a
 * reference-counted DLC load, and reads the owned count from PlayerState. On disable, each
 * reference is released. A successful token exchange refreshes every count.
 */
using UnityEngine;
using System.Collections;

public class OwnChaoTokenInfo : MonoBehaviour
{
	[SerializeField] private int[]		m_tokenId;
	[SerializeField] private UITexture[]m_image;
	[SerializeField] private UILabel[]	m_count;


	void Start()
	{
		EventDispatch.RegisterInterest( "ServerTokenExchange_Succeeded", this );
		EventDispatch.RegisterInterest( "ServerTokenExchange_Failed", this );
	}

	void OnEnable()
	{
		for ( int i = 0; i < m_tokenId.Length; ++i )
		{
			StartCoroutine( Coroutine_LoadTexture( m_tokenId[ i ] ) );
		}
	}

	IEnumerator Coroutine_LoadTexture( int id )
	{
		yield return null;

		// Reference-counted load, paired with UnloadWithRefCnt for the same id in OnDisable; the
		// image is set when the load succeeds.
		Belletra.DLCManager.LoadWithRefCnt( id, ( Belletra.AssetBundleResult result ) =>
											{
												Texture texture = result.Texture;
												SetImage( id, texture );
											},
											( Belletra.AssetBundleResult result ) =>
											{
											} );
		// The count is read right after the load call is made, without waiting for the texture.
		int num = ServerInterface.PlayerState.GetNumItemById( id );
		SetNum( id, num );
	}

	void OnDisable()
	{
		for ( int i = 0; i < m_tokenId.Length; ++i )
		{
			Belletra.DLCManager.UnloadWithRefCnt( m_tokenId[ i ] );
		}
	}

	public void UpdateNum()
	{
		for ( int i = 0; i < m_tokenId.Length; ++i )
		{
			int id = m_tokenId[ i ];
			int num = ServerInterface.PlayerState.GetNumItemById( id );
			SetNum( id, num );
		}
	}

	public void SetNum( int id, int num )
	{
		int index = -1;
		// If an id appears more than once, the last matching index is used.
		for ( int i = 0; i < m_tokenId.Length; ++i )
		{
			if ( m_tokenId[ i ] == id )
			{
				index = i;
			}
		}
		// An id that is not configured, or that has no label at its index, leaves every count
		// unchanged.
		if ( index > -1 && index < m_count.Length )
		{
			// Zero-padded to three digits, so 5 shows as "005".
			m_count[ index ].text		= num.ToString( "D3" );
			m_count[ index ].active		= true;
		}
	}

	public void SetImage( int id, Texture tex )
	{
		if ( m_image != null )
		{
			int index = -1;
			for ( int i = 0; i < m_tokenId.Length; ++i )
			{
				if ( m_tokenId[ i ] == id )
				{
					index = i;
				}
			}
			if ( tex != null )
			{
				m_image[ index ].mainTexture = tex;
				m_image[ index ].active = true;
			}
			else
			{
				m_image[ index ].active = false;
			}
		}
	}

	private void Event_ServerTokenExchange_Succeeded( ServerPlayerState playerState )
	{
		UpdateNum();
	}

	private void Event_ServerTokenExchange_Failed( ServerInterface.StatusCode statusCode )
	{
	}
}
