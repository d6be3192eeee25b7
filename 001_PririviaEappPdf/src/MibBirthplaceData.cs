/*
 * Serializable value holding a code, description, weight and type. It sorts by weight, then by
 * description, and shows its description as its text.
 */
using System;
using Pririvia.Framework;


namespace Pririvia.Eapp.Pdf
{
	[Serializable]
	public class MibBirthplaceData : IComparable
	{
		#region Public Properties
		public string Code
		{
			get	{ return this._Code; }
			set	{ this._Code = value; }
		}
		public string Description
		{
			get	{ return this._Description; }
			set	{ this._Description = value; }
		}
		public string Weight
		{
			get	{ return this._Weight; }
			set	{ this._Weight = value; }
		}
		public MibTypeEnumeration Type
		{
			get	{ return this._Type; }
			set	{ this._Type = value; }
		}
		#endregion
		#region Instance Data Members
		MibTypeEnumeration _Type;
		#endregion
		#region Data Members
		string _Code = "";
		string _Description = "";
		string _Weight = "";
		#endregion

		public override string ToString()	{ return this._Description; }
		/// <summary>
		/// Weight is compared as text, not as a number, and Description breaks ties; weights "10"
		/// and "9" put "10" first because '1' sorts before '9'. Any other argument, null included,
		/// fails the type test and throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is Pririvia.Eapp.Pdf.MibBirthplaceData)
			{
				MibBirthplaceData mbd = (MibBirthplaceData) obj;
				int retVal = this._Weight.CompareTo(mbd._Weight);
				if (retVal == 0)
					return	this._Description.CompareTo(mbd._Description);
				else
					return retVal;
			}
			else
				throw new ArgumentException("object is not a MibBirthplaceData");
		}
	}
}
