/*
 * Converts a separated list of weekday numbers to an int array and back. Unlike the int array
 * converter, Validate rejects blank text, so at least one number is needed.
 */
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    public class WeekdayArrayPropertyAttribute : PropertyMarshallerAttributeBase
    {
        private char _separator;

        public WeekdayArrayPropertyAttribute(string label, char separator) : base(label)
        {
            _separator = separator;
        }

        public override bool Validate(string configuration)
        {
            if (string.IsNullOrWhiteSpace(configuration))
                return false;

            var strings = configuration.Split(_separator);

            // Each piece only has to parse as an int: with ',' the text "1,3,5" validates, and
            // FromString gives [1, 3, 5].
            return strings.Any() && strings.All(c => int.TryParse(c, out int weekday));
        }

        public override object FromString(string configuration)
        {
            if (string.IsNullOrEmpty(configuration))
                return new int[0];
            return configuration.Split(_separator).Select(i => Convert.ToInt32(i)).ToArray();
        }

        public override string ToString(object property)
        {
            return string.Join<int>(_separator.ToString(), (int[])property);
        }
    }
}
