/*
 * Rider plan that clamps requested units to limits, some scaled by the base plan's units, and then
 * prices the clamped count. Rate comes from health rate rows when they exist. The base plan calls
 * PlanUnitsChanged, which stores the base units and re-sets Units. The setter then raises the
 * calculation-changed event and forwards the requested count to each benefit.
 */
using System;
using System.Collections;
using Pririvia.Framework.Logging;

namespace Pririvia.Eapp.Pdf 
{
	[Serializable()]
	public class Rider : PlanBase
	{
		private	BaseTypeEnumeration _Base;

		private	SortedList	_Benefits = new SortedList();


		public Rider()
		{
		}

		public void PlanUnitsChanged(double basePlanUnits)
		{
			PlanUnitsChanged(basePlanUnits, false);
		}

		public BaseTypeEnumeration Base
		{
			get
			{
				return this._Base;
			}
			set
			{
				this._Base = value;
			}
		}


		public SortedList Benefits
		{
			get
			{
				return this._Benefits;
			}
			set
			{
				this._Benefits = value;
			}
		}

		/// <summary>
		/// Latest base plan unit count; it scales limits that use code "2" and assumed units that
		/// use code "3".
		/// </summary>
		double _BasePlanUnits;

		/// <summary>
		/// Health rows build the rate in order: VaryCode "0" replaces the total, "5" adds according
		/// to PremiumKey, and unlisted codes add nothing. The loop stops when the child count
		/// reaches exactly zero. For example, three children with a "2" row at 10 followed by a "Y"
		/// row at 5 give 20 + 5 = 25.
		/// </summary>
		public override double Rate
		{
			get
			{
				if (base.HealthRateCollection != null)
				{
					int NoOfChilds = this.NumberOfChildren;

					double rate = 0;

					foreach (HealthRateData data in base.HealthRateCollection)
					{
						switch (data.VaryCode)
						{
							case "0": //Flat rate.
								rate = (double) data.Rate;
								break;
							case "1": //Occupational rate.
								throw new Exception("Variations by occupational code are not handled at this time.");
							case "5": //Unit variation.
								switch(data.PremiumKey)
								{
									case "X": //Fixed rate.
										rate += (double) data.Rate;
										NoOfChilds = 0;
										break;
									case "Y": //Depend on number of childs.
										rate += (double) data.Rate * NoOfChilds;
										NoOfChilds = 0;
										break;
									case "0":
									case "1":
									case "2":
									case "3":
									case "4":
									case "5":
									case "6":
									case "7":
									case "8":
									case "9": //Fixed number of childs.
										rate += (double) data.Rate * Convert.ToInt32(data.PremiumKey);
										NoOfChilds -= Convert.ToInt32(data.PremiumKey);
										break;
								}

								break;
						}
						
						if (NoOfChilds == 0) 
							break;
					}
					return rate;
				}
				else
					return base.Rate;
			}
			set
			{
				base.Rate = value;
			}
		}

		public override double Units 
		{
			get 
			{
				return base.Units; 
			}
			set 
			{ 
				// While IsUpdating is set, a Units set that arrives during this calculation does
				// nothing.
				if (! IsUpdating)
				{
					IsUpdating = true;

                    double premium = 0;
                    double annualPremium = 0;
                    double minUnits = 0;
                    double maxUnits = 0;
                    double exactUnits = value;


                    switch (Limits.MinUse)
					{
                        case "0":
                        case "1":
                            minUnits = Limits.Min;
                            break;
						case "2":
							minUnits = this._BasePlanUnits * Limits.Min;
							break;
					}


					switch (Limits.MaxUse)
					{
                        case "0":
						case "1":
							maxUnits = Limits.Max;
							break;
						case "2":
							maxUnits = this._BasePlanUnits * Limits.Max;
							break;
					}
					
					// Equal positive bounds force that count whatever was requested. Otherwise a
					// positive request is clamped into range and a log entry is written. A bound
					// left at 0 by an unlisted code is ignored, and a request of 0 passes through.
					if (maxUnits == minUnits && minUnits > 0)
						base.Units = minUnits;
					else if (minUnits > exactUnits && minUnits > 0 && exactUnits > 0)
					{
						Log("Failed to meet the minimum number of units.", PriorityEnumeration.Medium);
						base.Units = minUnits;
					}
					else if (maxUnits < exactUnits && maxUnits > 0 && exactUnits > 0)
					{
						Log("Exceeded the maximum number of units.", PriorityEnumeration.Medium );
						base.Units = maxUnits;
					}
					else
						base.Units = exactUnits;

					if (base.Units > 0)
					{
						// Truncates rather than rounds to three decimals, so 1.23456 becomes
						// 1.234.
						base.Units = Math.Floor(base.Units * 1000) / 1000;
						
						// Fees are added only to a positive amount. The annual figure is rounded
						// after multiplying by the mode factor and again after dividing.
						premium = CalculationRules.RoundingRule.Round(this.Rate * base.Units, 2);
						
						if (premium > 0) premium += this.PolicyFee;

						annualPremium = CalculationRules.RoundingRule.Round(premium * this.Mode.MultiplyFactor, 2); 
						annualPremium = CalculationRules.RoundingRule.Round(annualPremium / this.Mode.DivideFactor, 2);
						
						if (annualPremium > 0) annualPremium += this.CollectionFee;
					}

					this.Premium= new CPremium(premium, annualPremium);
					this.OnCalculationChanged(new EventArgs());

					// Benefits receive the requested count, not the clamped one.
					foreach(Benefit b in this.Benefits.Values)
					{
						b.PlanUnitsChanged(exactUnits);
					}

					IsUpdating = false;
				}
			}
		}


		public void PlanUnitsChanged(double basePlanUnits, bool isInherent) 
		{
			// Stored before Units is set, because the setter reads it for scaled limits.
			this._BasePlanUnits = basePlanUnits;
			
			if (isInherent)
			{
				// Codes "1" and "2" use the assumed count as is, "3" scales it by the base units,
				// and "0" re-applies the current units; any other code leaves Units untouched.
				switch (Limits.AssumedUse)
				{
                    case "0":
                        Units = Units;
                        break;
                    case "1":
						case "2":
							Units = Limits.Assumed;
							break;
						case "3":
							Units = this._BasePlanUnits * Limits.Assumed;
							break;
					}

				
			}
			else
			{
				// Re-setting the same value re-runs clamping and pricing against the new base.
				Units = Units;
			}
		}
	}
}
