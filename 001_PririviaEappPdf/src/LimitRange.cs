/*
 * Holds a numeric minimum, maximum and assumed value, with optional text labels for each, and
 * classifies an amount as below, within or above the inclusive range.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for LimitRange.
	/// </summary>
	[Serializable()]
	public class LimitRange
	{
		private double					_Max;
		private double					_Min;
		private double					_Assumed;
		private string					_MaxUse;
		private string					_MinUse;
		private string					_AssumedUse;
		
		public double Max
		{
			get{ return _Max;}
		}

		public double Min
		{
			get { return _Min;}
		}

		public double Assumed
		{
			get{ return _Assumed;}
		}
		public string MaxUse
		{
			get{ return _MaxUse;}
		}

		public string MinUse
		{
			get { return _MinUse;}
		}

		public string AssumedUse
		{
			get{ return _AssumedUse;}
		}

		/// <summary>
		/// Labels stay null here and in the next constructor; only the label-taking constructors
		/// set them.
		/// </summary>
		public LimitRange(double min, double max)
		{
			this._Max	= max;
			this._Min	= min;
			this._Assumed = 0;
		}

		public LimitRange(double min, double max, double assumed)
		{
			this._Max	 = max;
			this._Min	 = min;
			this._Assumed= assumed;
		}

		/// <summary>
		/// Sets the assumed label to "0" alongside an assumed value of 0.
		/// </summary>
		public LimitRange(double min, string minUse, double max,string maxUse)
		{
			this._Max		= max;
			this._Min		= min;
			this._Assumed	= 0;
			this._MaxUse	= maxUse;
			this._MinUse	= minUse;
			this._AssumedUse= "0";
		}
		
		public LimitRange(double min, string minUse, double max,string maxUse, double assumed, string assumedUse)
		{
			this._Max		= max;
			this._Min		= min;
			this._Assumed	= assumed;
			this._MaxUse	= maxUse;
			this._MinUse	= minUse;
			this._AssumedUse= assumedUse;
		}

		/// <summary>
		/// Zero is not special: with a maximum of 0, any positive amount gives High. With a range
		/// of 1 to 10, 0.5 gives Low, both 1 and 10 give Yes, and 10.01 gives High.
		/// </summary>
		public ContainsOutComeEnumeration Contains(double amount)
		{
			ContainsOutComeEnumeration response;

			if(amount < _Min)
			{
				response = ContainsOutComeEnumeration.Low;
			}
			else if(amount >= _Min && amount <= _Max)
			{
				response = ContainsOutComeEnumeration.Yes;
			}
			else if(amount > _Max)
			{
				response = ContainsOutComeEnumeration.High;
			}
			else
			{
				// Reached when the amount or a bound is NaN, since every comparison with NaN is
				// false.
				throw new Exception("Failed with impossible error.");
			}
			return response;
		}
	}
}
