/*
 * Storable row for table "translationcollections" with an ID and a LanguageName, both plain
 * auto-properties outside the change tracking. Created, Changed and IsDeleted are redeclared with
 * column names that match the class-level flags, but they read and write the base fields.
 */
using System;

using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "translationcollections", CreatedDateFlag = "Created", ChangedDateFlag = "Changed", DeletedFlag = "IsDeleted")]
    [JsonSchemaFlatten]
    public class TranslationCollection : TransferStorableBase
    {
        [StorableProperty]
        public int ID { get; set; }

        [StorableProperty]
        public string LanguageName { get; set; }

        /// <summary>
        /// The redeclaration is not virtual, so code typed as TransferStorableBase sees the base
        /// property; both read the same field.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Created")]
        public new DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "Changed")]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "IsDeleted")]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }


    }
}
