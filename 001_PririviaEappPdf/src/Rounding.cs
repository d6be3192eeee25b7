/*
 * Rounds an amount to a given number of decimals by shifting, adding an offset and flooring; Near
 * adds 0.5, High adds 0.9, and any other rule throws.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for Rounding.
	/// </summary>
	[Serializable()]
	public class Rounding
	{
		private RoundingRuleEnumeration _Rule ;

		public Rounding(RoundingRuleEnumeration rule)
		{
			_Rule = rule;
		}

		public double Round(double amount, int decimals)
		{
			double ret   = amount;
			double place = Math.Pow(10,decimals);
			double add   = 0.0;

			switch(_Rule)
			{
				case RoundingRuleEnumeration.Near :		add = .5; break;
				// At two decimals, 2.341 becomes 234.1 + 0.9, giving 2.35, while 2.3409 becomes
				// 234.99, giving 2.34.
				case RoundingRuleEnumeration.High :		add = .9; break;
				default :								throw new Exception("Rounding Rule not supported.");
			}
			
			ret = Math.Floor(amount * place + add)/ place;

			return ret;
		}
	}
}
