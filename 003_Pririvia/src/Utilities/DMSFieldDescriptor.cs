using System;
using System.Xml.Serialization;

namespace Pririvia.Utilities
{
	#region UserInterfaceConfiguration
	#region DMSFieldDescriptor
	/// <summary>
	/// This class holds the descriptive data of an Individual DMS Value and it is used for data exchange.
	/// </summary>
	[Serializable]
	public class DMSFieldDescriptor
	{
		#region Public Attributes

		/// <summary>
		/// Holds the name of the DMS Field
		/// </summary>
		[XmlAttribute]
		public string DMSFieldName;

		/// <summary>
		/// Holds the string of the Type of Data to be transfered in the form
		/// 3Char                                   
		/// </summary>
		[XmlAttribute]
		public string DataType = null;

		/// <summary>
		/// Describes if the value need to be show on a summary screen
		/// </summary>
		[XmlAttribute]
		public bool Visible = false;

		/// <summary>
		/// A business friendly descriptive of the Value
		/// </summary>
		[XmlAttribute]
		public string Description;

		/// <summary>
		/// The Default Value if any to be populated into the DMS Field
		/// </summary>
		[XmlAttribute]
		public string DefaultValue;

		/// <summary>
		/// The Value or Values to be populated into the DMS Field
		/// </summary>
		public string Value = null;

		#endregion
	}
	#endregion
	#endregion	
}
