/*
 * Enumerates delivery terms as shared instances: Undefined at -1, None at 0, and the eleven
 * three-letter trade term codes numbered 1 to 11 in declaration order.
 */
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class IncoTerms : TranslatableEnum
    {
        /// <summary>
        /// Undefined (-1) is kept apart from None (0), so a missing value and an explicit choice of
        /// no terms carry different numbers.
        /// </summary>
        public static IncoTerms Undefined = new IncoTerms { NumericValue = -1, TranslationKey = "IncoTermsUndefined" };
        public static IncoTerms None = new IncoTerms { NumericValue = 0, TranslationKey = "IncoTermsNone" };
        /// <summary>
        /// Each code is identified by its NumericValue, so swapping two numbers would change which
        /// term an integer resolves to. For example, 4 currently means FOB.
        /// </summary>
        public static IncoTerms EXW = new IncoTerms { NumericValue = 1, TranslationKey = "IncoTermsEXW" };
        public static IncoTerms FCA = new IncoTerms { NumericValue = 2, TranslationKey = "IncoTermsFCA" };
        public static IncoTerms FAS = new IncoTerms { NumericValue = 3, TranslationKey = "IncoTermsFAS" };
        public static IncoTerms FOB = new IncoTerms { NumericValue = 4, TranslationKey = "IncoTermsFOB" };
        public static IncoTerms CFR = new IncoTerms { NumericValue = 5, TranslationKey = "IncoTermsCFR" };
        public static IncoTerms CIF = new IncoTerms { NumericValue = 6, TranslationKey = "IncoTermsCIF" };
        public static IncoTerms DAT = new IncoTerms { NumericValue = 7, TranslationKey = "IncoTermsDAT" };
        public static IncoTerms DAP = new IncoTerms { NumericValue = 8, TranslationKey = "IncoTermsDAP" };
        public static IncoTerms CPT = new IncoTerms { NumericValue = 9, TranslationKey = "IncoTermsCPT" };
        public static IncoTerms CIP = new IncoTerms { NumericValue = 10, TranslationKey = "IncoTermsCIP" };
        public static IncoTerms DDP = new IncoTerms { NumericValue = 11, TranslationKey = "IncoTermsDDP" };
    }
}
