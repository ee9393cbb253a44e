/*
 * Storable row for table "unnumbers" whose Description lives in column "DescriptionText"; both are
 * plain auto-properties, so setting them marks nothing dirty.
 */
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "unnumbers")]
    [JsonSchemaFlatten]
    public class UNNUmber : TransferStorableBase
    {
        [StorableProperty]
        public string Number { get; set; }

        [StorableProperty(ColumnOverrideName = "DescriptionText")]
        public string Description { get; set; }

    }
}
