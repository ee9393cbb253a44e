using System;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    /// <summary>
    /// Validate rejects blank text and text that TimeSpan.Parse cannot read, so FromString
    /// only receives text it can convert.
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

            TimeSpan parsed;
            return TimeSpan.TryParse(configuration, out parsed);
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
