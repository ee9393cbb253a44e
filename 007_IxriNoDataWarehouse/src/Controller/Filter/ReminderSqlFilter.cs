/*
 * Finds reminders with a single SQL query on the reminders table. Each non-null argument adds one
 * ANDed condition with its own parameter, and when all arguments are null every row with Deleted =
 * 0 is returned. The found hashcodes are passed to Reminders.EnsureLoaded and then looked up in
 * the Reminders collection, so the result holds collection objects rather than rows.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ReminderSqlFilter
    {
        /// <summary>
        /// Status and type are compared by numeric value, category and assignment by hashcode. Text
        /// matches the Name column anywhere: "call" binds "%call%".
        /// </summary>
        public static List<Reminder> Filter(DataCollection dataCollection, string text = null, ReminderStatus status = null, ReminderType type = null, ReminderCategory category = null, Assignment assignment = null, PersonUser personUser = null, PersonUserGroup personUserGroup = null)
        {
            var hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                var sbx = new StringBuilder();
                sbx.AppendLine("SELECT Hashcode");
                sbx.AppendLine("FROM reminders r");
                sbx.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sbx.Append(" AND (Name LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                if (status != null)
                {
                    sbx.Append(" AND ( ReminderStatus = @status )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@status", status.NumericValue));
                }

                if (type != null)
                {
                    sbx.Append(" AND ( ReminderType = @type )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@type", type.NumericValue));
                }

                if (category != null)
                {
                    sbx.Append(" AND ( ReminderCategoryHashcode = @categoryHashcode )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@categoryHashcode", category.Hashcode));
                }

                if (assignment != null)
                {
                    sbx.Append(" AND ( AssignmentHashcode = @assignmentHashcode)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@assignmentHashcode", assignment.Hashcode));
                }

                if (personUser != null)
                {
                    // A user or group filter keeps a reminder only if a link row exists in the
                    // matching join table. When both are given, the reminder must be linked to the
                    // user and also to the group.
                    sbx.Append(" AND ( EXISTS(SELECT * FROM reminderpersonusers rpu WHERE rpu.ReminderHashcode = r.Hashcode AND rpu.PersonUserHashcode = @personUserHashcode))");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personUserHashcode", personUser.Hashcode));
                }

                if (personUserGroup != null)
                {
                    sbx.Append(" AND ( EXISTS(SELECT * FROM reminderpersonusergroups rpu WHERE rpu.ReminderHashcode = r.Hashcode AND rpu.PersonUserGroupHashcode = @personUserGroupHashcode))");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personUserGroupHashcode", personUserGroup.Hashcode));
                }

                command.CommandText = sbx.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });
            // The same hashcodes go to EnsureLoaded before the indexer reads them, so the lookup
            // follows that call.
            dataCollection.Reminders.EnsureLoaded(hashcodesResult, null);
            return dataCollection.Reminders[hashcodesResult];
        }
    }
}
