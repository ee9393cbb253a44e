/*
 * Holds a named set of date and time format strings, with three factory methods building the DE,
 * Unicode and US presets. Each call returns a new instance, so a caller can change one without
 * affecting the others.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Config
{
	[Serializable]
	public class Date
	{
		public string Name { get; set; }
		public string ShortDateFormat { get; set; }
		public string DateFormat { get; set; }
		public string MonthDayFormat { get; set; }
		public string TimeFormat { get; set; }
		public string DateSeparator { get; set; }

		/// <summary>
		/// Shows the full date-time pattern followed by the preset name, so the DE preset prints
		/// dd.MM.yyyy HH:mm (DE).
		/// </summary>
		public override string ToString()
		{
			return DateFormat + " (" + Name + ")";
		}


		public static Date GetDateFormatDe()
		{
			return new Date()
			{
				Name = "DE",
				ShortDateFormat = "dd.MM.yyyy",
				DateFormat = "dd.MM.yyyy HH:mm",
				MonthDayFormat = "dd.MM.",
				TimeFormat = "HH:mm",
				DateSeparator = "."
			};
		}

		public static Date GetDateFormatUnicode()
		{
			return new Date()
			{
				Name = "Unicode",
				ShortDateFormat = "yyyy-MM-dd",
				DateFormat = "yyyy-MM-dd HH:mm",
				MonthDayFormat = "MM-dd",
				TimeFormat = "HH:mm",
				DateSeparator = "-"
			};
		}

		public static Date GetDateFormatUs()
		{
			return new Date()
			{
				Name = "US",
				ShortDateFormat = "MM/dd/yyyy",
				DateFormat = "MM/dd/yyyy HH:mm",
				MonthDayFormat = "MM/dd",
				TimeFormat = "HH:mm",
				DateSeparator = "/"
			};
		}
	}
}
