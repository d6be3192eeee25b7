using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for ModeFactor.
	/// </summary>
	[Serializable()]
	public class ModeFactor
	{ 
		/// <summary>
		/// Premium is multiplied by MultiplyFactor, then divided by DivideFactor. The defaults of 1
		/// leave it unchanged.
		/// </summary>
		public double MultiplyFactor = 1.0d;
		public double DivideFactor = 1.0d;
	}
}
