/*
 * Computes a plan's rate, units and premium on top of PlanBase and keeps its riders and benefits
 * in step with the plan's units. The Rate getter builds a rate from health rate rows when there
 * are any. The Units setter clamps the requested units first to the unit limits, then to the
 * premium limits, using CalculatePremium to turn rate and units into annual and modal premiums.
 * Once the units settle, the setter stores the premium, logs any limit message, raises the
 * calculation-changed notification and passes the final units to each benefit and rider list.
 */
using System;
using System.Collections.Generic;
using Pririvia.Framework.Logging;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for Plan.
	/// </summary>
	[Serializable()]
	public class Plan:PlanBase
	{
		private AgeCalculationRuleEnumeration	_AgeRule;
		private bool							_HasCashValue;

		public bool HasCashValue
		{
			get { return this._HasCashValue; }
			set { this._HasCashValue = value; }
		}

		/// <summary>
		/// Separate lists for chosen and inherent items; the Units setter notifies all four, and
		/// inherent riders get an extra true flag.
		/// </summary>
		private List<Rider>						_RiderCollection				= new List<Rider>();
		private List<Benefit>						_BenefitCollection				= new List<Benefit>();
		private List<Benefit>						_InherentBenefitCollection		= new List<Benefit>();
		private List<Rider>						_InherentRiderCollection		= new List<Rider>();
			
		public List<Rider>						RiderCollection
		{
			get { return this._RiderCollection; }
			set { this._RiderCollection = value; }
		}

		public List<Benefit>						BenefitCollection
		{
			get { return this._BenefitCollection; }
			set { this._BenefitCollection = value; }
		}

		public List<Benefit>						InherentBenefitCollection
		{
			get { return this._InherentBenefitCollection; }
			set { this._InherentBenefitCollection = value; }
		}

		public List<Rider>						InherentRiderCollection
		{
			get { return this._InherentRiderCollection; }
			set { this._InherentRiderCollection = value; }
		}

		public AgeCalculationRuleEnumeration		AgeRule
		{
			get {return this._AgeRule; }
			set {this._AgeRule = value; }
		}

		public override double Rate
		{
			get
			{
				// Without health rate rows, the stored base rate is used unchanged.
				if(this.HealthRateCollection != null &&
					this.HealthRateCollection.Count > 0 )
				{
					// Counts down children as rows are consumed, and the walk stops when the count
					// is zero after a row. With no children, only the first row is read unless
					// that row is a nonzero digit key.
					int remainingKids = this.NumberOfChildren;
					double rate = 0;

					foreach(HealthRateData health in HealthRateCollection)
					{
						switch(health.VaryCode)
						{
							// A "0" row replaces whatever has been added so far.
							case "0":			//Main Rate
							{
								rate = (double)health.Rate;
								break;
							}
							case "1":			//Ocupation variations
							{
								throw new Exception("Variations by occupational code are not handled at this time.");
							}
							case "5":			//Custom variations
							{
								// Example with 3 children and two custom rows: a key "2" row of 10
								// adds 20 and leaves 1, then a "Y" row of 8 adds 8 × 1, giving 28
								// and ending the walk. A digit larger than the remaining count
								// drives it below zero, and the walk then continues through all
								// rows.
								switch(health.PremiumKey)
								{
									// Adds its rate once and ends the walk.
									case "X":	//Primary
									{
										rate += (double)health.Rate;
										remainingKids = 0;
										break;
									}
									case "Y":	//Spouse
									{
										rate += (double)health.Rate * remainingKids;
										remainingKids = 0;
										break;
									}
									case "0":
									case "1":
									case "2":
									case "3":
									case "4":
									case "5":
									case "6":
									case "7":
									case "8":
									case "9":	//number of kids
									{
										rate += (double)health.Rate * Convert.ToInt32(health.PremiumKey);
										remainingKids -= Convert.ToInt32(health.PremiumKey);
										break;
									}
								}
								break;
							}
						}

						if(remainingKids == 0)
						{
							break;
						}
					}

					return rate;
				}
				else
					return base.Rate;
			}
			set 
			{
				base.Rate=value;
			}
		}
		
		public override double Units
		{
			get { return base.Units; }
			set {
					// Assignments made while an update is running, for example from a handler
					// reached through the notifications below, are ignored. If any step throws,
					// IsUpdating stays set.
					if(!IsUpdating)
					{
						IsUpdating = true;
						
						string msg = "";
						
						//start off with the units requested.
						
						double testVal = value;

						//enforce the unit limits first
						if(Limits.Max == Limits.Min && Limits.Min > 0)
						{
							// A fixed unit count (Min equal to Max and positive) overrides the
							// request entirely.
							base.Units = Limits.Min;	//this one goes past limits and start checking the premium
						}
						else if(Limits.Min > testVal)
						{
							if(testVal > 0)
							{
								msg = "Failed to meet the minimum number of units.";
								base.Units= Limits.Min;
							}
							else
							{
								// A zero or negative request below the minimum becomes 0, with no
								// message.
								base.Units = 0; //put in dummy numbers
							}
						}
						else if(Limits.Max < testVal && Limits.Max > 0)	//greater than zero because if the max were zero then there is no limit to max.
						{
							if(testVal > 0)
							{
								msg = "Exceeded the maximum number of units.";
								base.Units= Limits.Max;
							}
							else
							{
								base.Units= 0; //put in dummy numbers
							}
						}
						else
							base.Units= testVal;	//this is the standard.
						
						//this was inserted because different devices might not be able to handle that level of precision and could fail in unfathomable ways.
						base.Units = (double)((Math.Floor(base.Units * 1000))/ 1000);
						
						CPremium test = this.CalculatePremium();
						
						// Premium limits apply only when the premium came out positive. A zero
						// premium maximum is not treated as unlimited here, so it makes every
						// positive premium High.
						if(PremiumLimits != null && test.Annual > 0)
						{
							if(PremiumLimits.Contains(test.Annual) == ContainsOutComeEnumeration.High)
							{
								// Overwrites any unit-limit message, so only the last message is
								// logged.
								msg = "Exceeded premium limit.";
								// Solves fee + rate × units = limit for units: with a limit of
								// 500, a policy fee of 20 and a rate of 12, units become 40.
								double tmp = PremiumLimits.Max - this.PolicyFee;
								tmp /= Rate;
								base.Units = tmp;
								
								// Truncates rather than rounds to three decimals, so 12.3459
								// becomes 12.345.
								base.Units = (double)((Math.Floor(base.Units * 1000))/ 1000);
								
								test = this.CalculatePremium();
							}
							else if(PremiumLimits.Contains(test.Annual) == ContainsOutComeEnumeration.Low)
							{
								msg = "Failed to meet the minimum premium.";
								double tmp = PremiumLimits.Min - this.PolicyFee;
								tmp /= Rate;
								base.Units = tmp;
								
								base.Units = (double)((Math.Floor(base.Units * 1000))/ 1000);
								
								test = this.CalculatePremium();
							}
						}
	

						// Stored before the notifications below go out.
						Premium = test;
						
						if(!String.IsNullOrEmpty(msg))Log(msg, PriorityEnumeration.Notice);
            
						OnCalculationChanged(new EventArgs());


						// Items receive the units left after both clamps, not the requested value.
						foreach(Benefit b in BenefitCollection)
						{
							b.PlanUnitsChanged(base.Units);
						}

						foreach(Benefit b in InherentBenefitCollection)
						{
							b.PlanUnitsChanged(base.Units);
						}
						
						foreach(Rider r in RiderCollection)
						{
							r.PlanUnitsChanged(base.Units);
						}

						foreach(Rider r in InherentRiderCollection)
						{
							r.PlanUnitsChanged(base.Units,true);
						}
						
						IsUpdating = false;					
					}
							
			}
		}		
		
		/// <summary>
		/// The policy premium is round(rate × units, 2) plus the policy fee. The modal premium
		/// multiplies that by MultiplyFactor, divides by DivideFactor, rounds after each step, then
		/// adds the collection fee. With near rounding, a rate of 1.5, 10 units and a fee of 20
		/// give 35; with factors 1 and 12 and a collection fee of 0.5, 35/12 = 2.9166 rounds to
		/// 2.92, giving 3.42.
		/// </summary>
		protected CPremium CalculatePremium()
		{
			double policyPrem		= CalculationRules.RoundingRule.Round(Rate*base.Units,2);
			
			// A zero premium gets no fees, so zero units give a zero premium rather than a
			// fee-only one.
			if(policyPrem > 0)policyPrem += PolicyFee;
			
			double modePrem = CalculationRules.RoundingRule.Round(policyPrem*Mode.MultiplyFactor,2);
			modePrem = CalculationRules.RoundingRule.Round(modePrem/Mode.DivideFactor,2);
			
			if(modePrem > 0)modePrem += CollectionFee;
			
			return new CPremium(policyPrem, modePrem);

		}
	}
}
