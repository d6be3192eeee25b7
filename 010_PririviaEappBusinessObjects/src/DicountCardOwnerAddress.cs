using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// The address of the owner of a sale's discount card.
	/// </summary>
	[Serializable]
	public class DicountCardOwnerAddress
	{
	}
}
