
/*
 * Four states for how many application records exist and are signed.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public enum EappSaleFormsSignedEnum 
	{
		NoAppRecords,
		NoAppsSigned,
		SomeAppsSigned,
		AllAppsSigned
	};
}
