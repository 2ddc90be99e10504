/*
 * Starts the shared social platform with this component as owner, and shuts it down on quit.
 */
using UnityEngine;

public class PlugInController : MonoBehaviour
{


	void Start()
	{
		//スタート前にSocialPlatformをアティバイトし、各SNSの更新処理ままわす。
		SocialPlatform.Init( this, 10239, "YOUR_GAME_ID", Belletra.Env.lineVersion );
	}

	void OnApplicationQuit()
	{
		SocialPlatform.Final();
	}
}
