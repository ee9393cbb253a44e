/*
 * Declares the loading direction as three shared TranslatableEnum instances: Undefined at -1 with
 * an empty TranslationKey, Loading at 0 and Unloading at 1.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Config;

    public class LoadingType : TranslatableEnum
    {
        #region Enumeration Members

        /// <summary>
        /// Undefined uses -1 because 0 is taken by Loading, so an int left at its default of 0
        /// matches Loading, not Undefined.
        /// </summary>
        public static LoadingType Undefined = new LoadingType
        {
            NumericValue = -1,
            TranslationKey = ""
        };

        public static LoadingType Loading = new LoadingType
        {
            NumericValue = 0,
            TranslationKey = "LoadingTypeLoading"
        };

        public static LoadingType Unloading = new LoadingType
        {
            NumericValue = 1,
            TranslationKey = "LoadingTypeUnloading"
        };

        #endregion
    }
}
