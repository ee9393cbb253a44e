/*
 * Base for attributes on fields and properties that give a configuration value a label. Subclasses
 * convert the value between text and object through the abstract Validate, FromString and ToString
 * methods.
 */
using System;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public abstract class PropertyMarshallerAttributeBase : Attribute
    {
        public PropertyMarshallerAttributeBase(string label)
        {
            this.Label = label;

            // A null label becomes the empty string.
            if (label==null)
                Label = "";
        }

        public abstract bool Validate(string stringValue);
        public abstract object FromString(string stringValue);
        public abstract string ToString(object objectValue);

        public bool Mandatory { get; set; }
        public string Label { get;  private set; }

        public string ToolTip { get; set; }

    }
}
