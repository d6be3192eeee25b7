/*
 * Serializable fee amount and factor code for an inclusive age band.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	[Serializable()]
	public class PolicyFeeData
	{
		public PolicyFeeData()
		{
		}
		public int		AgeLow;
		public int		AgeHigh;
		public decimal	Fee;
		public string	FactorCode;
	}
}
