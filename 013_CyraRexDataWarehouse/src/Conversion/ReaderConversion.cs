/*
 * Reads typed values from the current row of an IDataReader by column name and turns database NULL
 * into a fallback. The fallback is null for strings, byte arrays and the nullable date, zero or
 * false for numbers and bools, and DateTime.MinValue for the plain date. Each call looks the
 * column up by name, and an unknown name throws, except in ToDateTime.
 */
using System;
using System.Data;
namespace CyraRex.DataWarehouse.Conversion
{
	/// <summary>
	/// Summary description for ReaderConversion with consecutive reader reading 	
	/// given that no other field is using DBNull as value
	/// </summary>
	public static class ReaderConversion
	{
		public static String ToString(IDataReader reader, String key)
		{
			String value = null;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				value = ((IDataRecord)reader)[key].ToString();
			}
			return value;
		}

		public static float ToFloat(IDataReader reader, String key)
		{
			float value = 0;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				// Converted through double and then narrowed to float, so large or finely precise
				// values lose digits.
				value = (float)Convert.ToDouble(((IDataRecord)reader)[key]);
			}
			return value;
		}
		public static decimal ToDecimal(IDataReader reader, String key)
		{
			decimal value = 0;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				value = Convert.ToDecimal(((IDataRecord)reader)[key]);
			}
			return value;
		}
		public static double ToDouble(IDataReader reader, String key)
		{
			double value = 0;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				value = (double)Convert.ToDouble(((IDataRecord)reader)[key]);
			}
			return value;
		}

		public static int ToInt32(IDataReader reader, String key)
		{
			int value = 0;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				value = Convert.ToInt32(((IDataRecord)reader)[key]);
			}
			return value;
		}

		public static long ToLong(IDataReader reader, String key)
		{
			Int64 value = 0;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				value = Convert.ToInt64(((IDataRecord)reader)[key]);
			}
			return value;
		}

		public static bool ToBool(IDataReader reader, String key)
		{
			bool value = false;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				value = Convert.ToBoolean(((IDataRecord)reader)[key]);
			}
			return value;
		}

		public static DateTime ToDateTime(IDataReader reader, String key)
		{
			DateTime value;
			value = new DateTime();
			// Unlike the other readers, this one swallows any exception, such as a missing column
			// or an unconvertible value, and returns DateTime.MinValue, so a failure looks the
			// same as NULL.
			try
			{
				if (!(((IDataRecord)reader)[key] is System.DBNull))
				{
					value = Convert.ToDateTime(((IDataRecord)reader)[key]);
				}
			}
			catch
			{

			}
			return value;
		}

		public static DateTime? ToNullableDateTime(IDataReader reader, String key)
		{
			DateTime? value;
			value = null;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				// Conversion errors are not caught here and reach the caller.
				value = Convert.ToDateTime(((IDataRecord)reader)[key]);
			}
			return value;
		}

		public static byte[] ToByteArray(IDataReader reader, String key)
		{
			byte[] value = null;
			if (!reader.IsDBNull(reader.GetOrdinal(key)))
			{
				// A direct cast, so a column value that is not a byte array throws
				// InvalidCastException instead of being converted.
				value = (byte[])((IDataRecord)reader)[key];
			}
			return value;
		}
	}
}
