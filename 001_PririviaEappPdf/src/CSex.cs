/*
 * Wraps a sex code and matches it leniently: every Equals overload succeeds when the other code is
 * the same, MaleOrFemale, Regardless or Children.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for CSex.
	/// </summary>
	[Serializable()]
	public class CSex
	{
		public enum Types:int
		{
			MaleOrFemale	= 0,
			Male			= 1,
			Female			= 2,
			Children		= 3,
			Regardless		= 9
		}

		private Types _code;

		public CSex(string sex)
		{
			// Only the first letter counts, in either case; anything else, including an empty
			// string, becomes Children.
			if(sex.StartsWith("M")||
				sex.StartsWith("m"))
				_code = Types.Male;
			else if(sex.StartsWith("F") ||
				    sex.StartsWith("f"))
					_code = Types.Female;
			else
				_code = Types.Children;
		}

		public CSex(Types sex)
		{
			_code = sex;
		}

		public char CharCode
		{
			// Only Male and Children get their own letter; Female, MaleOrFemale and Regardless all
			// give 'F'.
			get { return (_code == Types.Male) ? 'M': (_code == Types.Children) ? 'C' :'F'; }
		}

		public Types Code
		{
			get { return _code; }
		}

		public bool Equals(CSex sex)
		{
			// A Male instance therefore matches Male, MaleOrFemale, Regardless and Children but
			// not Female; a null argument gives false.
			return ( sex!= null &&  //make sure sex is not null
				(!(sex.Code != _code && sex.Code != Types.MaleOrFemale && sex.Code != Types.Regardless) ||
				sex.Code == Types.Children))
				? true : false;
		}
		
		public bool Equals(CSex.Types sex)
		{
			return (!(sex != _code  && sex != Types.MaleOrFemale && sex != Types.Regardless) ||
				    sex == Types.Children)
					? true : false;
		}

		public bool Equals(int sex)
		{
			CSex.Types t = (CSex.Types)sex;
			return (!(t != _code && t != Types.MaleOrFemale && t != Types.Regardless) ||
					t == Types.Children)
					? true :false;
		}
	}
}
