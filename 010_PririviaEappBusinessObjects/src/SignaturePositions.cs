using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Where a signer signs and dates a form page, stored as JSON in the form data for remote
	/// signing.
	/// </summary>
	public class SignaturePositions
	{
		public string Type { get; set; }
		public string FullName { get; set; }
		public string EmailAddress { get; set; }
		public string PhoneNumber { get; set; }
		public string PaperKind { get; set; }
		public int XSignHerePosition { get; set; }
		public int YSignHerePosition { get; set; }
		public string SignHerePageNumber { get; set; }
		public int XDatePosition { get; set; }
		public int YDatePosition { get; set; }
		public string DatePageNumber { get; set; }
	}
}
