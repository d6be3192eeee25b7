/*
 * Serializable field-only records: one describes a form's class, type, media, group and document
 * type with an untyped list, and the other pairs a state with start and end dates.
 */
using System;
using Pririvia.Framework;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// FormInformationData
	/// </summary>
	[Serializable]
	public class FormInformationData
	{
		#region members
		public string		ClassName;
		public FormTypeEnumeration	Type;
		public string		Description;
		public FormMediaTypeEnumeration	MediaType;
		public string		GroupId;
		public string		AdditionalCriteria;
		public string		DmsDocumentType;
		/// <summary>
		/// Untyped list; callers cast each element they read.
		/// </summary>
		public System.Collections.ArrayList	FormStateDataCollection;
		#endregion
	}

	/// <summary>
	/// Summary description for FormStateData.
	/// </summary>
	[Serializable]
	public class FormStateData
	{
		#region members
		public string		State;
		public DateTime StartDate;
		public DateTime EndDate;
		#endregion
	}
}
