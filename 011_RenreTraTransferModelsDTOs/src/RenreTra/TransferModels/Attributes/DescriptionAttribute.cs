using System;

namespace RenreTra.TransferModels.Attributes
{
    /// <summary>
    /// Labels of a property, e.g. its caption and the names it goes by in an import or export.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(params string[] labels)
        {
            Labels = labels;
        }

        public string[] Labels { get; }
    }
}
