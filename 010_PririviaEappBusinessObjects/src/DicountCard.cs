using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// The discount card a sale may carry.
	/// </summary>
	[Serializable]
	public class DicountCard
	{
	}
}
