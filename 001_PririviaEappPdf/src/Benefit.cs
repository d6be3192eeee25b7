/*
 * Sets a supplementary benefit's units within limits that can depend on the base plan's units,
 * then prices it. Setting Units clamps the requested value, stores it in the base class,
 * recomputes the premium from Rate, the fees and the mode factors, and raises the
 * calculation-changed notification. PlanUnitsChanged stores new base plan units and runs that
 * setter again. Rate is rebuilt from the health rate entries, when there are any, using the number
 * of children.
 */
using System;
using Pririvia.Framework.Logging;

namespace Pririvia.Eapp.Pdf
{
	[Serializable]
	public class Benefit : PlanBase
	{
        /// <summary>
        /// Base plan units used by the plan-relative limit codes. It stays 0 until PlanUnitsChanged
        /// is called, so a limit that multiplies it comes out 0, which the clamp treats as no
        /// limit.
        /// </summary>
        private double _BasePlanUnits = 0;

        /// <summary>
        /// Assigning Units its own value runs the setter again, so the stored units are clamped
        /// against limits taken from the new plan units and the premium is recalculated.
        /// </summary>
        public void PlanUnitsChanged(double planUnits)
        {
            _BasePlanUnits = planUnits;
            Units = Units; //reset the unit amount so it is within the new plan range
        }

        public override double Units
        {
            get
            {
                return base.Units;
            }
            set
            {
                // IsUpdating stays true until the end of the set, so a set on this same object
                // that arrives during it is ignored instead of recursing. Such a set can come from
                // a handler of the notification raised below.
                if (!IsUpdating)
                {
                    IsUpdating = true;
                    double worker = 0;
                    double annual = 0;
                    double min = 0;
                    double max = 0;
                    double raw = value;

                    // Only codes 0 to 3 are handled, here and in the maximum switch below. Any
                    // other code leaves the limit at 0, meaning no limit. Code 1 is an absolute
                    // unit count and code 2 a multiple of the base plan units.
                    switch(Limits.MinUse)
                    {
                        case "0": // NoMinimum
                            break;
                        case "1": // MinOfBenefit
                            min = Limits.Min;
                            break;
                        case "2": // MinOfPlanFaceAmount
                            min = _BasePlanUnits * Limits.Min;
                            break;
                        case "3": // MinPlanFaceAmountFormula
                            max = Math.Min(_BasePlanUnits,Limits.Max);
                            break;
                    }
                    switch (Limits.MaxUse)
                    {
                        case "0": // NoMaximum
                            break;
                        case "1": // MaxOfBenefit
                            max = Limits.Max;
                            break;
                        case "2": // MaxOfPlanFaceAmount
                            max = _BasePlanUnits * Limits.Max;
                            break;
                        case "3": // MaxPlanFaceAmountFormula
                            max = Math.Max(_BasePlanUnits, Limits.Max);
                            break;
                    }

                    // Equal positive limits fix the units whatever was requested. Otherwise a
                    // positive request is raised to a positive minimum or lowered to a positive
                    // maximum, with a logged warning. A request of 0 or less is kept as given.
                    // Example: min 10, max 50 and a request of 60 give 50.
                    if ((max == min) && (min > 0))
                        base.Units = min;
                    else if ((min > raw) && (min > 0) && (raw > 0))
                    {
                        Log("Failed to meet the minimum number of units.", PriorityEnumeration.Four);
                        base.Units = min;
                    }       
                    else if ((max < raw) && (max > 0) && (raw > 0))
                    {
                        Log("Exceeded the maximum number of units.", PriorityEnumeration.Four);
                        base.Units = max;
                    }
                    else
                        base.Units = raw;

                    // Only positive units are priced; otherwise both premium figures stay 0.
                    // Example: Rate 0.25 × 40 units = 10.00, plus PolicyFee 2 gives 12.00.
                    // MultiplyFactor 12 and DivideFactor 1 then give 144.00 before CollectionFee
                    // is added. Each step is rounded to 2 decimals.
                    if (base.Units > 0)
                    {
                        worker = CalculationRules.RoundingRule.Round((Rate * base.Units), 2);
                        if (worker > 0)
                            worker += PolicyFee;
                        annual = CalculationRules.RoundingRule.Round((worker * Mode.MultiplyFactor), 2);
                        annual = CalculationRules.RoundingRule.Round((annual / Mode.DivideFactor), 2);
                        if (annual > 0)
                            annual += CollectionFee;
                    }
                    Premium = new CPremium(worker, annual);
                    OnCalculationChanged(new System.EventArgs());
                    IsUpdating = false;
                }
            }
        }   
        public override double Rate
        {
            // With no health rate entries the stored base rate is returned. Otherwise the entries
            // are read in order against a running count of children not yet priced, which starts
            // at NumberOfChildren.
            get
            {
                if (HealthRateCollection != null)
                {
                    int numChildren = NumberOfChildren;
                    double newRate = 0;
                    foreach (HealthRateData data in HealthRateCollection)
                    {
                        switch(data.VaryCode)
                        {
                            case "0": // Undefined
                                // Vary code 0 replaces the running total instead of adding to it.
                                // Vary codes other than 0, 1 and 5 add nothing.
                                newRate = (double)data.Rate;
                                break;
                            case "1": // ByOccupationClassCode, Occupation Class sw
                                throw new Exception("Variations by occupational code are not handled at this time.");
                            case "5": // ByPremiumCode, premium variation
                                switch (data.PremiumKey)
                                {
                                    // Key X adds its rate once for all remaining children. Key Y
                                    // adds its rate once per remaining child. Either one ends the
                                    // loop.
                                    case "X":
                                        newRate += (double)data.Rate;
                                        numChildren = 0;
                                        break;
                                    case "Y":
                                        newRate += (double)data.Rate * numChildren;
                                        numChildren = 0;
                                        break;
                                    // A digit key prices that many children and takes them off the
                                    // count. Example: with 3 children, key 1 at rate 10 then key 2
                                    // at rate 8 gives 10 + 16 = 26, and the count reaches 0.
                                    case "0":
                                    case "1":
                                    case "2":
                                    case "3":
                                    case "4":
                                    case "5":
                                    case "6":
                                    case "7":
                                    case "8":
                                    case "9"://numeric
                                        newRate += (double)data.Rate * Convert.ToInt32(data.PremiumKey);
                                        numChildren -= Convert.ToInt32(data.PremiumKey);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }
                        // The loop stops only when the count is exactly 0. With no children, only
                        // the first entry is read. A count pushed below 0 lets every remaining
                        // entry be processed.
                        if (numChildren == 0)
                            break;
                    }
                    return newRate;
                }
                else
                    return base.Rate;
            }
            set
            {
                base.Rate = value;
            }
        }
        /// <summary>
        /// Returns the screen name; assignments are discarded.
        /// </summary>
        public override string GroupId
        {
            get{return ScreenName;}
            set{}
        }
	}
}
