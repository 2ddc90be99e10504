/*
 * Holds two static RSA keys: a public key read from PEM certificate text for encryption and a
 * private key loaded from PFX bytes for decryption. Each Initialize method must run before its
 * matching Base64 method, which throws while its key is still null. Both directions turn ASCII
 * text into RSA ciphertext with PKCS#1 v1.5 padding and carry the ciphertext as standard Base64.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;
using Ionic.Zlib;

namespace Belletra
{
	public class CipherRsa
	{
		static RSACryptoServiceProvider mDecryptRsaCSP;
		static RSACryptoServiceProvider mEncryptRsaCSP = null;

		public static void InitializePublicKey( byte[] bytes )
		{
			string objCertText = Encoding.ASCII.GetString( bytes );
			string objCertHeaderText = string.Format( "-----BEGIN CERTIFICATE-----" );
			string objCertFooterText = string.Format( "-----END CERTIFICATE-----" );

			// Starts just past the BEGIN marker, and the END marker is searched for from there, so
			// the substring holds only the Base64 body between them.
			int objHeaderIndex = objCertText.IndexOf( objCertHeaderText ) + objCertHeaderText.Length;
			int objFooterIndex = objCertText.IndexOf( objCertFooterText, objHeaderIndex );
			string objRawCertText = objCertText.Substring( objHeaderIndex, objFooterIndex - objHeaderIndex );

			// Base64文字列から改行を削除
			objRawCertText = objRawCertText.Replace( "\n", string.Empty );

			byte[] certBinary = Convert.FromBase64String( objRawCertText );

			var objCertificate = new X509Certificate2( certBinary );
			mEncryptRsaCSP = (RSACryptoServiceProvider)objCertificate.PublicKey.Key;
		}

		public static string EncryptToBase64( string plainText )
		{
			if( null == mEncryptRsaCSP ) {
				throw new System.Exception( "Rsa.EncryptToBase64 : mEncryptRsaCSP is null" );
			}

			byte[] plainBytes       = Encoding.ASCII.GetBytes( plainText );
			// Passing false selects PKCS#1 v1.5 padding, so the plaintext can be at most the key
			// size in bytes minus 11.
			byte[] encryptedBytes   = mEncryptRsaCSP.Encrypt( plainBytes, false );
			string cipherBase64Text = Convert.ToBase64String( encryptedBytes );

			return cipherBase64Text;
		}

		public static void InitializePrivateKey( byte[] pfxBytes, string password )
		{
			// Exportable lets the private key be exported from the loaded certificate.
			X509Certificate2 cert = new X509Certificate2( pfxBytes, password, X509KeyStorageFlags.Exportable );
			mDecryptRsaCSP = (RSACryptoServiceProvider)cert.PrivateKey;

			if( null == mDecryptRsaCSP ) {
				throw new System.Exception( "Rsa.InitializePrivateKey : mDecryptRsaCSP is null" );
			}
		}
		
		public static string DecryptFromBase64( string cipherBase64Text )
		{
			if( null == mDecryptRsaCSP ) {
				throw new System.Exception( "Rsa.DecryptFromBase64 : mDecryptRsaCSP is null" );
			}

			// Uses the same v1.5 padding as EncryptToBase64, so it expects text that was encrypted
			// with the matching public key.
			byte[] decryptedBytes = mDecryptRsaCSP.Decrypt( Convert.FromBase64String( cipherBase64Text ), false );

			if( null == decryptedBytes ) {
				throw new System.Exception( "Rsa.DecryptFromBase64 : decryptedBytes is null" );
			}

			string decryptedText = Encoding.ASCII.GetString( decryptedBytes );

			return decryptedText;
		}
	}
}
