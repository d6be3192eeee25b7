/*
 * Presents a group of Benefit objects as a single IPlan. Most properties read from the first
 * benefit in the list and return an empty or zero value when the list is empty. UnitRate and
 * Premium are sums over all benefits. AddBenefit subscribes the coverage to each benefit's
 * calculation-changed event. When a benefit with nonzero units reports a change, its units are
 * copied to every benefit that still has 0 units, and the event is passed on to the coverage's own
 * subscribers.
 */
using System;
using System.Collections;
using Pririvia.Framework.Logging;

namespace Pririvia.Eapp.Pdf
{
	[Serializable]
	public class BenefitCoverage : IPlan,
                                   Framework.ILog
	{
        /// <summary>
        /// Tagged with the attribute name that Db4oPlanFileHelper.Connect registers with db4o as
        /// transient.
        /// </summary>
        [Pririvia.Framework.Delegate]
        public event System.EventHandler CalculationChanged;

        /// <summary>
        /// Identity and descriptive properties come from the first benefit added. Their setters are
        /// empty, so assignments through the coverage have no effect.
        /// </summary>
        public string GroupId
        {
            get
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).GroupId;
                else
                    return "";
            }
            set { }
        }
        public SmokerEnumeration Smoker
        {
            get
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Smoker;
                else
                    return SmokerEnumeration.Undetermined;
            }
            set { }
        }
        public int NumberOfChildren
        {
            get 
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).NumberOfChildren;
                else
                    return 0;
            }
            // Children are the one setting pushed to every benefit, which changes the rate each
            // one computes from its health rate entries.
            set
            {
                foreach(Benefit benefit in Benefits)
                {
                    benefit.NumberOfChildren = value;
                }
            }
        }

        public double UnitRate
        {
            get
            {
                double total = 0;
                foreach(Benefit benefit in Benefits)
                {
                    total += benefit.UnitRate;
                }
                return total;
            }
        }

        /// <summary>
        /// Each benefit's Annual and Modal figures are summed, and the sums are passed to CPremium
        /// in that order. An empty coverage gives a premium of zeros.
        /// </summary>
        public CPremium Premium
        {
            get
            {
                double annual = 0;
                double modal = 0;
                foreach(Benefit benefit in Benefits)
                {
                    annual += benefit.Premium.Annual;
                    modal += benefit.Premium.Modal;
                }
                return new CPremium(annual, modal);
            }
            // Only the first benefit's premium is replaced; the getter still sums all of them.
            set
            {
                if (Benefits.Count > 0)
                    ((Benefit)Benefits[0]).Premium = value;
            }
        }

        /// <summary>
        /// Example: benefits A and B, where B has 0 units. Setting A to 5 raises A's event, and
        /// this handler sets B to 5. That raises B's event, which reaches this handler while
        /// _Working is true, so it only forwards B's event; A's event is forwarded afterwards. B's
        /// own limits may clamp the copied value.
        /// </summary>
        public void OnCalculationChanged(object sender, System.EventArgs e)
        {
            if (!_Working)
            {
                _Working = true;
                Benefit benefit = sender as Benefit;
                // Events from senders that are not Benefit, or from a benefit whose units are 0,
                // skip the copying but are still forwarded.
                if ((benefit != null) && (benefit.Units != 0))
                {
                    foreach(Benefit existingBenefit in Benefits)
                    {
                        if (existingBenefit.Units == 0 )
                        {
                            existingBenefit.Units = benefit.Units;
                        }
                    }
                }
                _Working = false;
            }
            if (CalculationChanged != null) CalculationChanged(sender, e);
        }

        /// <summary>
        /// The list accepts any IPlan, but the getters cast each item to Benefit. Only Benefit
        /// instances can be held without an InvalidCastException.
        /// </summary>
        public void AddBenefit(IPlan b) 
        {
            b.CalculationChanged += new EventHandler(OnCalculationChanged);
            Benefits.Add(b);
        }
        /// <summary>
        /// A new delegate for the same method on this object compares equal to the one added, so
        /// the subscription made in AddBenefit is removed.
        /// </summary>
        public void RemoveBenefit(IPlan b) 
        {
            b.CalculationChanged -= new EventHandler(OnCalculationChanged);
            Benefits.Remove(b);
        }

        /// <summary>
        /// The first item added determines the values returned by the single-value properties.
        /// </summary>
        private ArrayList Benefits = new ArrayList();

        /// <summary>
        /// Blocks nested copying while OnCalculationChanged is setting other benefits' units.
        /// </summary>
        private bool _Working = false;

        #region IPlan Members


        public string Id
        {
            get
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Id;
                else
                    return "";
            }
            set { } 
        }

        public System.Collections.SortedList ScreenUnitCollection
        {
            get 
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).ScreenUnitCollection;
                else
                    return new System.Collections.SortedList();
            }
            set { }
        }

        public string Description
        {
            get 
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Description;
                else
                    return "";
            }
            set { }
        }

        public double Vpu
        {
            get 
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Vpu;
                else
                    return 0;
            }
            set { }
        }

        public string ShortName
        {
            get 
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).ShortName;
                else
                    return "";
            }
            set { }
        }

        public string ScreenName
        {
            get 
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).ScreenName;
                else
                    return "";
            }
            set { }
        }

        public AgeRange IssueRange
        {
            get
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).IssueRange;
                else
                    return null;
            }
            set { } 
        }

        public double Rate
        {
            get 
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Rate;
                else
                    return 0;
            }
            set { }
        }

        public LimitRange Limits
        {
            get
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Limits;
                else
                    return null;
            }
            set { } 
        }

        /// <summary>
        /// The coverage has no allowed insureds, sex, mode or covered insureds of its own; these
        /// getters return null.
        /// </summary>
        public CInsureds AllowedInsureds
        {
            get
            {
                return null;
            }
            set { }
        }

        public CSex AllowedSex
        {
            get
            {
                return null;
            }
            set { }
        }

        public double Face
        {
            get
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Face;
                else
                    return 0;

            }
            set
            {
                if (Benefits.Count > 0)
                    ((Benefit)Benefits[0]).Face = value;
            }
        }

        public double Units
        {
            get
            {
                if (Benefits.Count > 0)
                    return ((Benefit)Benefits[0]).Units;
                else
                    return 0;
            }
            set
            {
                if (Benefits.Count > 0)
                    ((Benefit)Benefits[0]).Units = value;
            }
        }

        /// <summary>
        /// Fees are 0 at this level. Each benefit already adds its own policy and collection fee
        /// inside the premium that is summed above.
        /// </summary>
        public double PolicyFee
        {
            get
            {
                return 0;
            }
            set { }
        }

        public double CollectionFee
        {
            get
            {
                return 0;
            }
            set { }
        }

        public ModeFactor Mode
        {
            get
            {
                return null;
            }
        }

        public CInsureds InsuredsCovered
        {
            get
            {
                return null;
            }
        }

        #endregion


        #region Logging
        /// <summary>
        /// Raises logged only when at least one subscriber is attached.
        /// </summary>
        private void OnLogged(string msg)
        {
            if(logged != null)
            {
                logged(this, new LogEventArgs(msg));
            }
        }
        #region ILog Members
        [Pririvia.Framework.Delegate]
        public event Framework.LogEvent logged;

        #endregion
        #endregion
    }
}
