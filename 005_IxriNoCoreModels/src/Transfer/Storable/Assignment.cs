/*
 * Maps an assignment record, with name, text, two account managers, a client and zip codes, to the
 * assignment table. Created, Changed and IsDeleted are redeclared with new so that their storable
 * attributes use DateCreated, DateChanged and Deleted, the same names the class attribute gives as
 * its flags, while the values still live in the base class.
 */
namespace IxriNo.Core.Models.Transfer.Storable
{
    using System.Collections.Generic;

    using IxriNo.Core.Storing.Attributes;
    using NJsonSchema.Annotations;

    [StorableClass(TableName = "assignment", DeletedFlag = "Deleted", ChangedDateFlag = "DateChanged", CreatedDateFlag = "DateCreated")]
    [JsonSchemaFlatten]
    public class Assignment : TransferStorableBase
    {
        [StorableProperty]
        public string Name { get; set; }

        [StorableProperty]
        public string Text { get; set; }

        [StorableProperty]
        public Person KeyAccountManagerIndoorService { get; set; }

        [StorableProperty]
        public Person KeyAccountManagerFieldService { get; set; }

        [StorableProperty]
        public Client Client { get; set; }

        /// <summary>
        /// Zip codes are child rows in the zipcode table with their own Deleted flag; the list
        /// starts empty, but the auto-property setter accepts null.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, Type = StorableProperty.StorableType.Child, TableName = "zipcode", DeletedFlag = "Deleted")]
        public List<Zipcode> Zipcodes { get; set; } = new List<Zipcode>();

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public System.DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public System.DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
    }
}
