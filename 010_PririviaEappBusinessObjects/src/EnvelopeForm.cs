using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// The remote-signing envelope entry of a form page.
	/// </summary>
	[Serializable]
	public class EnvelopeForm
	{
	}
}
