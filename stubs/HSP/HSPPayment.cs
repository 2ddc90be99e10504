// Stand-in for the social-platform SDK's HSPPayment: takes no payment, so a purchase answers unpaid
// (a failed result).
public class HSPPayment
{
	public interface HSPPurchaseCB
	{
		void OnPurchase( HSPResult result );
	}

	private const int NotPaid = 1;

	public static void Purchase( string productId, HSPPurchaseCB callback )
	{
		HSPCallbacks.Post( () => callback.OnPurchase( new HSPResult( NotPaid, "HSPPayment", "not paid: the stand-in takes no payment" ) ) );
	}

	public static void ClosePaymentService()
	{
	}
}
