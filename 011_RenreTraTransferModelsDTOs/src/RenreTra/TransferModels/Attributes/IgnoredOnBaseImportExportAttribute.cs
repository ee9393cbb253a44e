using System;
using RenreTra.TransferModels.Constants;

namespace RenreTra.TransferModels.Attributes
{
    /// <summary>
    /// Leaves a property out of the base import and export named by the flag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoredOnBaseImportExportAttribute : Attribute
    {
        public IgnoredOnBaseImportExportAttribute(IgnoreFlag flag)
        {
            Flag = flag;
        }

        public IgnoreFlag Flag { get; }
    }
}
