/*
 * Declares four transport process types as shared TranslatableEnum instances numbered -1 to 2,
 * each setting only NumericValue and a TranslationKey prefixed with the class name.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{

    public class TransportProcessType : TranslatableEnum
    {
        #region Enumeration Members

        /// <summary>
        /// Undefined takes -1, leaving 0 to None, so an int at its default value of 0 corresponds
        /// to None.
        /// </summary>
        public static TransportProcessType Undefined = new TransportProcessType
        {
            NumericValue = -1,
            TranslationKey = "TransportProcessTypeUndefined"
        };

        public static TransportProcessType None = new TransportProcessType
        {
            NumericValue = 0,
            TranslationKey = "TransportProcessTypeNone"
        };

        public static TransportProcessType Default = new TransportProcessType
        {
            NumericValue = 1,
            TranslationKey = "TransportProcessTypeDefault"
        };

        public static TransportProcessType Site = new TransportProcessType
        {
            NumericValue = 2,
            TranslationKey = "TransportProcessTypeSite"
        };

        #endregion
    }
}
