/*
 * Converts a single integer configuration value to and from text, with an optional inclusive range
 * check in Validate.
 */
using System;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    public class IntPropertyAttribute : PropertyMarshallerAttributeBase
    {
        public IntPropertyAttribute(string label) : base(label)
        {
        }

        /// <summary>
        /// The bounds are inclusive: with 1 and 7, "7" passes and "8" fails.
        /// </summary>
        public IntPropertyAttribute(string label, int minValue, int maxValue) : base(label)
        {
            _min = minValue;
            _max = maxValue;
        }

        private int? _min;

        private int? _max = 0;

        public override bool Validate(string configuration)
        {
            if (string.IsNullOrWhiteSpace(configuration))
                return false;

            if (!int.TryParse(configuration, out int intParameter))
                return false;

            // The range applies only when both bounds are set. With the label-only constructor
            // _min stays null, so any parseable int passes.
            if (_min != null && _max != null)
                return _min <= intParameter && intParameter <= _max;

            return true;
        }

        public override object FromString(string configuration)
        {
            return Convert.ToInt32(configuration);
        }

        public override string ToString(object property)
        {
            return ((int)property).ToString();
        }
    }
}
