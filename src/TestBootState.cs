/*
 * Switches between test boot screens by keeping one screen object active at a time. A screen
 * raises OnTestBootNextFlow with the flow it leaves and the flow it wants, and the handler hides
 * the first and shows the second. Start shows Main. A flow with no screen object, GoGame, raises
 * TestBootRoot's destroy event instead.
 */
using System.Security.Cryptography;
using UnityEngine;
using Belletra;

public class TestBootState : MonoBehaviour
{
    public static readonly string TransitionFlowEventName = "OnTestBootNextFlow";

    public enum emFlow
    {
        GoGame,
        Main,
        Server,
        Texture,
        AssetBundle,
        Rsa,
        Purchase
    }

    [SerializeField]
    private TestBoot_TestBase mTestMain;

    [SerializeField]
    private TestBoot_TestBase mTestServer;

    [SerializeField]
    private TestBoot_TestBase mTestTexture;

    [SerializeField]
    private TestBoot_TestBase mTestAssetBundle;

    [SerializeField]
    private TestBoot_TestRsa  mTestRsa;

    [SerializeField]
    private TestBoot_TestPurchase mTestPurchase;

    private void Start()
    {
        EventDispatch.RegisterInterest( TransitionFlowEventName, this );

        EnableFlow( emFlow.Main, true );
    }
    private void OnDestroy()
    {
        EventDispatch.UnregisterInterest( TransitionFlowEventName, this );
    }

    /// <summary>
    /// The default case ignores enable, so passing GoGame as either the previous or the next flow
    /// raises the destroy event.
    /// </summary>
    private void EnableFlow( emFlow flow, bool enable )
    {
        switch ( flow )
        {
            case emFlow.Main:
                mTestMain.gameObject.SetActive( enable );
                break;
            case emFlow.Server:
                mTestServer.gameObject.SetActive( enable );
                break;
            case emFlow.Texture:
                mTestTexture.gameObject.SetActive( enable );
                break;
            case emFlow.AssetBundle:
                mTestAssetBundle.gameObject.SetActive( enable );
                break;
            case emFlow.Rsa:
                mTestRsa.gameObject.SetActive( enable );
                break;
            case emFlow.Purchase:
                mTestPurchase.gameObject.SetActive( enable );
                break;
            default:
                EventDispatch.GenerateEvent( TestBootRoot.OnDestroyEventName );
                break;
        }
    }

    /// <summary>
    /// Hides before showing, so the old screen's OnDisable runs before the new screen's OnEnable.
    /// </summary>
    private void Event_OnTestBootNextFlow( emFlow prevFlow, emFlow nextFlow )
    {
        EnableFlow(prevFlow, false);
        EnableFlow(nextFlow, true);
    }
}
