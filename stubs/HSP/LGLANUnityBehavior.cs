// Stand-in for the notice-board SDK's LGLANUnityBehavior: this host shows no boards, so showing one
// logs which board and terms were asked for.
using UnityEngine;

public class LGLANUnityBehavior : MonoBehaviour
{
	public static readonly string gGameObjectName = "LGLANUnityBehavior";

	public void initLANSDK( string serviceId, string userId, string zone )
	{
		Debug.Log( "[LAN] " + serviceId + " for " + userId + " in " + zone );
	}

	public void showBoard( string board )
	{
		Debug.Log( "[LAN] no boards here; not shown: " + board );
	}

	public void showBoardWithTermsId( string board, string termsId, string property )
	{
		Debug.Log( "[LAN] no boards here; not shown: " + board + " " + termsId );
	}
}
