/*
 * Classifies an age against an inclusive low–high band. The age is worked out from a birth date
 * under an age rule and against a reference date fixed at construction. The instance GetAge
 * delegates to the static one, and Contains(DateTime) passes that age to Contains(int).
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for AgeRange.
	/// </summary>
	[Serializable()]
	public class AgeRange
	{
		/// <summary>
		/// Reference date for every age this instance computes; the first constructor reads the
		/// clock once, so a long-lived range does not move with time.
		/// </summary>
		private DateTime				_CurrentDate;
		public int AgeLow
		{
			get 
			{
				return _AgeLow;
			}
		}
		
		public int AgeHigh
		{
			get 
			{
				return _AgeHigh;
			}
		}
		
		private int	_AgeLow  = 0;
		private int _AgeHigh = 0;
		private AgeCalculationRuleEnumeration _Rule = AgeCalculationRuleEnumeration.AgeLast;

		public AgeRange(int low, int high, AgeCalculationRuleEnumeration rule)
		{
			_AgeLow	= low;
			_AgeHigh= high;
			_Rule	= rule;
			_CurrentDate = DateTime.Now;
		}
		
		public AgeRange(int low, int high, AgeCalculationRuleEnumeration rule, DateTime currentDate)
		{
			_AgeLow	= low;
			_AgeHigh= high;
			_Rule	= rule;
			_CurrentDate = currentDate;
		}

		public ContainsOutComeEnumeration Contains(DateTime dateOfBirth)
		{
			return this.Contains(this.GetAge(dateOfBirth));
		}

		public ContainsOutComeEnumeration Contains(int age)
		{
			ContainsOutComeEnumeration response;

			// Bounds are inclusive: with low 18 and high 64, both 18 and 64 give Yes, 17 gives Low
			// and 65 gives High.
			if(age < _AgeLow)
			{
				response = ContainsOutComeEnumeration.Low;
			}
			else if(age >= _AgeLow && age <= _AgeHigh)
			{
				response =  ContainsOutComeEnumeration.Yes;
			}
			else if(age > _AgeHigh)
			{
				response = ContainsOutComeEnumeration.High;
			}
			else
			{
				throw new Exception("Failed with impossible error.");
			}
			return response;
		}

		public static int GetAge(DateTime dateOfBirth,DateTime currentDate, AgeCalculationRuleEnumeration rule)
		{
			int age = 0;

			// Moving the reference date six months ahead makes the age count the nearest birthday
			// instead of the last one.
			if(rule == AgeCalculationRuleEnumeration.AgeNear)
			{
				currentDate = currentDate.AddMonths(6);
			}
			

			// A birth date later than the machine clock gives 0, whatever currentDate is.
			if(dateOfBirth.CompareTo(DateTime.Now) <= 0)
			{
				// Month*100+Day turns month and day into one comparable number. A birthday key of
				// 310 against a current key of 1201 keeps the plain year difference, while a
				// current key of 205 subtracts one because this year's birthday has not come yet.
				age = ((currentDate.Month*100)+(currentDate.Day))	
						>= 
						((dateOfBirth.Month*100)+(dateOfBirth.Day))
					? currentDate.Year - dateOfBirth.Year 
					: currentDate.Year - dateOfBirth.Year - 1;
			}

			return age;
		}

		public int GetAge(DateTime dateOfBirth)
		{
			return AgeRange.GetAge(dateOfBirth, this._CurrentDate,this._Rule);
		}

	}
}
