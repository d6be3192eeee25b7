/*
 * Holds signature records in a form XmlSerializer can write and read. SignatureStore keeps a list
 * of SignatureInformation objects. Each record keeps its control type and name, date, compression
 * mode, encryption mode and data as plain strings, so nothing is parsed or converted here.
 */
namespace Pririvia.Utilities
{
	using System;
	using System.Xml.Serialization;
	using System.Collections;
	using System.Security.Cryptography;
	using System.Windows.Forms;

	[Serializable] 
	public class SignatureStore
	{
		#region Fields
		/// <summary>
		/// Starts empty, so a new store serializes as an empty array; the setter can replace the
		/// whole list.
		/// </summary>
		private System.Collections.ArrayList	_SignatureInformationCollection	=new System.Collections.ArrayList();
		#endregion

		#region Properties
		/// <summary>
		/// The ArrayList is untyped, so XmlArrayItem tells XmlSerializer that its items are
		/// SignatureInformation and writes each one as a SignatureInformation element.
		/// </summary>
		[XmlArrayItem("SignatureInformation",typeof(Pririvia.Utilities.SignatureInformation))]
		[XmlArray]
		public System.Collections.ArrayList SignatureInformationCollection			
		{
			get{ return this._SignatureInformationCollection;}	
			set{ this._SignatureInformationCollection=value;}	
		}
		#endregion
	}//eof SignatureStore
}//eof namespace Pririvia.Utilities

namespace Pririvia.Utilities
{
	using System;
	using System.Xml.Serialization;
	using System.Collections;
	using System.Security.Cryptography;
	using System.Windows.Forms;

	[Serializable] 
	public class SignatureInformation
	{
		#region Fields
		private string	_ControlType;
		private string	_ControlName;
		/// <summary>
		/// Kept as a string; the date format is whatever the filling code writes.
		/// </summary>
		private string	_Date;
		private string	_CompressionMode;
		private string	_EncryptionMode;
		private string	_Data;
		#endregion


		#region Properties
		public string ControlType			
		{
			get{ return this._ControlType;}	
			set{ this._ControlType=value;}	
		}

		public string ControlName			
		{
			get{ return this._ControlName;}	
			set{ this._ControlName=value;}	
		}

		public string Date			
		{
			get{ return this._Date;}	
			set{ this._Date=value;}	
		}

		public string CompressionMode			
		{
			get{ return this._CompressionMode;}	
			set{ this._CompressionMode=value;}	
		}

		public string EncryptionMode			
		{
			get{ return this._EncryptionMode;}	
			set{ this._EncryptionMode=value;}	
		}

		public string Data			
		{
			get{ return this._Data;}	
			set{ this._Data=value;}	
		}
		#endregion
	}
}
