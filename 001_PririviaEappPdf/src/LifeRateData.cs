/*
 * Serializable life rate row keyed by an inclusive age band and sex.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	[Serializable()]
	public class LifeRateData
	{
		public LifeRateData()
		{
		}
		public int		AgeLow;
		public int		AgeHigh;
		public int		Sex;
		public decimal	Rate;
	}
}
