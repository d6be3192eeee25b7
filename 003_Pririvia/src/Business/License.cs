/*
 * Holds a serializable license record: a state and type string plus a start and end date, each
 * read and written through a plain property over a private field. The parameterless constructor
 * leaves the strings empty and both dates at DateTime.MinValue, and the four-argument one stores
 * its arguments unchanged.
 */
using System;
using Pririvia.Framework;

namespace Pririvia.Business
{
    /// <summary>
    /// Summary description for License.
    /// </summary>
  [Serializable()]
    public class License
    {
        public DateTime EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                _EndDate = value;
            }
        }

        public DateTime StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                _StartDate = value;
            }
        }
        public string Type
        {
            get 
            { 
                return this._Type; 
            }
            set 
            { 
                this._Type = value; 
            }
        }
        public string State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
            }
        }

        private string _State = "";
        private string _Type = "";
        private DateTime _StartDate = DateTime.MinValue;
        private DateTime _EndDate = DateTime.MinValue;
    

		public License()
		{
		}

        /// <summary>
        /// Stores the arguments as given, with no check that startDate comes before endDate or that
        /// the strings are non-null.
        /// </summary>
        public License(string state, string type, DateTime startDate, DateTime endDate)
        {
          _State = state;
          _Type = type;
          _StartDate = startDate;
          _EndDate = endDate;
        }
    }
}
