using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// The few facts of a sale shown in a list of sales without loading the sale.
	/// </summary>
	[Serializable]
	public class EappSaleInfo
	{
		public string SaleID = string.Empty;
		public string Description = string.Empty;
		public EappSale.SaleStatusEnumeration Status = EappSale.SaleStatusEnumeration.Open;
	}
}
