/*
 * Records smoker status as two flags, and both false means undetermined. Equals treats an
 * undetermined instance as equal to anything, and IsMatch does the same when either side is
 * Undetermined.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for CSmoker.
	/// </summary>
	[Serializable()]
	public class CSmoker
	{
		private bool _IsNonSmoker;
		private bool _IsSmoker;

		public bool IsUndetermined
		{
			get { return (this._IsNonSmoker == false && this._IsSmoker == false); }
		}

		public bool IsSmoker
		{
			get { return this._IsSmoker;}
		}

		public CSmoker(bool isSmoker)
		{
			this._IsSmoker	 = isSmoker;
			this._IsNonSmoker= !isSmoker;
		}

		public CSmoker()
		{
			this._IsNonSmoker	 = false;
			this._IsSmoker 		 = false;
		}

		public CSmoker(int smoker)
		{
			// 0 is undetermined, 1 smoker and 2 non-smoker; any other number leaves both flags
			// false, which is also undetermined.
			switch(smoker)
			{
				case 0:
				{ 
					this._IsNonSmoker	 = false;
					this._IsSmoker		 = false;
					break;
				}

				case 1:
				{
					this._IsNonSmoker	 = false;
					this._IsSmoker 		 = true;
					break;
				}

				case 2:
				{
					this._IsSmoker		 = false;
					this._IsNonSmoker	 = true;
					break;
				}
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
		
		public override bool Equals(object obj)
		{
			if(this.IsUndetermined)
				return true;		//smoker status doesn't apply

			// Compares both flags, so a determined instance does not equal an undetermined one,
			// even though the reverse call returns true.
			if(obj is CSmoker)
				return (_IsSmoker.Equals(((CSmoker)obj)._IsSmoker) &&
					    _IsNonSmoker.Equals(((CSmoker)obj)._IsNonSmoker));
			
			if(obj is bool)
				return (bool)obj == this._IsSmoker;

			// 0 always matches, 1 matches a smoker, and any other number matches a non-smoker.
			if(obj is  int)
				return ((int)obj == 0 ||
						((int)obj == 1 ? 
						_IsSmoker : 
						_IsNonSmoker));
				
			return base.Equals (obj);
		}

		public static bool IsMatch(SmokerEnumeration smoker1, int smoker2 )
		{
			return CSmoker.IsMatch(smoker1,(SmokerEnumeration)smoker2);
		}

		public static bool IsMatch(SmokerEnumeration smoker1, SmokerEnumeration smoker2)
		{
			bool result = false;

			// True when either side is Undetermined or both are the same value.
			if(smoker1 == SmokerEnumeration.Undetermined) result = true;
			if(smoker2 == SmokerEnumeration.Undetermined) result = true;
			if(smoker1 == smoker2)result = true;

			return result;
		}
  }
}
