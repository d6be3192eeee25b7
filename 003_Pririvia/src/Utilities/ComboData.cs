namespace Pririvia.Utilities
{
using System;


	public class ComboData : IComparable
	{
		// Fields
		private string _Description;
		private object _Value;
		private bool _SortByValue;

		// Constructors

		public ComboData (object o,string description) 
		{
			this._Description= description;
			this._Value=	   o;
		}

		//Properties
		public bool SortByValue 
		{
			get{return _SortByValue;}
			set{_SortByValue=value;}
		}

		public string Description 
		{
			get{return _Description;}
		}

		public object Value 
		{
			get{return _Value;}
		}

		//Other methods
		public int CompareTo(object obj) 
		{
			// Sorts by description unless this instance has SortByValue set and an IComparable
			// Value. Only the left operand's flag counts. Null or another type throws
			// ArgumentException.
			ComboData cd= obj as ComboData;
		
			if(cd!=null)
			{

				//If we need to sort by value and the value is IComparable
				if (_SortByValue && _Value is IComparable)
				{
					return ((IComparable)_Value).CompareTo(cd.Value);
				}
				else
				{
					return this._Description.CompareTo (cd._Description);
				}	
			}		

			throw new System.ArgumentException("object is not a ComboData");

		}//CompareTo
	}//eof class ComboData
}//eof namespace Pririvia.Utilities
