using System;
using System.Collections.Specialized;

namespace Pririvia.Utilities
{
	/// <summary>
	/// The arguments of a command line, keyed by their Key.
	/// </summary>
	public class ArgumentList : NameObjectCollectionBase
	{
		public Argument this[string key]
		{
			get { return (Argument)BaseGet(key); }
		}

		public Array AllValues
		{
			get { return BaseGetAllValues(); }
		}

		public bool ContainsKey(string key)
		{
			return BaseGet(key) != null;
		}

		public void Add(Argument value)
		{
			BaseAdd(value.Key, value);
		}
	}
}
