/*
 * A postal address kept as seven strings that all start empty, so none reads null until it is set
 * to null. Only setting Address1, which is also ObjectDescription, raises
 * ObjectDescriptionChanged. The other fields change silently. NewObject gives a new, empty
 * address.
 */
using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// A postal address of the form data (owner, payor); it is dragged and auto-completed by its
	/// first line.
	/// </summary>
	[Serializable]
	public class EappAddress : EappBase, IDragDrop
	{
		/// <summary>
		/// Marked NonSerialized, so the listeners are not saved with the address, and a
		/// deserialized address has none until they are added again.
		/// </summary>
		[Pririvia.Framework.Delegate()]
		[field: NonSerialized]
		public event System.EventHandler ObjectDescriptionChanged;

		private string _Address1 = "";
		private string _Address2 = "";
		private string _Address3 = "";
		private string _City = "";
		private string _State = "";
		private string _Zip = "";
		private string _Country = "";

		public string ObjectDescription
		{
			get { return Address1; }
		}

		public string Address1
		{
			get { return _Address1; }
			set
			{
				_Address1 = value;
				// Raised on every set, even when the value does not change. The setter calls
				// neither IsAllowedToChange nor OnObjectChanged, so the base class's change events
				// do not see it.
				if (ObjectDescriptionChanged != null) ObjectDescriptionChanged(this, EventArgs.Empty);
			}
		}
		public string Address2 { get { return _Address2; } set { _Address2 = value; } }
		public string Address3 { get { return _Address3; } set { _Address3 = value; } }
		public string City { get { return _City; } set { _City = value; } }
		public string State { get { return _State; } set { _State = value; } }
		public string Zip { get { return _Zip; } set { _Zip = value; } }
		public string Country { get { return _Country; } set { _Country = value; } }

		public IDragDrop NewObject()
		{
			return new EappAddress();
		}
	}
}
