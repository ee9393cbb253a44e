/*
 * Maps an article group, a name plus the inherited timestamps and deleted state, to the
 * articlegroups table, whose deleted flag is named Deleted.
 */
namespace IxriNo.Core.Models.Transfer.Storable
{
    using IxriNo.Core.Storing.Attributes;
    using NJsonSchema.Annotations;

    [StorableClass(TableName = "articlegroups", DeletedFlag = "Deleted")]
    [JsonSchemaFlatten]
    public class ArticleGroup : TransferStorableBase
    {
        [StorableProperty]
        public string Name { get; set; }

        /// <summary>
        /// Redeclared with new only to attach a column override; get and set go straight to the
        /// base property, so both names share one value. Changed and IsDeleted below follow the
        /// same pattern.
        /// </summary>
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
