/*
 * Builds Plan, Rider and Benefit objects for a criteria from PlanCodeData rows, and keeps a file
 * name for subclasses. In the base class GetPlanCodeData returns null, so GetPlan and GetRider
 * return null unless it is overridden. GetPlan finds the plan state row and fills a Plan and a
 * Rules object from the plan code's tables. It then calls GetRider for each rider row and
 * GetBenefit for each supplemental benefit row in the age range, and GetRider in turn calls
 * GetBenefit for selected benefits. The Rules built by GetPlan is passed to the riders and to
 * their benefits.
 */
using System;
using System.Collections;
using Pririvia.Framework;


namespace Pririvia.Eapp.Pdf
{
	[Serializable]
	public class PlanManagerBase : PririviaBase, IPlanManager
	{
		public string DatabaseFile
		{
			get	{   return this._databaseFile; }
		}
		
		public PlanManagerBase(string fileName)
		{
			this._databaseFile = fileName;
		}

		#region Virtual Methods

		public virtual bool Connect()
		{
			return false;
		}
		
		public virtual void Disconnect()
		{
		}

		public virtual ArrayList GetBasePlans(PdfCriteria criteria)
		{
			return new ArrayList();
		}
		
		public virtual Benefit GetBenefit(SupplementalBenefitData data, PdfCriteria criteria, Rules rules)
		{
			Benefit b = new Benefit();

			// The age is computed against the benefit row's own range with the given age rule. If
			// it falls outside that range, an unfilled Benefit is returned rather than null, so
			// the callers' null checks do not catch this case.
			AgeRange iss = new AgeRange(data.AgeLow, data.AgeHigh, rules.AgeRule, criteria.CalculationDate);
			int age = iss.GetAge(criteria.Primary.Dob);

			if (data.AgeLow <= age && age <= data.AgeHigh)
			{
				b.AllowedInsureds = new CInsureds(CInsureds.None);
				b.AllowedSex = new CSex(CSex.Types.Regardless);
				b.Description = data.Benefit.BenefitDescription;
				b.Id = data.Benefit.BenefitId;
				b.Vpu = (double) data.Vpu;
				b.ScreenName = data.Benefit.ScreenCode;
				b.ShortName = data.ShortName;
				b.IssueRange = iss;

				// SetModeFactor uses the rules passed in and throws for an assemble or form rule
				// it does not support.
				b.CalculationRules = rules;
				b.SetInsuredsCovered(criteria);
				b.SetModeFactor(criteria, rules);
				b.Limits = new LimitRange((double)data.MinLimit, data.MinLimitUse, (double) data.MaxLimit, data.MaxLimitUse);

				// Life business gets a single rate; any other line gets the list of health rates
				// instead and leaves Rate at its default.
				if (criteria.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.Life)
					b.Rate = data.GetLifeRate(criteria.Primary.Dob, criteria.CalculationDate, criteria.Primary.Sex, rules.AgeRule);
				else
					b.HealthRateCollection = data.GetHealthRate(criteria.Primary.Dob, criteria.CalculationDate, criteria.Primary.Sex, rules.AgeRule);

				foreach(ScreenUnitData scd in data.Benefit.ScreenUnitCollection)
				{
					if (scd.AgeLow <= age && age <= scd.AgeHigh)
					{
						// SortedList is keyed by description, so two matching rows with the same
						// Description make Add throw ArgumentException.
						b.ScreenUnitCollection.Add(scd.Description, scd.Units);
					}
				}

				b.SetNumberOfChildren(criteria.NumberOfChildren);
			}
			return b;
		}
		
