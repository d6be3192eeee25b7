/*
 * Flat record of one coverage and its insured, copied from an IPlan and the constructor arguments.
 * Phase keeps only the first character of the phase number.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	public class MF_Coverage
	{
		public char Phase;
		public string ShortName;
		public double Units;
		public DateTime Dob;
		public int Age;
		public char Sex;
		public string BirthPlace;
		public string Disclosure;
		public bool ISaw;
		public int Height;
		public int Weight;

		public MF_Coverage(IPlan plan, DateTime dob, int age, char sex, string birthPlace, int phase, string disclosure, bool isaw, int height, int weight)
		{
			// For example, phase 2 gives '2', but 12 gives '1' and -1 gives '-'.
			Phase = phase.ToString()[0];
			ShortName = plan.ShortName;
			Units = plan.Units;
			Dob = dob;
			Age = age;
			Sex = sex;
			BirthPlace =birthPlace;
			Disclosure = disclosure;
			ISaw = isaw;
			Height = height;
			Weight = weight;
		}
	}
}
