using System;
using System.ComponentModel;

#region EappData

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for EappData.
	/// A class to contain a data field that is part of the saved
	/// eapp 
	/// </summary>
	public class EappData
	{
		#region Public Properties
		/// <summary>
		/// The KeyObject that this data entry belongs to.  This is usually
		/// the Object ID that the attributes belong to.  example: Coverage,
		/// or InsuredName, or Policy.
		/// </summary>
		[DefaultValue("")]		
		public string KeyObject
		{
			get
			{
				return _KeyObject;
			}
			set
			{
				_KeyObject = value;
			}
		}

		/// <summary>
		/// The KeyField is the property name that the value belongs to.  This is the
		/// name usually used in code to access the value.  Usuall like FaceAmount, or
		/// BirthDate
		/// </summary>
		[DefaultValue("")]				
		public string KeyField
		{
			get
			{
				return _KeyField;
			}
			set
			{
				_KeyField = value;
			}
		}

		/// <summary>
		/// This is used if we have multiple objects that belong to a common 
		/// object id.  Such as the Beneficiaries in the Insured Name, or
		/// the other Coverages on the Policy.
		/// </summary>
		[DefaultValue("")]				
		public string Instance
		{
			get
			{
				return _Instance;
			}
			set
			{
				_Instance = value;
			}
		}

		/// <summary>
		/// The value of the data stored
		/// </summary>
		[DefaultValue("")]				
		public string Value
		{
			get
			{
				return _Value;
			}
			set
			{				
				_Value = value;
			}
		}

		/// <summary>
		/// Eventually we need to be more carefull with disputed business rules.  This is
		/// the ID of the uw that will be used to determine he rules effective on the 
		/// data sale.
		/// </summary>
		[DefaultValue("")]				
		public string UwId
		{
			get
			{
				return _UwId;
			}
			set
			{
				_UwId = value;
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// All five fields start as empty strings rather than null, matching the DefaultValue
		/// attributes, so two new entries compare equal and string comparisons never meet a null
		/// field.
		/// </summary>
		public EappData()
		{
			Value = "";
			KeyField = "";
			KeyObject = "";			
			Instance = "";
			UwId = "";
		}
		/// <summary>
		/// Compares all five fields with ordinal string equality and stops at the first mismatch.
		/// This overload does not override Object.Equals, so ArrayList.Contains and IndexOf do not
		/// use it. A null argument throws.
		/// </summary>
		public bool Equals(EappData obj)
		{
			bool bIsEqual = true;
			if(KeyObject != obj.KeyObject) bIsEqual = false;
			if(bIsEqual == true) if(KeyField != obj.KeyField) bIsEqual = false;
			if(bIsEqual == true) if(Instance != obj.Instance) bIsEqual = false;
			if(bIsEqual == true) if(UwId != obj.UwId) bIsEqual = false;
			if(bIsEqual == true) if(Value !=obj.Value) bIsEqual = false;
			return bIsEqual;
		}
		#endregion
		#region Private Data Members
		private string _KeyField;
		private string _KeyObject;
		private string _Instance;
		private string _Value;
		private string _UwId;
		#endregion
	}
}

#endregion
