/*
 * Serializable record of one benefit rate for an inclusive age band and sex.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	[Serializable()]
	public class BenefitRateData
	{
		public BenefitRateData()
		{
		}
		public int	AgeLow;
		public int	AgeHigh;
		public int	Sex;
		public decimal	Rate;
	}
}
