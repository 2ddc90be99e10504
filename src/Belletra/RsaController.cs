/*
 * Singleton that loads the RSA public and private keys from Resources once and wraps the CipherRsa
 * Base64 calls in a URL-safe alphabet.
 */
using Ionic.Zlib;
using UnityEngine;

namespace Belletra
{
    public class RsaController
    {
		private static RsaController mInstance = null;
		public static RsaController Instance	{ get { return mInstance; } }

		public static void Create()
		{
			if( mInstance == null ) {
				// The constructor stores itself in mInstance, so this check is what leads on to
				// loading the keys.
				new RsaController();
				if( mInstance != null ) {
					mInstance.Intialize();
				}
			}
		}

		public RsaController()	
		{ 
			mInstance = this;
		}
		
		protected void Intialize()
		{
			TextAsset objUp = Resources.Load( "Sdl/obj_up" ) as TextAsset;
			CipherRsa.InitializePublicKey( objUp.bytes );

			TextAsset objDown = Resources.Load( "Sdl/obj_down" ) as TextAsset;
			CipherRsa.InitializePrivateKey( objDown.bytes, "PFX_PASSWORD_PLACEHOLDER" );
		}

		public string EncryptToBase64( string plainText )
		{
			string str = CipherRsa.EncryptToBase64( plainText );
			// Maps to the URL-safe alphabet: "a+b/" becomes "a-b_", and '=' padding is kept;
			// DecryptFromBase64 reverses the mapping before decoding.
			str = str.Replace( '+', '-' );
			str = str.Replace( '/', '_' );
			
			return str;
		}

		public string DecryptFromBase64( string cipherBase64Text )
		{
			cipherBase64Text = cipherBase64Text.Replace( '-', '+' );
			cipherBase64Text = cipherBase64Text.Replace( '_', '/' );
            string str = CipherRsa.DecryptFromBase64( cipherBase64Text );

			return str;
		}
    }
}
