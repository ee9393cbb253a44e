/*
 * Defines four number categories as shared static instances numbered 0 to 3, with Default at 0.
 */
using System;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class GenericNumberType : TranslatableEnum
    {
        public static GenericNumberType Default = new GenericNumberType { NumericValue = 0, TranslationKey = "GenericNumberTypeDefault"};


        public static GenericNumberType ArticleBarcode = new GenericNumberType{ NumericValue = 1, TranslationKey = "GenericNumberTypeArticleBarcode"};

        public static GenericNumberType Person = new GenericNumberType{ NumericValue = 2, TranslationKey = "GenericNumberTypePerson"};

        /// <summary>
        /// The translation key here has no GenericNumberType prefix, so look for it under
        /// StoragePlaceBarcode.
        /// </summary>
        public static GenericNumberType StoragePlaceBarcode = new GenericNumberType { NumericValue = 3, TranslationKey = "StoragePlaceBarcode" };
    }
}
