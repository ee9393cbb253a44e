/*
 * Storable timetable entry in table timetableentries: a named time span with details, optionally
 * tied to a process and a process project by hashcode. Setters route through SetPropertyField for
 * change tracking, and the created, changed and deleted members are redeclared to map onto columns
 * DateCreated, DateChanged and Deleted, as the class flags name them.
 */
using IxriNo.Core.Models.Transfer.Storable;
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Models.Transfer
{
    [StorableClass(TableName = "timetableentries", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class TimetableEntry : TransferStorableBase
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }

        private DateTime _start;
        /// <summary>
        /// Stored under column DateStart; nothing here checks that End falls after Start.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateStart")]
        public DateTime Start
        {
            get { return _start; }
            set { SetPropertyField(ref _start, value); }
        }

        private DateTime _end;
        /// <summary>
        /// Stored under column DateEnd.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateEnd")]
        public DateTime End
        {
            get { return _end; }
            set { SetPropertyField(ref _end, value); }
        }

        private bool _notRequired;
        /// <summary>
        /// Backed by _notRequired and has no column override.
        /// </summary>
        [StorableProperty]
        public bool NotNeeded
        {
            get { return _notRequired; }
            set { SetPropertyField(ref _notRequired, value); }
        }

        private string _details;
        [StorableProperty]
        public string Details
        {
            get { return _details; }
            set { SetPropertyField(ref _details, value); }
        }

        private string _processProjectHashcode;
        /// <summary>
        /// Plain hashcode string rather than a loaded object.
        /// </summary>
        [StorableProperty]
        public string ProcessProjectHashcode
        {
            get { return _processProjectHashcode; }
            set { SetPropertyField(ref _processProjectHashcode, value); }
        }

        private string _processHashcode;
        [StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { SetPropertyField(ref _processHashcode, value); }
        }

        /// <summary>
        /// Redeclared only to attach the column override; reads and writes go straight to the base
        /// value.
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


    }
}
