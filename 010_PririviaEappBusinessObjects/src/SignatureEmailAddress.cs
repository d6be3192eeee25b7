using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Where each signer of a form is reached for remote signing; null until given.
	/// </summary>
	[Serializable]
	public class SignatureEmailAddress
	{
		public string InsuredEmail { get; set; }
		public string InsuredPhoneNumber { get; set; }
		public string OwnerEmail { get; set; }
		public string OwnerPhoneNumber { get; set; }
		public string SpouseEmail { get; set; }
		public string SpousePhoneNumber { get; set; }
		public string PayorEmail { get; set; }
		public string PayorPhoneNumber { get; set; }
	}
}
