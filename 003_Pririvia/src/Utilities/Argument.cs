/*
 * Describes one command-line option with a long and a short form, and matches raw arguments
 * against it.
 */
namespace Pririvia.Utilities
{
	using System;

	public class Argument
	{
		private string _LongFormat;
		private string _ShortFormat;
		private string _Data;
		private bool   _RequireData;
		private string _Key;

		public Argument(string longFormat,string shortFormat)
		{
			// The two-argument constructor uses the long name as the key.
			this._Key=longFormat;
			this._LongFormat=longFormat;
			this._ShortFormat=shortFormat;
			this._RequireData=false;
		}

		public Argument(string key,string longFormat,string shortFormat)
		{
			this._Key=key;
			this._LongFormat=longFormat;
			this._ShortFormat=shortFormat;
			this._RequireData=false;
		}

		public Argument(string key, string longFormat,string shortFormat, bool requireData)
		{
			this._Key=key;
			this._LongFormat=longFormat;
			this._ShortFormat=shortFormat;
			this._RequireData=requireData;
		}

		public string Key
		{
			get{return(this._Key);}
			set{this._Key=value;}
		}

		public bool RequireData
		{
			get{return(this._RequireData);}
			set{this._RequireData=value;}
		}

		public string Data
		{
			get{return(this._Data);}
			set{this._Data=value;}
		}

		public string ShortFormat
		{
			get{return(this._ShortFormat);}
			set{this._ShortFormat=value;}
		}

		public string LongFormat
		{		get{return this._LongFormat;}	
			set{this._LongFormat=value;}	
		}

		/// <summary>
		/// A "--" argument must equal "--" plus LongFormat exactly. A single-dash argument matches
		/// if ShortFormat occurs anywhere in it, and every occurrence is then removed through ref.
		/// This lets several Arguments each consume their letter from a combined group: "-vq"
		/// matched against "v" returns true and leaves "-q". Any other argument returns false and
		/// is left unchanged.
		/// </summary>
		public bool Match(ref string arg)
		{
			bool match=false;
			if (arg.StartsWith("--"))
			{
				match=arg=="--"+this.LongFormat;
			}
			else if (arg.StartsWith("-"))
			{
				match=arg.IndexOf(_ShortFormat)>=0;
				arg=arg.Replace(_ShortFormat,"");
			}
			return(match);
		}
	}
}
