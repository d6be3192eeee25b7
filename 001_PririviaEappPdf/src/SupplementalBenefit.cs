/*
 * Supplemental benefit data with lookups that pick rate rows by the applicant's sex and by an age
 * worked out under the given age rule and date.
 */
using System;
using System.Collections;	

namespace Pririvia.Eapp.Pdf 
{
	[Serializable()]
	public class SupplementalBenefitData
	{
		public int		AgeLow;
		public int		AgeHigh;
		public decimal	Vpu;
		public string	Assemble;
		public string	ShortName;
		public decimal	MinLimit;
		public string	MinLimitUse;
		public decimal	MaxLimit;
		public string	MaxLimitUse;
		public decimal	AssumedLimit;
		public string	AssumedLimitUse;
		public DateTime	EffectiveDate;
		public DateTime	LastEffectiveDate;
		public BenefitData Benefit;
		public ArrayList BenefitRateDataCollection;
		public ArrayList HealthBenefitRateDataCollection;

		/// <summary>
		/// Age is computed once from a 0 to 99 range. Every health row that matches on sex and
		/// falls within its inclusive bounds is kept in collection order, and an empty list means
		/// no row matched.
		/// </summary>
		public ArrayList GetHealthRate(DateTime dob, DateTime currentDate, CSex sex, AgeCalculationRuleEnumeration ageRule)
		{
			ArrayList list = new ArrayList();
			AgeRange ageRange = new AgeRange(0, 99, ageRule, currentDate);

			int age = ageRange.GetAge(dob);
			
			foreach(HealthRateData data in HealthBenefitRateDataCollection)
			{
				if (sex.Equals(data.Sex))
				{
					if (data.AgeLow <= age && age <= data.AgeHigh)
					{
						list.Add(data);
					}
				}

			}

			return list;
		}

		/// <summary>
		/// Returns the first row whose range Contains gives 0 for the birth date and whose sex
		/// matches, or 0 when none does.
		/// </summary>
		public double GetLifeRate(DateTime dob, DateTime currentDate, CSex sex, AgeCalculationRuleEnumeration ageRule)
		{
			double m = 0;
			AgeRange ageRange;

			foreach(BenefitRateData data in BenefitRateDataCollection)
			{
				ageRange = new AgeRange(data.AgeLow, data.AgeHigh, ageRule, currentDate);

				if (ageRange.Contains(dob) == 0)
					if (sex.Equals(data.Sex))
					{
						m =(double) data.Rate;
						
						break;
					}
			}
		
			return m;
		}
	}

	/// <summary>
	/// Serializable benefit identity, description, date span and screen units.
	/// </summary>
	[Serializable()]
	public class BenefitData
	{
		public string		BenefitId;
		public string		BenefitDescription;
		public string		ScreenCode;
		public DateTime		StartDate;
		public DateTime		EndDate;
		public ArrayList	ScreenUnitCollection;
	}
}
