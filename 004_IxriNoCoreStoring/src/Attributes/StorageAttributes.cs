/*
 * Declares the attributes that mark classes and their fields or properties for storage.
 * ReferencableClass names a type and an identifier string. StorableClass extends it with a table
 * name, a table layout, a mode for gathering properties, and the strings used for the deleted,
 * stored, loaded and date flags. StorableProperty describes how one member is stored and, for
 * collections, where the link is kept. Most enum members are aliases, so each enum has only two or
 * three distinct values.
 */
using System;

namespace IxriNo.Core.Storing.Attributes {
    /// <summary>
    /// A marker with no data; because AllowMultiple is false, it can appear at most once on a
    /// member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class IgnoreInDefaultCollections : Attribute {
        public IgnoreInDefaultCollections() {
        }
    }

    /// <summary>
    /// StorableClass derives from this attribute, so asking a class by reflection for
    /// ReferencableClass also returns a StorableClass placed on it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ReferencableClass : Attribute {
        public Type ForType { get; set; }
        public string Identifier { get; set; } = "Hashcode";
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class StorableClass : ReferencableClass {
        /// <summary>
        /// Every alias equals All (0) or Exclusive (1), so a switch over this enum can have only
        /// two distinct case labels. For example, DeclaredPropertiesOnly, Both and ForceAll all
        /// compare equal to Exclusive, while GetSetAttribute compares equal to All.
        /// </summary>
        public enum GetPropertyMode {
            All = 0,
            Exclusive = 1,
            // Names the callers use: the copy classes re-declare what they store (Exclusive),
            // a copy that re-declares only SourceHashcode needs the inherited members too (All).
            DeclaredPropertiesOnly = Exclusive,
            Overridden = Exclusive,
            OnlyStorable = Exclusive,
            Marked = Exclusive,
            ByStorableProperty = Exclusive,
            Both = Exclusive,
            Category = Exclusive,
            ForceAll = Exclusive,
            GetSetAttribute = All
        }

        /// <summary>
        /// Only two distinct values exist, SingleTable (0) and ExtensionTable (1), so a new
        /// TableType starts as SingleTable.
        /// </summary>
        public enum DatabaseTableType {
            SingleTable = 0,
            ExtensionTable = 1,
            // A subclass table joined to its base table by BaseIdentifier.
            MasterData = ExtensionTable
        }

        public string BaseIdentifier { get; set; }
        /// <summary>
        /// These defaults hold under the parameterless constructor. The table-name constructor
        /// overwrites CreatedDateFlag, ChangedDateFlag and DeletedFlag with its optional arguments,
        /// whose defaults are the same strings, so both paths start alike unless arguments are
        /// given.
        /// </summary>
        public string DeletedFlag { get; set; } = "IsDeleted";
        public string IsStoredFlag { get; set; } = "IsStored";
        public string IsLoadedFlag { get; set; } = "IsLoaded";
        public bool UpdateChangedDate { get; set; } = true;
        public string ChangedDateFlag { get; set; } = "Changed";
        public bool SetCreatedDate { get; set; } = true;
        public string CreatedDateFlag { get; set; } = "Created";

        public StorableClass Parent { get; set; }

        /// <summary>
        /// TableName and BaseIdentifier stay null, PropertyMode stays All, TableType stays
        /// SingleTable and UseReplace stays false, since each takes its type's default.
        /// </summary>
        public StorableClass() {
        }

        // [StorableClass("table")] and [StorableClass("table", "DateCreated", "DateChanged", "Deleted")]
        public StorableClass(string tableName, string createdDateFlag = "Created", string changedDateFlag = "Changed", string deletedFlag = "IsDeleted") {
            // Arguments are stored as given, so passing null for a flag name replaces its default
            // with null.
            TableName = tableName;
            CreatedDateFlag = createdDateFlag;
            ChangedDateFlag = changedDateFlag;
            DeletedFlag = deletedFlag;
        }

        public GetPropertyMode PropertyMode { get; set; }
        public DatabaseTableType TableType { get; set; }
        public string TableName { get; set; }
        public bool UseReplace { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class StorableProperty : Attribute {
        /// <summary>
        /// CrossTable is 0 and ParentHashcodeOnChild is 1, and every alias equals one of them, so
        /// CollectionType starts as CrossTable.
        /// </summary>
        public enum CollectionDataType {
            CrossTable,
            ParentHashcodeOnChild,
            // Names the callers use. A link table named by TableName:
            None = CrossTable,
            Metadata = CrossTable,
            BasicDictionary = CrossTable,
            ReferenceCollection = CrossTable,
            Hashcode = CrossTable,
            // The children's own table holds the parent's key:
            List = ParentHashcodeOnChild,
            ObjectCollection = ParentHashcodeOnChild,
            StorableCollection = ParentHashcodeOnChild,
            Storable = ParentHashcodeOnChild,
            OneToMany = ParentHashcodeOnChild,
            OnDemand = ParentHashcodeOnChild,
            JsonRelated = ParentHashcodeOnChild,
            StorableObject = ParentHashcodeOnChild,
            StorableClass = ParentHashcodeOnChild,
            ListObject = ParentHashcodeOnChild,
            Hashed = ParentHashcodeOnChild,
            ChildReferences = ParentHashcodeOnChild,
            Automatic = ParentHashcodeOnChild,
            StorablesInOtherTable = ParentHashcodeOnChild,
            RelationshipList = ParentHashcodeOnChild,
            Referenced = ParentHashcodeOnChild,
            OneToN = ParentHashcodeOnChild,
            ManyToMany = ParentHashcodeOnChild,
            LinkColumnInChildTable = ParentHashcodeOnChild,
            HashcodeList = ParentHashcodeOnChild,
            Children = ParentHashcodeOnChild,
            ChildList = ParentHashcodeOnChild,
            Bound = ParentHashcodeOnChild
        }

        /// <summary>
        /// Direct is 0, Reference 1 and Collection 2, and each alias equals one of these. Type
        /// therefore starts as Direct, and Json and Linked, for example, both compare equal to
        /// Reference.
        /// </summary>
        public enum StorableType {
            Direct,
            Reference,
            Collection,
            // Names the callers use; the stored kind follows from the property type
            // (GetTypeForProperty), these tell it the same way.
            Normal = Direct,
            HASHCODE = Direct,
            InImportExport = Direct,
            Storable = Reference,
            Linked = Reference,
            ObjectAssociation = Reference,
            HashcodeReference = Reference,
            ByMember = Reference,
            SingleLink = Reference,
            Related = Reference,
            Object = Reference,
            Json = Reference,
            DoNotSerialize = Reference,
            Child = Collection,
            StorableClass = Collection,
            Link = Collection,
            StoreListOfEmbeddedItem = Collection,
            CollectionReference = Collection
        }

        /// <summary>
        /// This is a public field rather than a property, with the same default string as
        /// StorableClass.DeletedFlag.
        /// </summary>
        public string DeletedFlag = "IsDeleted";

        public StorableType Type { get; set; }
        public CollectionDataType CollectionType { get; set; }
        public string TableName { get; set; }
        public string ColumnOverrideName { get; set; }
        public string ChildColumnOverrideName { get; set; }
        public string CounterpartProperty { get; set; }
        public bool DeleteChildren { get; set; }
        public bool DeleteRemovedChildren { get; set; }

        public StorableProperty() {
        }
    }
}
