/*
 * Serializable pairing of an item code and sex with its description.
 */
using System;
using System.Data.SqlClient;

namespace Pririvia.Eapp.Pdf
{
	[Serializable()]
	public class ItemCodeData
	{
		public ItemCodeData()
		{
		}

		public int	ItemCode;
		public int	Sex;
		public string ItemDescription;

	}
}
