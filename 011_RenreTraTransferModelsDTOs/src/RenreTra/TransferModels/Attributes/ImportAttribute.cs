using System;

namespace RenreTra.TransferModels.Attributes
{
    /// <summary>
    /// Marks a property that an import takes over; cascade flags say whether nested values follow,
    /// exportOnly marks a value that is written out but never read back in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ImportAttribute : Attribute
    {
        public ImportAttribute(bool cascadeImport = false, bool cascadeExport = false, bool cascadeConvert = true, bool exportOnly = false)
        {
            CascadeImport = cascadeImport;
            CascadeExport = cascadeExport;
            CascadeConvert = cascadeConvert;
            ExportOnly = exportOnly;
        }

        public bool CascadeImport { get; }
        public bool CascadeExport { get; }
        public bool CascadeConvert { get; }
        public bool ExportOnly { get; }
    }
}
