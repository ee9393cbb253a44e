using System;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    /// <summary>
    /// Validate only rejects blank text, so malformed text passes it and then makes TimeSpan.Parse
    /// throw a FormatException in FromString.
    /// </summary>
    public class TimeSpanPropertyAttribute : PropertyMarshallerAttributeBase
    {
        public TimeSpanPropertyAttribute(string label) : base(label)
        {
        }

        public override bool Validate(string configuration)
        {
            if (string.IsNullOrWhiteSpace(configuration))
                return false;

            return true;
        }

        public override object FromString(string configuration)
        {
            return TimeSpan.Parse(configuration);
        }

        public override string ToString(object property)
        {
            // Uses the default TimeSpan format, e.g. "01:30:00", which TimeSpan.Parse reads back.
            return ((TimeSpan)property).ToString();
        }
    }
}
