/*
 * Extension methods that read SqlDataReader columns and return default values instead of DBNull.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Pririvia.Eapp.Pdf
{
	internal static class SqlDataReaderHelper
	{
		/// <summary>
		/// Both DBNull and a stored empty value come back as an empty string, never null.
		/// </summary>
		public static string GetStringValueByIndex(this SqlDataReader reader, int columnIndex)
		{
			string result = GetValueByIndex<string>(reader, columnIndex);

			if (string.IsNullOrEmpty(result))
			{
				result = string.Empty;
			}

			return result;
		}

		/// <summary>
		/// T must match the column's type for GetFieldValue to succeed.
		/// </summary>
		public static T GetValueByIndex<T>(this SqlDataReader reader, int columnIndex)
		{
			T result = default(T);

			if (!reader.IsDBNull(columnIndex))
			{
				result = reader.GetFieldValue<T>(columnIndex);
			}

			return result;
		}

		public static T GetValueByName<T>(this SqlDataReader reader, string colName)
		{
			T result = default(T);

			IEnumerable<string> colNames = GetColumnNames(reader);

			// Because the presence check ignores case, a missing column yields default(T) instead
			// of an exception from GetOrdinal.
			if (colNames.Any(o => o.ToLower() == colName.ToLower()))
			{
				int colIndex = reader.GetOrdinal(colName);

				if (!reader.IsDBNull(colIndex))
				{
					result = reader.GetFieldValue<T>(colIndex);
				}
			}

			return result;
		}
		
		/// <summary>
		/// Lazy; the names are read again on each enumeration.
		/// </summary>
		private static IEnumerable<string> GetColumnNames(SqlDataReader reader)
		{
			for (int i = 0; i < reader.FieldCount; i++)
			{
				yield return reader.GetName(i);
			}
		}
	}
}
