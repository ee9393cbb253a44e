/*
 * Storable lookup record for a transport type that holds only a name, with the same created,
 * changed and deleted column mapping as Transport; Transport refers to it and exports its Name.
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName="transporttypes", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class TransportType : Generator.StorableBase
    {
        #region backings

        private string _name;

        #endregion

        #region Properties
        [StorableProperty()]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }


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

        /// <summary>
        /// Copies only Name into the existing target; Hashcode and the date fields stay unchanged.
        /// </summary>
        public void Clone(ref TransportType refTransportType)
        {
            refTransportType.Name = Name;
        }

        /// <summary>
        /// Returns Name as it is, including null when no name has been set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
