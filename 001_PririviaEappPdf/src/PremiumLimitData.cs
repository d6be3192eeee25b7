/*
 * Serializable minimum and maximum premium limits for an inclusive age band.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	[Serializable()]
	public class PremiumLimitData
	{
		public PremiumLimitData()
		{
		}
		public int		AgeLow;
		public int		AgeHigh;
		public double 	MinLimit;
		public double 	MaxLimit;
	}
}
