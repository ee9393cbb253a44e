using System;

namespace RenreTra.TransferModels.Attributes
{
    /// <summary>
    /// Marks a property that an export writes out; cascadeConvert false keeps it out of the
    /// converted export, cascadeExport carries nested values along.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(bool cascadeConvert = true, bool cascadeExport = false, bool exportOnly = false)
        {
            CascadeConvert = cascadeConvert;
            CascadeExport = cascadeExport;
            ExportOnly = exportOnly;
        }

        public bool CascadeConvert { get; }
        public bool CascadeExport { get; }
        public bool ExportOnly { get; }
    }
}
