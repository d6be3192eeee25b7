using System;
using System.Collections.Specialized;

namespace Pririvia.Modules{
/// <summary>
	/// Keyed collection of modules.
	/// </summary>
	public class ModuleList : NameObjectCollectionBase 
	{
		/// <summary>
		/// Indexer for the object.
		/// </summary>
		public ModuleBase this[ int index ]
		{
			get 
			{ 
				return (ModuleBase)BaseGet( index ); 
			}
		}

		/// <summary>
		/// Indexer for the object.
		/// </summary>
		public ModuleBase this[ string key ]
		{
			get 
			{
				return (ModuleBase)BaseGet( key ); 
			}
			set 
			{ 
				BaseSet( key, value ); 
			}
		}

		/// <summary>
		/// Gets all keys.
		/// </summary>
		public string[] AllKeys
		{
			get { return BaseGetAllKeys(); }
		}

		/// <summary>
		/// Gets all values.
		/// </summary>
		public Array AllValues
		{
			get { return BaseGetAllValues(); }
		}

		/// <summary>
		/// Gets all values as a strongly typed string array.
		/// </summary>
		public string[] AllStringValues
		{
			get
			{
				object[] values = BaseGetAllValues();
				string[] result = new string[ values.Length ];
				for( int i = 0; i < values.Length; i++ )
				{
					// Null modules stay null instead of becoming empty strings.
					result[ i ] = values[ i ] == null ? null : values[ i ].ToString();
				}
				return result;
			}
		}

		/// <summary>
		/// Gets whether any keys exist.
		/// </summary>
		public bool HasKeys
		{
			get { return BaseHasKeys(); }
		}

		/// <summary>
		/// Verifies the existance of a key in the collection.
		/// </summary>
		/// <param name="key">Key to verify.</param>
		/// <returns>Value indicating key existance.</returns>
		public bool ContainsKey( string key )
		{
			bool result = false;
			string[] allKeys = BaseGetAllKeys();
			foreach( string skey in allKeys )
			{
				// Plain == makes this check case-sensitive, while keyed lookups through the base
				// collection are case-insensitive by default. So this can return false for a key
				// the string indexer still finds.
				if( key == skey )
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Adds a module to the module collection.
		/// </summary>
		/// <param name="key">Unique identifier for this module.</param>
		/// <param name="value">Module to add.</param>
		public void Add( string key, ModuleBase value )
		{
			// BaseAdd accepts a key that already exists and keeps both entries. The string
			// indexer's setter replaces the first match instead.
			BaseAdd( key, value );
		}

		/// <summary>
		/// Removes a module by key.
		/// </summary>
		/// <param name="key">Unique identifier for this module.</param>
		public void Remove( string key )
		{
			// Every entry stored under the key is removed, and an absent key is ignored.
			BaseRemove( key );
		}

		/// <summary>
		/// Removes a module by index.
		/// </summary>
		/// <param name="index">Index of the module to remove.</param>
        public void Remove(int index)
        {
            BaseRemoveAt(index);
        }

		/// <summary>
		/// Clears all modules from the collection.
		/// </summary>
		public void Clear()
		{
			BaseClear();
		}
	}
}
