/*
 * Round-trips text through CipherRsa. Awake loads both key files from Resources and sets up the
 * cipher once. The GUI then encrypts the entered text to Base64 and decrypts that Base64 back for
 * comparison.
 */
using System;
using UnityEngine;
using Belletra;

public class TestBoot_TestRsa : TestBoot_TestBase
{
	private string plainText { get; set; }
	private string encryptedText { get; set; }
	private string decryptedText { get; set; }

	private System.Action m_onGUI;

    public TestBoot_TestRsa()
	{
	}

    //-------------------------------------------
    // [Monobehaviour]
    //-------------------------------------------
    private void Awake()
    {
		plainText = "12345";
		encryptedText = string.Empty;
		decryptedText = string.Empty;

		TextAsset publicKeyFile  = Resources.Load("Sdl/pub") as TextAsset;
		TextAsset privateKeyFile = Resources.Load("Sdl/pri") as TextAsset;
		// Runs in Awake, before any OnGUI, so both keys are set by the time a button is pressed.
		CipherRsa.InitializePrivateKey(privateKeyFile.bytes, "<PRIVATE_KEY_PASSWORD>");
		CipherRsa.InitializePublicKey(publicKeyFile.bytes);
	}

    private void OnEnable()
    {
		// Each enable restarts at the main view; OnGUI calls whichever view m_onGUI holds.
		m_onGUI = OnGUI_Main;
	}

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }

	private void OnGUI()
	{
		if ( m_onGUI != null )
		{
			m_onGUI();
		}
	}

	private void OnGUI_Main()
	{
		plainText = GUILayout.TextField( plainText, GUILayout.MinHeight(100f) );
		GUILayout.Label("Encrypted : ");
		// The returned text is discarded, so this field only shows the last Encrypt result, and
		// typing in it does not change encryptedText.
		GUILayout.TextField(encryptedText, GUILayout.MinHeight(100f));

		GUILayout.Label("Decrypted : " + decryptedText);
		GUILayout.Space(40f);

		if ( GUILayout.Button( "Encrypt", GUILayout.MinHeight(100f) ) )
		{
			encryptedText = Belletra.CipherRsa.EncryptToBase64( plainText );
		}
		if ( GUILayout.Button( "Decrypt", GUILayout.MinHeight(100f) ) )
		{
			// Decrypts the last Encrypt output, not the plain text field.
			decryptedText = Belletra.CipherRsa.DecryptFromBase64( encryptedText );
		}
		if ( GUILayout.Button( "Back", GUILayout.MinHeight(100f) ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Rsa, TestBootState.emFlow.Main );
		}
	}
}
