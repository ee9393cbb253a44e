/*
 * Defines the two book entry sides as shared instances, each with a string Value, a NumericValue
 * of 0 or 1, and a DisplayName translated once at type initialization from the key Debtor or
 * Creditor; unlike most sibling types, no TranslationKey is set.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;
    using System.Collections.Generic;
    using IxriNo.DataWarehouse.Models.Config;

    /// <summary>
    /// Book entry type enum
    /// </summary>
    public class BookEntryType : TranslatableEnum
    {
        #region Fields
        public const string DEBTOR = "DEBTOR"; // Soll
        public const string CREDITOR = "CREDITOR"; // Haben

        private string _value;
        #endregion

        /// <summary>
        /// Builds a new list on each call, so a caller may add or remove entries without affecting
        /// later calls.
        /// </summary>
        public static List<BookEntryType> GetTypes()
        {
            return new List<BookEntryType>
            {
                Debtor,
                Creditor
            };
        }

        public string Value
        {
            get { return _value; }
        }

        #region Constructor
        public BookEntryType() { }
        #endregion

        #region Statics
        public static BookEntryType Debtor = new BookEntryType
        {
            _value = "DEBTOR",
            NumericValue = 0,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Debtor")
        };

        public static BookEntryType Creditor = new BookEntryType
        {
            _value = "CREDITOR",
            NumericValue = 1,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Creditor")
        };
        #endregion
    }
}
