/*
 * Converts a plain string configuration value unchanged. Every input validates, null included, and
 * both conversions pass the text through as it is.
 */
namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    public class StringPropertyAttribute : PropertyMarshallerAttributeBase
    {
        /// <summary>
        /// The default value is only stored here, and neither conversion applies it.
        /// </summary>
        public StringPropertyAttribute(string label, string defaultValue=null) : base(label)
        {
            this.DefaultValue = defaultValue;
        }

        public bool ShowSpecialPropertiesInfo { get; set; }
        public string DefaultValue { get; }

        public override bool Validate(string configuration)
        {
            return true;
        }

        public override object FromString(string configuration)
        {
            return configuration;
        }

        public override string ToString(object property)
        {
            return (string)property;
        }
    }
}
