/*
 * Card credit kinds, with 98 and 99 kept apart from real kinds.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public enum PaymentResponseCodeCreditTypes  : int
	{
		Unknown=0,
		Credit=1,
		Debit=2,
        PrePaid=3,
        InvalidChecksum = 98,
        NotAccepted= 99
    };
}
