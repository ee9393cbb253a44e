/*
 * Declares four customer type instances identified by NumericValue 0 to 3; each sets only
 * NumericValue and a TranslationKey.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Config;

    /// <summary>
    /// Customer type
    /// </summary>
    public class CustomerType : TranslatableEnum
    {
        #region Enumeration Members

        /// <summary>
        /// Undefined is the zero value and, unlike the other three, carries an empty
        /// TranslationKey.
        /// </summary>
        public static CustomerType Undefined = new CustomerType
        {
            NumericValue = 0,
            TranslationKey = ""
        };

        /// <summary>
        /// The keys of One, Two and Three start with the same digit as their NumericValue.
        /// </summary>
        public static CustomerType One = new CustomerType
        {
            NumericValue = 1,
            TranslationKey = "1Publisher"
        };

        public static CustomerType Two = new CustomerType
        {
            NumericValue = 2,
            TranslationKey = "2Distributor"
        };

        public static CustomerType Three = new CustomerType
        {
            NumericValue = 3,
            TranslationKey = "3EndCustomer"
        };

        #endregion
    }
}
