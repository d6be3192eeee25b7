/*
 * Holds a set of insured people as bit flags, with Primary, Spouse and Child in the low three
 * bits. Two modifier bits change how the set is read: Exclusive demands an exact match and Not
 * inverts the result. The operators combine sets into new instances, IsCovered tests one person,
 * and Equals tests a set or an int against this one.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for CInsureds.
	/// </summary>
	[Serializable()]
	public class CInsureds
	{
		public static int None			= 0;
		public static int Primary		= 1;
		public static int Spouse		= 2;
		public static int Child			= 4;
		public static int Exclusive		= 8;
		public static int Not			= 16;
		private int _People;

		public int People
		{
			get { return this._People; }
		}

		public CInsureds(int insureds)
		{
			this._People	= insureds;
		}

		public CInsureds(CInsureds insureds)
		{
			this._People	= insureds.People;
		}

		public static CInsureds operator |(CInsureds a, CInsureds b)
		{
			return new CInsureds(a._People | b._People);
		}

		public static CInsureds operator &(CInsureds a, CInsureds b)
		{
			return new CInsureds(a._People & b._People);
		}

		public static CInsureds operator &(CInsureds a, int b)
		{
			return new CInsureds(a._People & b);
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		public bool IsCovered(int person)
		{
			int coveredPeople = this._People;
			
			if((this._People & CInsureds.Not) == CInsureds.Not)
			{
				// With Not set, the listed people are the excluded ones: a value of 18 (Not plus
				// Spouse) covers Primary and Child but not Spouse.
				coveredPeople = ~(this._People&7);
			}

			return ((coveredPeople & person) > 0) ? true : false;
		}
		
		public override bool Equals(object obj)
		{
			int checkedPeople;

			// Anything other than a CInsureds is unboxed as an int, so other types throw.
			if(obj is CInsureds)
				checkedPeople = ((CInsureds)obj).People;
			else 
				checkedPeople = (int)obj;


			bool result = false;
			
			// Exclusive compares only the people bits: 11 (Exclusive, Primary, Spouse) equals 3
			// but not 1. Without Exclusive, 3 also equals 1, since any shared person counts.
			if((this._People & CInsureds.Exclusive) == CInsureds.Exclusive)
			{
				result = (checkedPeople&7) == (this._People&7);
			}
			else
			{
				result = (checkedPeople & this._People) > 0;
			}

			if((this._People & CInsureds.Not) == CInsureds.Not)
			{
				result = !result;
			}

			return result;
		}
	}
}
