/*
 * Holds an annual and a modal premium as given and derives a weekly figure as the annual amount
 * over 52, so 520 annual gives 10 weekly.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for CPremium.
	/// </summary>
	[Serializable]
	public class CPremium
	{
		private double _Annual;
		private double _Modal;

		public CPremium(double annual, double modal)
		{
			_Annual	= annual;
			_Modal	= modal;
		}

		public double Annual
		{
			get { return _Annual; }
		}

		public double Modal
		{
			get { return _Modal; }
		}

		public double Weekly
		{
			get { return _Annual / 52.0d; }
		}
	}
}
