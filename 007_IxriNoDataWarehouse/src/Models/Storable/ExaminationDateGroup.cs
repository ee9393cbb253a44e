/*
 * Storable examination-date group in the examinationdategroups table, with a name, a group type,
 * an interval in days, and a start and end time. It can also create a matching reminder setting.
 * InsertReminderSetting writes a row keyed by the group's own Hashcode straight into
 * sys_settingsremindersettings with a parameterised command. It then loads that row as a
 * SettingsReminderSettings object and adds it to the data collection. AddParameter builds each
 * command parameter for that insert.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "examinationdategroups")]
    public class ExaminationDateGroup : Generator.StorableBase, ICloneable<ExaminationDateGroup>
    {
        #region Fields
        
        private string _name;

        public Enum.ExaminationDateGroupType _examinationDateGroupType;

        public int _intervalDays;

        private DateTime _startTime;

        private DateTime _endTime;
        #endregion Fields

        #region Properties

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }

        [StorableProperty(ColumnOverrideName = "ExaminationDateGroupType")]
        public Enum.ExaminationDateGroupType ExaminationDateGroupType
        {
            get { return _examinationDateGroupType; }
            set { SetPropertyField(ref _examinationDateGroupType, value, "ExaminationDateGroupType"); }
        }

        [StorableProperty]
        public int IntervalDays
        {
            get { return _intervalDays; }
            set { SetPropertyField(ref _intervalDays, value, "IntervalDays"); }
        }

        [StorableProperty]
        public DateTime StartTime
        {
            get { return _startTime; }
            set { SetPropertyField(ref _startTime, value, "StartTime"); }
        }

        [StorableProperty]
        public DateTime EndTime
        {
            get { return _endTime; }
            set { SetPropertyField(ref _endTime, value, "EndTime"); }
        }

        #endregion Properties
        public void Clone(ref ExaminationDateGroup clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Runs only while the group is not yet stored; for a stored group it does nothing. It does
        /// not store the group itself. The new setting shares the group's Hashcode, so both rows
        /// end up with the same key.
        /// </summary>
        public void InsertReminderSetting(DataCollection dataCollection)
        {
            if (!IsStored)
            {
                int examinationDateSettingsName = SettingsReminderSettingName.ExaminationDate.NumericValue;
                // The row starts active (IsActive 1) with DueIn 0. Creator and last modifier are
                // both the current user.
                string query =
                    "INSERT INTO `sys_settingsremindersettings` ( `Hashcode`, `SettingName`, `IsActive`, `DueIn`,`CreatedByHashcode`, `LastModifiedByHashcode`,`Created`,`Changed` ) " +
                    "VALUES( @hashcode, @settingName, 1, 0, @createdByHashcode, @lastModifiedByHashcode, @created, @changed );";

                // Both the connection and the command are disposed when the block ends, even if
                // ExecuteScalar throws. The value ExecuteScalar returns is not used.
                using (System.Data.IDbConnection connection = dataCollection.Client.CreateOpenConnection())
                using (System.Data.IDbCommand command = dataCollection.Client.CreateCommand(query, connection))
                {
                    AddParameter(command, "@hashcode", Hashcode);
                    AddParameter(command, "@settingName", examinationDateSettingsName);
                    AddParameter(command, "@createdByHashcode", dataCollection.CurrentUser.Hashcode);
                    AddParameter(command, "@lastModifiedByHashcode", dataCollection.CurrentUser.Hashcode);
                    // Timestamps are sent as local-time text in yyyy-MM-dd HH:mm:ss form on a
                    // 24-hour clock, with DateTime.Now read separately for each parameter.
                    AddParameter(command, "@created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    AddParameter(command, "@changed", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    command.ExecuteScalar();
                }

                // The settings object is built only after the insert has run, so the row with this
                // Hashcode is already written when Load is called. The object then joins
                // dataCollection.SettingsReminderSettings.
                SettingsReminderSettings settingsReminderSetting = new SettingsReminderSettings();
                settingsReminderSetting.Hashcode = Hashcode;
                settingsReminderSetting.Load();
                dataCollection.SettingsReminderSettings.Add(settingsReminderSetting);
            }
        }

        /// <summary>
        /// A null value is sent as DBNull.Value, since ADO.NET providers expect DBNull rather than
        /// null for a SQL NULL.
        /// </summary>
        private static void AddParameter(System.Data.IDbCommand command, string name, object value)
        {
            System.Data.IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }
    }
}
