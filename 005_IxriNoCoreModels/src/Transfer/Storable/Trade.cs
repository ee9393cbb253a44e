/*
 * Models a trade row in the trades table with a Name, plus the base creation, change and deletion
 * values exposed through `new` properties that forward to the base and name their columns. Here
 * the deletion column is IsDeleted, whereas the other types use Deleted, and the class attribute
 * names no date or deletion flags.
 */
using IxriNo.Core.Models.Transfer.Storable;
using IxriNo.Core.Storing.Attributes;
using Newtonsoft.Json;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "trades")]
    [JsonSchemaFlatten]
    public class Trade : TransferStorableBase
    {
        /// <summary>
        /// An auto-property, so it is stored directly without going through SetPropertyField.
        /// </summary>
        [StorableProperty]
        public string Name { get; set; }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new System.DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new System.DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "IsDeleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
    }
}
