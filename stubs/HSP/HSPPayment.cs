// Stand-in for the social-platform SDK's HSPPayment: takes no payment. A purchase answers unpaid (a
// failed result) unless a test has called SetPaidForTest.
public class HSPPayment
{
	public interface HSPPurchaseCB
	{
		void OnPurchase( HSPResult result );
	}

	private const int NotPaid = 1;

	private static bool s_paid;

	/// <summary>For tests only: whether purchases answer paid from now on.</summary>
	public static void SetPaidForTest( bool paid )
	{
		s_paid = paid;
	}

	public static void Purchase( string productId, HSPPurchaseCB callback )
	{
		HSPResult result = s_paid ? HSPResult.Success : new HSPResult( NotPaid, "HSPPayment", "not paid: the stand-in takes no payment" );
		HSPCallbacks.Post( () => callback.OnPurchase( result ) );
	}

	public static void ClosePaymentService()
	{
	}
}
