/*
 * Checks that RsaController, once created, encrypts to Base64 with no '+' or '/' and decrypts the
 * text back unchanged.
 */
using Belletra;
using Xunit;

namespace Game.Tests
{
	public class RsaControllerTests
	{
		[Fact]
		public void RoundTripsInTheUrlSafeAlphabet()
		{
			RsaController.Create();
			string encrypted = RsaController.Instance.EncryptToBase64( "session=1234" );
			Assert.DoesNotContain( "+", encrypted );
			Assert.DoesNotContain( "/", encrypted );
			Assert.Equal( "session=1234", RsaController.Instance.DecryptFromBase64( encrypted ) );
		}
	}
}
