/*
 * Declares five truck approach types as shared TranslatableEnum instances, each setting only
 * NumericValue and TranslationKey.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Config;

    /// <summary>
    /// Truck approach type
    /// </summary>
    public class TruckApproachType : TranslatableEnum
    {
        #region Enumeration Members

        /// <summary>
        /// Undefined is 0 and has an empty TranslationKey.
        /// </summary>
        public static TruckApproachType Undefined = new TruckApproachType
        {
            NumericValue = 0,
            TranslationKey = ""
        };

        public static TruckApproachType Possible = new TruckApproachType
        {
            NumericValue = 1,
            TranslationKey = "TruckApproachTypePossible"
        };

        public static TruckApproachType NotPossible = new TruckApproachType
        {
            NumericValue = 2,
            TranslationKey = "TruckApproachTypeNotPossible"
        };

        public static TruckApproachType Required = new TruckApproachType
        {
            NumericValue = 3,
            TranslationKey = "TruckApproachTypeRequired"
        };

        /// <summary>
        /// None comes last with NumericValue 4 and is separate from Undefined at 0; its
        /// TranslationKey is a dash rather than a key following the TruckApproachType prefix
        /// pattern used by the others.
        /// </summary>
        public static TruckApproachType None = new TruckApproachType
        {
            NumericValue = 4,
            TranslationKey = "-"
        };

        #endregion
    }
}
