/*
 * Describes one state by name, abbreviation and number, set once in the constructor and exposed
 * read-only.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for State.
	/// </summary>
	[Serializable()]
	public class State
	{
		private string			_Name;
		private string			_Abbreviation;
		private int				_Number;

		public string Name
		{
			get { return _Name; }
		}

		public string Abbreviation
		{
			get { return _Abbreviation; }
		}

		public int Number
		{
			get { return _Number; }
		}

		public State(string name, string abbreviation, int number)
		{
			this._Abbreviation	= abbreviation;
			this._Name			= name;
			this._Number		= number;
		}
	}
}
