/*
 * Serializable health rate row; Rider.Rate reads VaryCode and PremiumKey to decide how Rate adds
 * up.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	[Serializable()]
	public class HealthRateData
	{
		public HealthRateData()
		{
		}
		public int		AgeLow;
		public int		AgeHigh;
		public int		Sex;
		public decimal	Rate;
		public string	VaryCode;
		public string	PremiumKey;
		public decimal	UnitVariation;
		public string   UnitVariationUse;
	}
}
