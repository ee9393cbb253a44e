/*
 * Storable record for one day, or a day range from Date to EndDate, mapped to the workingdays
 * table. Scalar properties are set through the base SetPropertyField, passing their own name. The
 * navigation properties Position and Process copy the linked object's Hashcode into the stored
 * key. WorkingDayType decides whether the day counts as an event day or a roll day.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "workingdays", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = null)]
    public class WorkingDay : TransferStorableBase
    {
        #region Fields

        private string _positionHashcode;
        private string _processHashcode;
        private string _processProjectHashcode;
        private string _positionSubGroupHashcode;
        private DateTime _date;
        private DateTime _endDate;
        private WorkingDayType _workingDayType;
        private Position _position;
        private Process _process;

        #endregion

        #region Properties

        [StorableProperty]
        public string PositionHashcode
        {
            get { return _positionHashcode; }
            set { SetPropertyField<string>(ref _positionHashcode, value, nameof(PositionHashcode)); }
        }

        [StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { SetPropertyField<string>(ref _processHashcode, value, nameof(ProcessHashcode)); }
        }

        [StorableProperty]
        public string ProcessProjectHashcode
        {
            get { return _processProjectHashcode; }
            set { SetPropertyField<string>(ref _processProjectHashcode, value, nameof(ProcessProjectHashcode)); }
        }

        [StorableProperty]
        public string PositionSubGroupHashcode
        {
            get { return _positionSubGroupHashcode; }
            set { SetPropertyField<string>(ref _positionSubGroupHashcode, value, nameof(PositionSubGroupHashcode)); }
        }

        [StorableProperty]
        public DateTime Date
        {
            get { return _date; }
            set { SetPropertyField<DateTime>(ref _date, value, nameof(Date)); }
        }

        [StorableProperty]
        public DateTime EndDate
        {
            get { return _endDate; }
            set { SetPropertyField<DateTime>(ref _endDate, value, nameof(EndDate)); }
        }

        /// <summary>
        /// The column is named IsRollDay while the property holds a WorkingDayType; IsEventDay and
        /// IsRollDay below are derived from it.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "IsRollDay")]
        public WorkingDayType WorkingDayType
        {
            get { return _workingDayType; }
            set { SetPropertyField<WorkingDayType>(ref _workingDayType, value, nameof(WorkingDayType)); }
        }

        /// <summary>
        /// Created, Changed and IsDeleted hide the base members with new only to attach column
        /// names. They read and write the base values, so both views stay equal.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
        #endregion

        #region Navigation Properties

        public Position Position
        {
            get { return _position; }
            // Setting the object also sets PositionHashcode, and null clears it. Setting
            // PositionHashcode directly does not change this object, so the two can disagree.
            set
            {
                _position = value;
                if (_position != null) PositionHashcode = _position.Hashcode;
                else PositionHashcode = null;
            }
        }

        public Process Process
        {
            get { return _process; }
            // Same pairing as Position: assigning a Process writes its Hashcode into
            // ProcessHashcode, and null clears it.
            set
            {
                _process = value;
                if (_process != null) ProcessHashcode = _process.Hashcode;
                else ProcessHashcode = null;
            }
        }

        /// <summary>
        /// Computed from WorkingDayType, and the empty setter drops any assigned value. Exactly one
        /// of IsEventDay and IsRollDay is true: Charged gives an event day, and any other type
        /// gives a roll day.
        /// </summary>
        public bool IsEventDay
        {
            get { return WorkingDayType == WorkingDayType.Charged; }
            set { }
        }

        public bool IsRollDay
        {
            get { return WorkingDayType != WorkingDayType.Charged; }
            set { }
        }

        #endregion

        #region Constructor

        public WorkingDay()
        {
            // New days start as Charged, so IsEventDay is true until the type is changed.
            WorkingDayType = WorkingDayType.Charged;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Copies only Date, EndDate and WorkingDayType onto an existing instance, leaving
        /// hashcodes, links and base fields as they were. The target must not be null, and the ref
        /// parameter is never reassigned.
        /// </summary>
        public void Clone(ref WorkingDay clonedWorkingDay)
        {
            clonedWorkingDay.Date = Date;
            clonedWorkingDay.EndDate = EndDate;
            clonedWorkingDay.WorkingDayType = WorkingDayType;
        }

        #endregion
    }
}
