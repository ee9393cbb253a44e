/*
 * Storable storage place inside a Warehouse, mapped to table "warehousestorageplace" with a place
 * name and a barcode. It follows the same column-mapping pattern as Warehouse. Created, Changed
 * and IsDeleted go to the DateCreated, DateChanged and Deleted columns through the base fields.
 */
using System;

using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "warehousestorageplace", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    [JsonSchemaFlatten]
    public class WarehouseStoragePlace : TransferStorableBase
    {
        /// <summary>
        /// Holds the Warehouse object itself; its fields are auto-properties and are not
        /// change-tracked.
        /// </summary>
        [StorableProperty]
        public Warehouse Warehouse { get; set; }

        [StorableProperty]
        public string StoragePlace { get; set; }

        [StorableProperty]
        public string Barcode { get; set; }

        /// <summary>
        /// Independent of the base Changed and Created, even though they share column names.
        /// </summary>
        [StorableProperty]
        public DateTime DateChanged { get; set; }

        [StorableProperty]
        public DateTime DateCreated { get; set; }


        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }


        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }


    }
}
