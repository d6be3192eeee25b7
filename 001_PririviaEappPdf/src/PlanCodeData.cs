/*
 * Serializable plan-code row whose rate, limit, fee, state, rider and rule tables are held in
 * untyped lists, with lookups that pick the rows matching an insured's age, sex, state and date.
 * Most lookups compute the primary insured's age from Dob with an AgeRange of 0 to 99, the
 * caller's age rule and the criteria's calculation date, then scan their list in order.
 * GetPlanStateData drives IsAvailable and GetIssueRange and writes an IssueRange onto the row it
 * returns. Small serializable record types for screen units, riders, value per unit, plan states
 * and mode calculation follow.
 */
using System;
using System.Collections;
using Pririvia.Framework;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for PlanCodeData.
	/// </summary>
	[Serializable]
	public class PlanCodeData
	{
		public string Code;

		public string ShortName;

		public string ScreenName;

		public string Form;

		public string ClassCode;

		public string BaseCode;

		public string SubCode;

		public string Description;

		/// <summary>
		/// Sex values allowed, see <see cref="CSex.Types"/>
		/// </summary>
		public int Sex;

		public string BaseType;

		/// <summary>
		/// Allowed insureds, see <see cref="CInsureds"/>
		/// </summary>
		public int Insureds;

		/// <summary>
		/// Allowed insureds, see <see cref="CInsureds"/>
		/// </summary>
		public int RiderInsureds;

		public string Plob;

		public string GroupId;

		/// <summary>
		/// Cast to SmokerEnumeration, and compared with the rider insured's Smoker, by
		/// PlanManagerBase.GetRider.
		/// </summary>
		public int SmokerPlan;

		public string CashValueUse;

		/// <summary>
		/// These lists are untyped; the lookups cast each item as they enumerate, so an item of
		/// another type makes foreach throw InvalidCastException.
		/// </summary>
		public ArrayList PremiumLimitDataCollection;

		public ArrayList SupplementalBenefitDataCollection;

		public ArrayList VpuCollection;

		public ArrayList PlanStateDataCollection;

		public ArrayList ModeCalculationDataCollection;

		public ArrayList LimitDataCollection;

		public ArrayList HealthRateDataCollection;

		public ArrayList LifeRateDataCollection;

		public ArrayList PolicyFeeDataCollection;

		public ArrayList RiderDataCollection;

		public ArrayList InherentRiderDataCollection;

		public ArrayList InherentBenefitDataCollection;

		public ArrayList ScreenUnitCollection;

		/// <summary>
		/// The value per unit for the criteria being used.  Age is based on <b>Criteria.Primary</b> and the given age rule.
		/// </summary>
		public double GetVpu(PdfCriteria criteria, AgeCalculationRuleEnumeration ageRule)
		{
			AgeRange ar;

			double	retVal = 0;

			ar = new AgeRange(0, 99, ageRule, criteria.CalculationDate);
			int age = ar.GetAge(criteria.Primary.Dob);

			// The first row whose inclusive AgeLow..AgeHigh holds the age wins, and its Vpu is
			// divided by 100, so a stored 1500 becomes 15.0. No match returns 0.
			foreach(ValuePerUnitData vd in this.VpuCollection)
			{
				if (vd.AgeLow <= age && age <= vd.AgeHigh)
				{
					retVal = ((double)vd.Vpu) / 100.0;
					break;
				}
			}
			return retVal;
		}

		public ModeCalculationData GetModeCalculationData(PdfCriteria criteria, AgeCalculationRuleEnumeration ageRule)
		{
			AgeRange ar;

			ModeCalculationData	retVal = null;

			ar = new AgeRange(0, 99, ageRule, criteria.CalculationDate);
			int age = ar.GetAge(criteria.Primary.Dob);

			// Returns the first row covering the age, or null when none does.
			foreach(ModeCalculationData mcd in this.ModeCalculationDataCollection)
			{
				if (mcd.AgeLow <= age && age <= mcd.AgeHigh)
				{
					retVal = mcd;
					break;
				}
			}
			return retVal;
		}

		public LimitData GetLimitData(PdfCriteria criteria, AgeCalculationRuleEnumeration ageRule)
		{
			AgeRange ar;
			LimitData retVal = null;

			DateTime lastEffective = DateTime.MinValue;

			ar = new AgeRange(0, 99, ageRule, criteria.CalculationDate);
			int age = ar.GetAge(criteria.Primary.Dob);

			// This scans every row. A row must cover the age, match the primary's sex and satisfy
			// EffectiveDate <= calculation date < LastEffectiveDate. Among matches the latest
			// EffectiveDate wins, and because of >= a later row with an equal date replaces an
			// earlier one. Returns null if nothing matches.
			foreach(LimitData ld in this.LimitDataCollection)
			{
				if (ld.AgeLow <= age && age <= ld.AgeHigh &&
					criteria.Primary.Sex.Equals(ld.Sex)
					&& ld.EffectiveDate <= criteria.CalculationDate && criteria.CalculationDate < ld.LastEffectiveDate && ld.EffectiveDate >= lastEffective)
				{
					lastEffective = ld.EffectiveDate;
					retVal = ld;
				}
			}
			return retVal;
		}

		public PremiumLimitData GetPremiumLimitData(PdfCriteria criteria, AgeCalculationRuleEnumeration ageRule)
		{
			AgeRange ar;
			PremiumLimitData retVal = null;

			ar = new AgeRange(0, 99, ageRule, criteria.CalculationDate);
			int age = ar.GetAge(criteria.Primary.Dob);

			// Returns the first row covering the age, or null.
			foreach(PremiumLimitData pld in this.PremiumLimitDataCollection)
			{
				if (pld.AgeLow <= age && age <= pld.AgeHigh)
				{
					retVal = pld;
					break;
				}
			}
			return retVal;
		}

		public ArrayList GetHealthRates(PdfCriteria criteria, AgeCalculationRuleEnumeration ageRule)
		{
			AgeRange ar;
			ArrayList	retVal = new ArrayList();

			ar = new AgeRange(0, 99, ageRule, criteria.CalculationDate);
			int age = ar.GetAge(criteria.Primary.Dob);

			// Collects every row matching sex and age, in list order. When none match it returns
			// an empty list, not null.
			foreach(HealthRateData hrd in this.HealthRateDataCollection)
			{
				if (criteria.Primary.Sex.Equals(hrd.Sex) && hrd.AgeLow <= age && age <= hrd.AgeHigh)
				{
					retVal.Add(hrd);
				}
			}
			return retVal;
		}

		public double GetLifeRate(PdfCriteria criteria, AgeCalculationRuleEnumeration ageRule)
		{
			AgeRange ar;
			double	retVal = 0;

			ar = new AgeRange(0, 99, ageRule, criteria.CalculationDate);
			int age = ar.GetAge(criteria.Primary.Dob);

			// The first row matching sex and age supplies the rate; the result is 0 when none
			// match.
			foreach(LifeRateData lrd in this.LifeRateDataCollection)
			{
				if (criteria.Primary.Sex.Equals(lrd.Sex) && lrd.AgeLow <= age && age <= lrd.AgeHigh)
				{
					retVal = (double)lrd.Rate;
					break;
				}
			}
			return retVal;
		}

		public double GetPolicyFee(PdfCriteria criteria, AgeCalculationRuleEnumeration ageRule)
		{
			AgeRange ar;
			double	retVal = 0;

			ar = new AgeRange(0, 99, ageRule, criteria.CalculationDate);
			int age = ar.GetAge(criteria.Primary.Dob);

			foreach(PolicyFeeData lrd in this.PolicyFeeDataCollection)
			{
				// Only rows with FactorCode "0" count. The first such row covering the age
				// supplies the fee, otherwise the result is 0.
				if (lrd.FactorCode == "0" && lrd.AgeLow <= age && age <= lrd.AgeHigh)
				{
					retVal = (double) lrd.Fee;
					break;
				}
			}
			return retVal;
		}	

		/// <summary>
		/// Get plan state data for a criteria.
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public PlanStateData GetPlanStateData(PdfCriteria criteria)
		{
			PlanStateData psd = null;

			// Only the first row is read here, for its AgeCalculationRule, and that one rule
			// computes the age tested against every row. An empty list skips the scan and returns
			// null.
			PlanStateData testPsd = (this.PlanStateDataCollection.Count > 0 ? this.PlanStateDataCollection[0] : null) as PlanStateData;

			if (testPsd != null)
			{
				AgeRange iss = new AgeRange(0, 99, testPsd.AgeCalculationRule, criteria.CalculationDate);
				int age = iss.GetAge(criteria.Primary.Dob);

				foreach(PlanStateData planState in this.PlanStateDataCollection)
				{
					// State must match exactly, the row must cover the age, and it must start on
					// or before the calculation date. An EndDate earlier than StartDate is treated
					// as open-ended, so the row applies to any later date.
					if (planState.State == criteria.State && planState.AgeLow <= age && age <= planState.AgeHigh &&
						planState.StartDate <= criteria.CalculationDate && 
						(planState.EndDate >= criteria.CalculationDate || planState.EndDate < planState.StartDate))
					{
						psd = planState;					
						// This sets IssueRange on the stored row itself to a range built from its
						// AgeLow/AgeHigh and the calculation date.
						psd.IssueRange = new AgeRange(planState.AgeLow, planState.AgeHigh, planState.AgeCalculationRule, criteria.CalculationDate);
						break;
					}
				}
			}
			return psd;                                        
		}

		/// <summary>
		/// Determines if this plan is available for a criteria.
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns>True if avaialble, False otherwise.</returns>
		public bool IsAvailable(PdfCriteria criteria)
		{
			bool retVal = false;

			// Availability is only whether GetPlanStateData finds a row, so this call also
			// rewrites that row's IssueRange.
			PlanStateData psd = GetPlanStateData(criteria);

			if (psd != null)
				retVal = true;

			return retVal;
		}

		public AgeRange GetIssueRange(PdfCriteria criteria)
		{
			// With no matching row psd is null and reading IssueRange throws
			// NullReferenceException; IsAvailable tells whether a row exists.
			PlanStateData psd = GetPlanStateData(criteria);
			return psd.IssueRange;
		}
	}

	/// <summary>
	/// Summary description for ScreenUnitData.
	/// </summary>
	[Serializable]
	public class ScreenUnitData
	{
		#region members
		public int		AgeLow;
		public int		AgeHigh;
		public double	Units;
		public string	Description;
		#endregion
	}

	/// <summary>
	/// Summary description for RiderData.
	/// </summary>
	[Serializable]
	public class RiderData
	{
		#region members
		public int	AgeLow;
		public int	AgeHigh;
		public string Code;

		string	_Description;
		#endregion

		#region Properties
		public string Description
		{
			get	{ return this._Description; }
			set	{ this._Description = value; }
		}
		#endregion
	}

	[Serializable]
	public class ValuePerUnitData
	{
		#region members
		public int	AgeLow;
		public int	AgeHigh;
		public decimal	Vpu;
		#endregion
	}

	/// <summary>
	/// Summary description for PlanStateData.
	/// </summary>
	[Serializable]
	public class PlanStateData
	{
		#region members
		/// <summary>
		/// Backing field for IssueRange, filled lazily by the getter or set by GetPlanStateData.
		/// </summary>
		AgeRange		_IssueRange;
		string			_AgeRule;
		public string	State;
		public decimal	MaxPolicyFee;
		public DateTime StartDate;
		public DateTime EndDate;
		public int		AgeLow;
		public int		AgeHigh;
		public AgeCalculationRuleEnumeration AgeCalculationRule;
		#endregion

		#region Properties

		public AgeRange IssueRange
		{
			get
			{
				// Built on first read from AgeLow, AgeHigh and AgeCalculationRule with no
				// calculation date. GetPlanStateData replaces it with a range bound to the
				// criteria's date.
				if (_IssueRange == null)
				{
					_IssueRange = new AgeRange(AgeLow, AgeHigh, AgeCalculationRule);
				}
				return this._IssueRange;
			}
			set	{ this._IssueRange = value; }
		}

		public string AgeCalc
		{
			get	{ return this._AgeRule; }
			// Stores the raw text and sets AgeCalculationRule from its first non-blank character
			// cast to the enum. Null throws NullReferenceException, and an empty or all-blank
			// string throws IndexOutOfRangeException.
			set	{ this._AgeRule = value; AgeCalculationRule = (AgeCalculationRuleEnumeration) (value.Trim()[0]); }
		}
		#endregion
	}

	/// <summary>
	/// PlanManagerBase.GetPlan reads only the first character of each rule string and casts these
	/// decimal factors to double.
	/// </summary>
	[Serializable]
	public class ModeCalculationData
	{
		#region members
		public int		AgeLow;
		public int		AgeHigh;
		public decimal	SemiannualFactor;
		public decimal	QuarterlyFactor;
		public decimal	MonthlyFactor;
		public string	AssembleRule;
		public string	BenefitRule;
		public string	RoundingRule;
		public string	DirectFormRule;
		public string	OtherFormRule;
		public decimal	CollectionFee;
		public DateTime EffectiveDate;
		public DateTime	LastEffectiveDate;
		#endregion
	}
}
