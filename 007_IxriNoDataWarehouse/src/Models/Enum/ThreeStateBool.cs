/*
 * Represents yes, no and unknown as static instances numbered 1, 0 and -1, and converts them to
 * and from bool?.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ThreeStateBool : TranslatableEnum
    {
        public static ThreeStateBool Undefined = new ThreeStateBool() { NumericValue = -1, TranslationKey = "ThreeStateBoolUndefined" };
        public static ThreeStateBool False = new ThreeStateBool() { NumericValue = 0, TranslationKey = "ThreeStateBoolNo" };
        public static ThreeStateBool True = new ThreeStateBool() { NumericValue = 1, TranslationKey = "ThreeStateBoolYes" };
        public bool? ToNullableBool()
        {
            // Matching is by NumericValue, not by reference, so any instance numbered 0 or 1
            // converts. Every other number, -1 included, gives null.
            if (this.NumericValue == ThreeStateBool.False.NumericValue)
            {
                return false;
            }
            else if (this.NumericValue == ThreeStateBool.True.NumericValue)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This is an instance method, but its result ignores the instance, so any value can serve
        /// as receiver. For example, ThreeStateBool.Undefined.FromNullableBool(true) returns True.
        /// </summary>
        public ThreeStateBool FromNullableBool(bool? input)
        {
            if(input.HasValue && input.Value == false)
            {
                return ThreeStateBool.False;
            }
            else if(input.HasValue && input.Value == true)
            {
                return ThreeStateBool.True;
            }
            else
            {
                return ThreeStateBool.Undefined;
            }
        }
    }
}
