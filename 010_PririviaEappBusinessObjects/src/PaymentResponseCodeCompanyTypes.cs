/*
 * Card companies a payment response can name, with Unknown as 0.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public enum PaymentResponseCodeCompanyTypes 
	{
		Unknown,
		Visa,
		MasterCard,
		Discover
	};
}
