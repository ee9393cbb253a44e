/*
 * Storable postal code with a place name and code, mapped to the zipcode table with DateCreated,
 * DateChanged and Deleted as audit columns. Name and Code are plain auto-properties, so unlike
 * WorkingDay they do not go through SetPropertyField.
 */
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;
using System;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "zipcode", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    [JsonSchemaFlatten]
    public class Zipcode : TransferStorableBase
    {
        [StorableProperty]
        public string Name { get; set; }

        [StorableProperty]
        public string Code { get; set; }

        /// <summary>
        /// These hide the base members with new only to give them column names, and the values stay
        /// in the base class.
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
