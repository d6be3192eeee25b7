using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// An entry of the sale index kept beside the sales; found by the sale's id.
	/// </summary>
	[Serializable]
	public class EappSaleIndex
	{
		private string _SaleId = string.Empty;
		private EappSaleInfo _Info = new EappSaleInfo();

		public string SaleId
		{
			get { return _SaleId; }
			set { _SaleId = value; }
		}

		public EappSaleInfo Info
		{
			get { return _Info; }
			set { _Info = value; }
		}
	}
}
