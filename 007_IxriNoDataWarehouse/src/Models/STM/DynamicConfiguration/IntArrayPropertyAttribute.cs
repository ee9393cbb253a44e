/*
 * Converts a configuration string of separated integers to an int array and back. Validate checks
 * that every piece parses before FromString converts it.
 */
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    public class IntArrayPropertyAttribute : PropertyMarshallerAttributeBase
    {
        private char _separator;

        public IntArrayPropertyAttribute(string label, char separator) : base(label)
        {
            _separator = separator;
        }

        public override bool Validate(string configuration)
        {
            // Blank text counts as valid, which matches FromString turning an empty string into an
            // empty array.
            if (string.IsNullOrWhiteSpace(configuration))
                return true;

            return configuration.Split(_separator).All(c => int.TryParse(c, out int weekday));
        }

        public override object FromString(string configuration)
        {
            if (string.IsNullOrEmpty(configuration))
                return new int[0];
            return configuration.Split(_separator).Select(i => Convert.ToInt32(i)).ToArray();
        }

        public override string ToString(object property)
        {
            // With separator ',' the array [1, 2, 3] becomes "1,2,3".
            return string.Join<int>(_separator.ToString(), (int[])property);
        }
    }
}