		public virtual Rider GetRider(string planCode, PdfCriteria criteria, Rules rules)
		{
			PlanCodeData pcd;
			PdfCriteria tarCriteria = null;
			PdfCriteria riderCriteria = null;

			Rider r = new Rider();

			pcd = GetPlanCodeData(planCode);			

			if (pcd != null)
			{
				// The rider's insured is chosen by bit in RiderInsureds: Primary is checked first,
				// then Spouse, otherwise Child. A code with both the Primary and Spouse bits is
				// treated as Primary.
				if ((pcd.RiderInsureds & (int) CInsureds.Primary) == (int) CInsureds.Primary)
				{
					riderCriteria = criteria;
					tarCriteria = criteria;
				}
				else if ((pcd.RiderInsureds & (int) CInsureds.Spouse) == (int) CInsureds.Spouse)
				{
					// Without a spouse riderCriteria stays null, which later makes the rider null.
					// tarCriteria is built either way and is used only for the rider's benefits.
					if (criteria.Spouse != null)
					{
						riderCriteria = new PdfCriteria(criteria.Spouse, null, null, criteria.State, criteria.PsuedoLineOfBusiness, new BillingType(criteria.BillingForm, criteria.BillingMode), criteria.CalculationDate);
					}
					tarCriteria = new PdfCriteria(criteria.Spouse, null, null, criteria.State, criteria.PsuedoLineOfBusiness, new BillingType(criteria.BillingForm, criteria.BillingMode), criteria.CalculationDate);

				}
				else
				{
					if (criteria.Child != null)
					{
						riderCriteria = new PdfCriteria(criteria.Child, null, null, criteria.State, criteria.PsuedoLineOfBusiness, new BillingType(criteria.BillingForm, criteria.BillingMode), criteria.CalculationDate);
					}
					tarCriteria = new PdfCriteria(criteria.Child, null, null, criteria.State, criteria.PsuedoLineOfBusiness, new BillingType(criteria.BillingForm, criteria.BillingMode), criteria.CalculationDate);
				}

				PlanStateData psd = null;
				int age = 0;

				// The rider insured must match the plan code's sex and smoker values; otherwise
				// psd stays null and the method returns null.
				if (riderCriteria != null && riderCriteria.Primary.Sex != null && riderCriteria.Primary.Sex.Equals(pcd.Sex) && riderCriteria.Primary.Smoker.Equals(pcd.SmokerPlan))
				{
					psd = pcd.GetPlanStateData(riderCriteria);
					// The age uses the passed rules' age rule, not the plan state row's rule.
					AgeRange ageRange = new AgeRange(0, 99, rules.AgeRule, criteria.CalculationDate);
					age = ageRange.GetAge(riderCriteria.Primary.Dob);
				}

				if (psd != null)
				{
					r.CalculationRules = rules;
					r.IssueRange = psd.IssueRange;
					r.AllowedInsureds = new CInsureds(pcd.RiderInsureds);
					r.Description = pcd.Description;
					r.Id = pcd.Code;
					r.Vpu = pcd.GetVpu(riderCriteria, rules.AgeRule);
					r.ScreenName = pcd.ScreenName;
					r.GroupId = pcd.GroupId;
					r.Smoker = (SmokerEnumeration) pcd.SmokerPlan;

					// Mode factors and covered insureds come from the original criteria, so
					// billing and the full set of insureds follow the policy, not the rider
					// insured.
					r.SetModeFactor(criteria, rules);
					r.SetInsuredsCovered(criteria);

					// Get screen units.
					foreach(ScreenUnitData scd in pcd.ScreenUnitCollection)
					{
						if (scd.AgeLow <= age && age <= scd.AgeHigh)
						{
							r.ScreenUnitCollection.Add(scd.Description, scd.Units);
						}
					}

					// Next get the limit data.
					LimitData ld = pcd.GetLimitData(riderCriteria, rules.AgeRule);
					
					if (ld != null)
					{
						// Limits are derived from the rider's value per unit; without a limit row
						// the rider is dropped.
						r.Limits = new LimitRange(ld.GetMinLimit(r.Vpu), ld.MinLimitUse, ld.GetMaxLimit(r.Vpu), ld.MaxLimitUse, ld.GetRiderLimit(r.Vpu), ld.RiderLimitUse);
						if (criteria.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.Life)
							r.Rate = pcd.GetLifeRate(riderCriteria, rules.AgeRule);
						else
							r.HealthRateCollection = pcd.GetHealthRates(riderCriteria, rules.AgeRule);

						r.SetNumberOfChildren(criteria.NumberOfChildren);
						r.AllowedSex = new CSex((CSex.Types) pcd.Sex);
						r.ShortName = pcd.ShortName;
					}
					else
						r = null;

					if (r != null)
					{
						foreach(SupplementalBenefitData sbd in pcd.SupplementalBenefitDataCollection)
						{
							if (sbd.EffectiveDate <= criteria.CalculationDate && criteria.CalculationDate <= sbd.LastEffectiveDate)
							{
								// Only benefits with ids "30", "M2" or "H1" are attached, and only
								// when they cover the age and their effective window, both ends
								// included, holds the date.
								if (sbd.AgeLow <= age && age <= sbd.AgeHigh && (sbd.Benefit.BenefitId == "30" || sbd.Benefit.BenefitId == "M2" || sbd.Benefit.BenefitId == "H1"))
								{
									Benefit benefit = GetBenefit(sbd, tarCriteria, rules);

									// Benefits are keyed by id, so the first benefit added for an
									// id is the one kept.
									if (benefit != null && !r.Benefits.Contains(benefit.Id))
										r.Benefits.Add(benefit.Id, benefit);
								}
							}
						}
					}
				}
				else
					r = null;
			}
			else
				r = null;

			return r;
		}

