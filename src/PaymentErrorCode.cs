/// <summary>
/// Why a payment through the social platform failed.
/// </summary>
public enum PaymentErrorCode
{
	ErrorUnknown,
	ErrorPaymentCancelled,
}
