// Stand-in for the db4o object database, written from its callers: the entry point, the result
// set of a query, and the extended container that takes backups.
using System.Collections;
using com.db4o.config;

namespace com.db4o
{
	public class Db4o
	{
		private static readonly Configuration _configuration = new Configuration();

		/// <summary>
		/// The global settings; each container takes a copy of them when it is opened.
		/// </summary>
		public static Configuration Configure()
		{
			return _configuration;
		}

		/// <summary>
		/// Opens the database file, creating an empty one when it does not exist.
		/// </summary>
		public static ObjectContainer OpenFile(string databaseFileName)
		{
			return new ext.ExtObjectContainer(databaseFileName, _configuration.Copy());
		}
	}

	public class ObjectSet
	{
		private readonly IList _items;
		private int _next;

		internal ObjectSet(IList items)
		{
			_items = items;
		}

		public bool HasNext()
		{
			return _next < _items.Count;
		}

		public object Next()
		{
			return HasNext() ? _items[_next++] : null;
		}
	}
}

namespace com.db4o.ext
{
	public class ExtObjectContainer : ObjectContainer
	{
		internal ExtObjectContainer(string path, Configuration config)
			: base(path, config)
		{
		}

		/// <summary>
		/// Writes the current contents to another file in the same format (and encryption).
		/// </summary>
		public void Backup(string path)
		{
			Save(path);
		}
	}
}
