using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using Pririvia.Eapp.Pdf;

#region EappDataStore

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for EappDataStore.
	/// Theis object will hold multile EappData objects in a collection.  
	/// This is the persistable object that represetns the eapp that can be 
	/// saved off to the file sistem or network, etc.
	/// </summary>
	public class EappDataStore : EappBase
	{
		#region Public Poperties
		public ArrayList EappDataCollection
		{
			get
			{
				return _EappDataCollection;
			}
			set
			{
				_EappDataCollection = value;
			}
		}

		#endregion
		#region Public Methods
		public EappDataStore()
		{
		}

		public EappData Get(string keyObject, string keyField)
		{
			EappData d = new EappData();

			if(!string.IsNullOrEmpty(keyField))
			{
				foreach(EappData o in _EappDataCollection)
				{
					if(o.KeyObject == keyObject && o.KeyField == keyField)
					{ d = o; }
				}
			}
			return d;
		}

		/// <summary>
		/// Return the Value of the EappData object stored that meets the
		/// criteria of Object and Field
		/// Not Recommended with multiple instance objects such as beneficiaries
		/// </summary>
		/// <param name="keyField"></param>
		/// <returns></returns>
		public string GetString(string keyObject, string keyField)
		{
			return Get(keyObject, keyField).Value;
		}

		/// <summary>
		/// Sets the Given Data into a EappData Object and Adds it to the collection
		/// if it does not already exist
		/// </summary>
		/// <param name="KeyObject"></param>
		/// <param name="KeyField"></param>
		/// <param name="Instance"></param>
		/// <param name="UwId"></param>
		/// <param name="Value"></param>
		public void Set(string KeyObject, string KeyField, string Instance, string UwId, string Value)
		{
			//we want to be able to work with blank key fields.  This is so we
			//can store a whole object graph serialized in on cell.
			if(KeyField != "" || KeyField != null)
			{
				//Exists
				bool bExists = false;
				foreach(EappData o in _EappDataCollection)
				{
					//If the keyObject, KeyField and instance key are the same, it is the same object
					if(o.KeyObject == KeyObject && o.Instance == Instance)
						if(o.KeyField == KeyField)
						{
							o.Value = Value;
							bExists = true;
							break;
						}
				}
				//If is does not exist insert a new one.
				if(bExists == false)
				{
					EappData d = new EappData();
					d.KeyObject = KeyObject;
					d.KeyField = KeyField;
					d.Instance = Instance;
					d.UwId = UwId;
					d.Value = Value;
					_EappDataCollection.Add(d);
				}
			}
		}
		/// <summary>
		/// Returns true if the Given Eapp DataStore is the same as this one.
		/// This does not check any of the Eapp Meta Data Info, only the Values
		/// keyed on all of the fields
		/// </summary>
		/// <param name="CompareDataStore"></param>
		/// <returns></returns>
		public bool Equals(EappDataStore CompareDataStore)
		{			
			//Make sure the same number of data elements exist
			if(EappDataCollection.Count != CompareDataStore.EappDataCollection.Count)
			{
				return false;
			}
			else
			{
				//Loop through this collection, and find each element in the compare datastore
				//return true if all are identical.
				foreach(EappData d in _EappDataCollection)
				{
					//Control flag
					bool bFound = false;
					foreach(EappData c in CompareDataStore._EappDataCollection)
					{
						if(d.Equals(c))
						{
							bFound = true;
							break;
						}
					}
					//If the element was not found in the comparision, return false
					if(!bFound)
					{
						return false;
					}
				}
				//We made it all the way through the loop with no failures
				return true;
			}
		}
		/// <summary>
		/// Deletes any and all data in memory that matches the key object given.
		/// Does NOT delete it from the database
		/// </summary>
		/// <param name="KeyObject"></param>
		public void DeleteKey(string KeyObject)
		{
			//Loop through all of the items in the data base.  We want to
			//make a new loop of the array list so we do not modify the 
			//original ArrayList while using it.
			foreach(EappData d in _EappDataCollection.ToArray())
			{
				//If it has the same KeyObject, remove it from the datastore
				//and thus, the database as well.
				if(d.KeyObject == KeyObject)
				{
					_EappDataCollection.Remove(d);
				}
			}
		}
		/// <summary>
		/// Deletes any and all data in memory that matches the key object.
		/// Does NOT delete it from the database
		/// </summary>
		/// <param name="KeyObject"></param>
		/// <param name="KeyField"></param>
		public void DeleteKey(string KeyObject, string KeyField)
		{
			//Loop through all of the items in the data base.  We want to
			//make a new loop of the array list so we do not modify the 
			//original ArrayList while using it.
			foreach(EappData d in _EappDataCollection.ToArray())
			{
				//If it has the same KeyObject, remove it from the datastore
				//and thus, the database as well.
				if(d.KeyObject == KeyObject)
					if(d.KeyField == KeyField)
				{
					_EappDataCollection.Remove(d);
				}
			}
		}
		public void ClearKey(string KeyObject)
		{
			foreach(EappData d in _EappDataCollection)
			{
				if(d.KeyObject == KeyObject)
				{
					d.Value = null;
				}
			}
		}
		public void ClearKey(string KeyObject, string KeyField)
		{
			foreach(EappData d in _EappDataCollection)
			{
				if(d.KeyObject == KeyObject)
					if(d.KeyField == KeyField)
				{
					d.Value = null;
				}
			}
		}
		public void GenerateXML(string FileName)
		{
			XmlSerializer Serializer = new XmlSerializer(typeof(EappData));
			// One root holds every entry, so the file is one document that an EappData[]
			// serializer reads back.
			XmlWriter TW = XmlWriter.Create(FileName, new XmlWriterSettings { Indent = true });
			TW.WriteStartElement("ArrayOfEappData");

			foreach(EappData d in _EappDataCollection)
			{
				Serializer.Serialize(TW, d);
			}

			TW.WriteEndElement();
			TW.Close();
		}

		#endregion		
		#region Private Data Members
		private ArrayList _EappDataCollection = new ArrayList();
		#endregion
	}
}

#endregion
