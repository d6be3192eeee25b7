using System;
using System.Collections;

namespace Pririvia.Business
{
	/// <summary>
	/// One agent number with its address, its active situation and its licences.
	/// </summary>
	[Serializable]
	public class PririviaAgent
	{
		public string Number;
		public string LastName;
		public string FirstName;
		public string MiddleName;
		public string Address1;
		public string City;
		public string State;
		public string Zip;
		public string Gag;
		private Situation _ActiveSituation = new Situation();
		private ArrayList _LicenseCollection = new ArrayList();

		public Situation ActiveSituation
		{
			get { return _ActiveSituation; }
			set { _ActiveSituation = value; }
		}

		public ArrayList LicenseCollection
		{
			get { return _LicenseCollection; }
			set { _LicenseCollection = value; }
		}

		public override string ToString()
		{
			return Number + " " + FirstName + " " + LastName;
		}
	}

	/// <summary>
	/// The contract situation of an agent for a period.
	/// </summary>
	[Serializable]
	public class Situation
	{
		public string Code;
		public string ContractType;
		public DateTime StartDate;
		public DateTime EndDate;
	}
}
