/*
 * Defines the selectable order scales, each carrying both a NumericValue from 0 to 4 and a
 * separate scale number in Value.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class OrderScale : TranslatableEnum
    {
        /// <summary>
        /// Value is the scale number itself and differs from NumericValue. For example, Five has
        /// NumericValue 2 but Value 5, and Hundred has NumericValue 4 but Value 100.
        /// </summary>
        public int Value { get; set; }

        public static OrderScale One = new OrderScale()
        {
            NumericValue = 0,
            TranslationKey = "One",
            Value = 1
        };

        public static OrderScale Two = new OrderScale()
        {
            NumericValue = 1,
            TranslationKey = "Two",
            Value = 2
        };

        public static OrderScale Five = new OrderScale()
        {
            NumericValue = 2,
            TranslationKey = "Five",
            Value = 5
        };

        public static OrderScale Ten = new OrderScale()
        {
            NumericValue = 3,
            TranslationKey = "Ten",
            Value = 10
        };

        public static OrderScale Hundred = new OrderScale()
        {
            NumericValue = 4,
            TranslationKey = "Hundred",
            Value = 100
        };
    }
}
