using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// The remote-signing envelope of a sale; the sale keeps one from its start.
	/// </summary>
	[Serializable]
	public class DocuSignSaleEnvelope
	{
	}
}