		public virtual Plan GetPlan(string planCode, PdfCriteria criteria)
		{
			PlanCodeData pcd;

			Plan p = new Plan();

			pcd = GetPlanCodeData(planCode);
			if (pcd != null)
			{
				PlanStateData psd = pcd.GetPlanStateData(criteria);
				AgeRange iss = null;

				if (psd != null)
				{
					p.AgeRule = psd.AgeCalculationRule;
					iss = psd.IssueRange;
				}

				// IsAvailable repeats the plan state lookup, so it is true whenever psd is
				// non-null. The sex check uses the primary insured.
				if (psd != null && criteria.Primary.Sex.Equals(pcd.Sex) && pcd.IsAvailable(criteria))
				{
					p.IssueRange = iss;
					p.AllowedInsureds = new CInsureds(pcd.Insureds);
					p.Description = pcd.Description;
					p.Id = pcd.Code;
					p.GroupId = pcd.GroupId;
					p.Smoker = (SmokerEnumeration) pcd.SmokerPlan;

					

					// Every lookup below uses the plan state row's age rule.
					p.Vpu = pcd.GetVpu(criteria, p.AgeRule);


					LimitData ld = pcd.GetLimitData(criteria, p.AgeRule);
					
					// This relies on a matching limit row: GetLimitData returns null otherwise,
					// and the dereference throws.
					p.Limits = new LimitRange(ld.GetMinLimit(p.Vpu), ld.GetMaxLimit(p.Vpu));
					if (criteria.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.Life)
						p.Rate = pcd.GetLifeRate(criteria, p.AgeRule);
					else
						p.HealthRateCollection = pcd.GetHealthRates(criteria, p.AgeRule);

					p.AllowedSex = new CSex((CSex.Types) pcd.Sex);
					p.ShortName = pcd.ShortName;
					p.PolicyFee = pcd.GetPolicyFee(criteria, p.AgeRule);

					p.CalculationRules = new Rules();
					ModeCalculationData mcd = pcd.GetModeCalculationData(criteria, p.AgeRule);
					p.CalculationRules.AgeRule = p.AgeRule;
					// Each rule string contributes only its first character. mcd is null when no
					// row covers the age, and these reads then throw.
					p.CalculationRules.AssembleRule = mcd.AssembleRule[0];
					p.CalculationRules.BenefitRule = mcd.BenefitRule[0];
					p.CalculationRules.CollectionFee = (double) mcd.CollectionFee;
					p.CalculationRules.DirectFormRule = mcd.DirectFormRule[0];
					p.CalculationRules.MonthlyFactor = (double) mcd.MonthlyFactor;
					p.CalculationRules.OtherFormRule = mcd.OtherFormRule[0];
					p.CalculationRules.QuarterlyFactor = (double) mcd.QuarterlyFactor;
					// The first character is cast directly to RoundingRuleEnumeration.
					p.CalculationRules.RoundingRule = new Rounding((RoundingRuleEnumeration) (mcd.RoundingRule.ToCharArray(0, 1))[0]);
					p.CalculationRules.SemiAnnualFactor = (double) mcd.SemiannualFactor;
					p.CalculationRules.ValidAges = new AgeRange(mcd.AgeLow, mcd.AgeHigh, p.AgeRule, criteria.CalculationDate);

					// The collection fee is copied from the rules before SetModeFactor, which may
					// reset it to 0 depending on the billing form, the mode and the form rules.
					p.CollectionFee = p.CalculationRules.CollectionFee;


					p.SetModeFactor(criteria, p.CalculationRules);
					p.SetInsuredsCovered(criteria);

					Log("PlanCode: "  + pcd.Code + System.Environment.NewLine + "Number of riders: " + pcd.RiderDataCollection.Count.ToString(), Framework.Logging.PriorityEnumeration.Debug);
					
					#region Screen Unit Collection
					// Screen units here are filtered by AgeRange.Contains on the date of birth,
					// while GetBenefit and GetRider compare a computed age.
					foreach(ScreenUnitData scd in pcd.ScreenUnitCollection)
					{
						AgeRange arTemp = new AgeRange(scd.AgeLow, scd.AgeHigh, p.AgeRule, criteria.CalculationDate);
						if (arTemp.Contains(criteria.Primary.Dob) == ContainsOutComeEnumeration.Yes)
						{
							p.ScreenUnitCollection.Add(scd.Description, scd.Units);
						}
					}
					#endregion

					#region Rider Collection
					foreach(RiderData rd in pcd.RiderDataCollection)
					{
						AgeRange ar = new AgeRange(rd.AgeLow, rd.AgeHigh, p.AgeRule, criteria.CalculationDate);
						if (ar.Contains(criteria.Primary.Dob) == ContainsOutComeEnumeration.Yes)
						{
							// Each rider gets the plan's Rules. Riders that fail their checks come
							// back null and are skipped.
							Rider r = GetRider(rd.Code, criteria, p.CalculationRules);
							if (r != null)
								p.RiderCollection.Add(r);
						}
					}
					#endregion

					#region Benefit Collection
					foreach(SupplementalBenefitData sbd in pcd.SupplementalBenefitDataCollection)
					{
						// A benefit row counts only when the calculation date lies within its
						// effective window, both ends included.
						if (sbd.EffectiveDate <= criteria.CalculationDate && criteria.CalculationDate <= sbd.LastEffectiveDate)
						{
							AgeRange ar = new AgeRange(sbd.AgeLow, sbd.AgeHigh, p.AgeRule, criteria.CalculationDate);
							if (ar.Contains(criteria.Primary.Dob) == ContainsOutComeEnumeration.Yes)
							{
								Benefit b = GetBenefit(sbd, criteria, p.CalculationRules);
								if (b != null)
									p.BenefitCollection.Add(b);
							}
						}
					}
					#endregion
				}			
				else
					p = null;
			}
			else
				p = null;

			return p; 
		}
		#endregion

		#region private members
		private string _databaseFile;
		#endregion

		/// <summary>
		/// The base lookup finds nothing, so GetPlan and GetRider return null unless this is
		/// overridden.
		/// </summary>
		public virtual PlanCodeData GetPlanCodeData(string planCode) { return null; }
	}
}
