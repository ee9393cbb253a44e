using System;

namespace IxriNo.Core.Storing.Attributes {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class IgnoreInDefaultCollections : Attribute {
        public IgnoreInDefaultCollections() {
        }
    }

    /// <summary>
    /// Identifier names the member used to identify instances and is "Hashcode" unless set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ReferencableClass : Attribute {
        public Type ForType { get; set; }
        public string Identifier { get; set; } = "Hashcode";
    }

    /// <summary>
    /// The *Flag properties hold member names, not values, and default to the names shown.
    /// UpdateChangedDate and SetCreatedDate default to true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class StorableClass : ReferencableClass {
        public enum GetPropertyMode {
            All = 0,
            Exclusive = 1
        }

        public enum DatabaseTableType {
            SingleTable = 0,
            ExtensionTable = 1
        }

        public string BaseIdentifier { get; set; }
        public string DeletedFlag { get; set; } = "IsDeleted";
        public string IsStoredFlag { get; set; } = "IsStored";
        public string IsLoadedFlag { get; set; } = "IsLoaded";
        public bool UpdateChangedDate { get; set; } = true;
        public string ChangedDateFlag { get; set; } = "Changed";
        public bool SetCreatedDate { get; set; } = true;
        public string CreatedDateFlag { get; set; } = "Created";

        public StorableClass Parent { get; set; }

        public StorableClass() {
        }

        public GetPropertyMode PropertyMode { get; set; }
        public DatabaseTableType TableType { get; set; }
        public string TableName { get; set; }
        public bool UseReplace { get; set; }
    }

    /// <summary>
    /// DeletedFlag is a public field rather than a property, and it defaults to "IsDeleted" like
    /// the class-level flag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class StorableProperty : Attribute {
        public enum CollectionDataType {
            CrossTable,
            ParentHashcodeOnChild
        }

        public enum StorableType {
            Direct,
            Reference,
            Collection
        }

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
