/*
 * Turns a list of timetable entries into plain text, writing one block per needed entry.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    public class TimetableController
    {
      public static string  TimetableToText(List<TimetableEntry> timetable)
        {
            StringBuilder text = new StringBuilder();

            if (timetable != null)
            {
                // NotNeeded entries are skipped. Ties on Start are sorted by category sort order,
                // with entries that have no category first, and then by name.
                var entriesToAppend = timetable.Where(te => te.NotNeeded == false).OrderBy(te=>te.Start).ThenBy(te=>te.TimeTableCategory?.SortOrder).ThenBy(te=>te.Name);

                foreach (TimetableEntry entry in entriesToAppend)
                {
                    //appending line
                    text.AppendLine(entry.Name);

                    //appending start
                    text.Append(entry.Start.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat));

                    //append separator text -
                    text.Append(" – ");

                    //append end
                    text.AppendLine(entry.End.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat));

                    text.AppendLine();
                }
            }

            // Trimming CR and LF drops the blank line after the last block. A null or empty
            // timetable gives an empty string.
            return text.ToString().Trim(Environment.NewLine.ToCharArray());
        }
    }
}
