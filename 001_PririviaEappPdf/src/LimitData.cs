/*
 * Unit limits for an age band and sex; each getter scales its stored limit according to the paired
 * Use code.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	[Serializable()]
	public class LimitData
	{
		public LimitData()
		{
		}
		public int		AgeLow;
		public int		AgeHigh;
		public int		Sex;
		public decimal 	MinLimit;
		public string	MinLimitUse;
		public decimal 	MaxLimit;
		public string	MaxLimitUse;
		public decimal 	RiderLimit;
		public string	RiderLimitUse;
		public DateTime	EffectiveDate;
		public DateTime	LastEffectiveDate;

		/// <summary>
		/// Use "1" or "A" divides by 10000 (500000 gives 50); "0" gives 0; any other code, null
		/// included, divides by 100 and then by vpu (500000 with vpu 10 gives 500).
		/// </summary>
		public double GetMinLimit(double vpu)
		{
			double m = 0;
			switch(MinLimitUse)
			{
				case "0":
					m = 0;
					break;
				case "1":
				case "A":
					m = (double)MinLimit / 10000;
					break;
				default:
					m = (double)MinLimit / 100 / vpu;
					break;
			}
			return m;
		}

		/// <summary>
		/// Same conversion as GetMinLimit, applied to MaxLimit and MaxLimitUse.
		/// </summary>
		public double GetMaxLimit(double vpu)
		{
			double m = 0;
			
			switch(MaxLimitUse)
			{
				case "0":
					m = 0;
					break;
				case "1":
				case "A":
					m = (double)MaxLimit / 10000;
					break;
				default:
					m = (double)MaxLimit / 100 / vpu;
					break;
			}

			return m;
		}

		/// <summary>
		/// Unlike the other two getters, codes outside "0" to "4" and null fall through to 0; "1"
		/// and "3" give the same result.
		/// </summary>
		public double GetRiderLimit(double vpu)
		{
			double m = 0;
			switch(this.RiderLimitUse)
			{
				case "0":
					m = 0;
					break;
				case "1":
					m = (double)this.RiderLimit/10000;
					break;
				case "2":
					m = (double)this.RiderLimit/100/vpu;
					break;
				case "3":
					m = (double)this.RiderLimit/10000;
					break;
				case "4":
					m = (double)this.RiderLimit/100;
					break;
			}

			return m;
		}
	}
}
