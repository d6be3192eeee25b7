/*
 * Represents a person to be insured by birth date, sex and smoker status, and raises
 * InsuredChanged when any of these is set to a different value. Age is computed on demand from the
 * birth date under the age-last rule, against the current clock. The other person members the
 * implemented interfaces require return fixed empty strings, zero, false or null.
 */
using System;
using Pririvia.Framework;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for Insured.
	/// </summary>
	[Serializable()]
	public class Insured:IMainFramePerson,IInsured
	{
		private DateTime			_dob;
		private CSex				_sex;
		private CSmoker				_Smoker;
		 
		public CSmoker Smoker
		{
			get
			{
				if(_Smoker == null)
				{
					_Smoker = new CSmoker();
				}

				// At age 14 or under, the getter hands out a fresh undetermined status but keeps
				// the stored one, which is returned again once the computed age passes 14.
				CSmoker s = _Smoker;

				if(this.Age <=14)
				{
					s = new CSmoker();
				}
				
				
				return s;
			}
			set 
			{
				CSmoker old = _Smoker;
				_Smoker= value;
				// No event fires on the first assignment, nor when the old status is undetermined,
				// because an undetermined CSmoker equals anything.
				if(old != null && !old.Equals(_Smoker))
				{
					OnInsuredChanged();
				}
			}
		}

		public DateTime Dob
		{
			get { return _dob; }
			set 
			{
				DateTime old = this.Dob;
				_dob = value;
				if(old != _dob)
					OnInsuredChanged();
			}
		}

		public CSex Sex
		{
			get { return _sex; }
			set
			{
				// Reads the current sex first, so _sex must not be null. A change between codes
				// that share a letter, such as Female and MaleOrFemale, raises no event.
				char old = this.Sex.CharCode;
				_sex = value;
				if(old != _sex.CharCode)
					OnInsuredChanged();
			}
		}


		[Delegate()]public event EventHandler InsuredChanged;

		protected void OnInsuredChanged()
		{
			if(InsuredChanged != null)
			{
				InsuredChanged(this,new EventArgs());
			}
		}

		public Insured(DateTime dob, CSex sex)
		{
			_dob	= dob;
			_sex	= sex;
		}

		public Insured(DateTime dob, int sex)
		{
			_dob	= dob;
			_sex 	= new CSex((CSex.Types)sex);
		}

		public Insured(DateTime dob, CSex.Types sex)
		{
			_dob	= dob;
			_sex 	= new CSex(sex);
		}

		public int Age
		{
			// Reads the clock at each call, so the value can change between reads.
			get { return AgeRange.GetAge(this.Dob,DateTime.Now,AgeCalculationRuleEnumeration.AgeLast); }
		}

		public string Ssn
		{
			get { return ""; }
		}

		public string DriversLicenseState
		{
			get { return ""; }
		}

		public bool ISaw
		{
			get { return false; }
		}

		public int Height
		{
			get { return 0; }
		}

		public int Weight
		{
			get { return 0; }
		}

		public string DriversLicense
		{
			get { return ""; }
		}

		public string Phone
		{
			get { return ""; }
		}
		public string CellPhone
		{
			get { return ""; }
		}

		public string Union
		{
			get { return ""; }
		}

		public string Email
		{
			get { return ""; }
		}

		public string BirthPlace
		{
			get { return ""; }
		}
		
		public string Disclosure
		{
			get { return ""; }
		}

		public string FullName
		{
			get { return ""; }
		}

		public string FirstName
		{
			get { return ""; }
		}

		public string LastName
		{
			get { return ""; }
		}

		public IMainFrameAddress Address
		{
			get { return null; }
		}

	}
}
