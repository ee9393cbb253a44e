/*
 * Lists the kinds of process as shared instances, each with a string code, a numeric value, a
 * translation key, and a full and a short display name. The constructor is private, so new values
 * can only be created inside this class. Both names are translated once, when the static fields
 * initialize. ToString gives the full name.
 */
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Enum
{
    [JsonSchemaFlatten]
    public class ProcessType : TranslatableEnum, System.IComparable
    {
        public const string UNDEFINED = "UNDEFINED";
        public const string RENTALPROCESS = "RENTALPROCESS";
        public const string SELLINGPROCESS = "SELLINGPROCESS";
        public const string CHARTERPROCESS = "CHARTERPROCESS";
        public const string PURCHASEPROCESS = "PURCHASEPROCESS";
        public const string LETTER = "LETTER";
        public const string SERVICEPROCESS = "SERVICEPROCESS";
        public const string INSTALLATIONPROCESS = "INSTALLATIONPROCESS";
        public const string ABSENCEPROCESS = "ABSENCEPROCESS";
        public const string MANUFACTURINGPROCESS = "MANUFACTURINGPROCESS";

        private string _value;

        /// <summary>
        /// Private, so callers outside this class cannot create extra process types; the object
        /// initializers below can still call it because they are inside the class.
        /// </summary>
        private ProcessType()
        {
        }

        public string Value { get { return _value; } }

        /// <summary>
        /// Filled from the translation key plus a "Short" suffix, e.g. "RentalProcessShort" for
        /// RentalProcess. It can only be set from inside this class.
        /// </summary>
        public string ShortDisplayName { get; private set; }

        public static ProcessType Undefined = new ProcessType { _value = UNDEFINED, NumericValue = 0, TranslationKey = "Undefined", DisplayName = CurrentTranslator.GetTranslation("Undefined"), ShortDisplayName = CurrentTranslator.GetTranslation("UndefinedShort") };
        public static ProcessType RentalProcess = new ProcessType { _value = RENTALPROCESS, NumericValue = 1, TranslationKey = "RentalProcess", DisplayName = CurrentTranslator.GetTranslation("RentalProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("RentalProcessShort") };
        /// <summary>
        /// The translation key is SalesProcess, which is not derived from the SELLINGPROCESS code,
        /// so code and key cannot be assumed to match by name.
        /// </summary>
        public static ProcessType SellingProcess = new ProcessType { _value = SELLINGPROCESS, NumericValue = 2, TranslationKey = "SalesProcess", DisplayName = CurrentTranslator.GetTranslation("SalesProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("SalesProcessShort") };
        public static ProcessType CharterProcess = new ProcessType { _value = CHARTERPROCESS, NumericValue = 3, TranslationKey = "CharterProcess", DisplayName = CurrentTranslator.GetTranslation("CharterProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("CharterProcessShort") };
        public static ProcessType PurchaseProcess = new ProcessType { _value = PURCHASEPROCESS, NumericValue = 4, TranslationKey = "PurchaseProcess", DisplayName = CurrentTranslator.GetTranslation("PurchaseProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("PurchaseProcessShort") };
        /// <summary>
        /// The field is named LetterProcess, but its code is LETTER and its key is Letter, so field
        /// name, code and key all differ.
        /// </summary>
        public static ProcessType LetterProcess = new ProcessType { _value = LETTER, NumericValue = 5, TranslationKey = "Letter", DisplayName = CurrentTranslator.GetTranslation("Letter"), ShortDisplayName = CurrentTranslator.GetTranslation("LetterShort") };
        public static ProcessType ServiceProcess = new ProcessType { _value = SERVICEPROCESS, NumericValue = 6, TranslationKey = "ServiceProcess", DisplayName = CurrentTranslator.GetTranslation("ServiceProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("ServiceProcessShort") };
        public static ProcessType InstallationProcess = new ProcessType { _value = INSTALLATIONPROCESS, NumericValue = 7, TranslationKey = "InstallationProcess", DisplayName = CurrentTranslator.GetTranslation("InstallationProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("InstallationProcessShort") };
        public static ProcessType AbsenceProcess = new ProcessType { _value = ABSENCEPROCESS, NumericValue = 8, TranslationKey = "AbsenceProcess", DisplayName = CurrentTranslator.GetTranslation("AbsenceProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("AbsenceProcessShort") };
        /// <summary>
        /// NumericValue jumps from 8 to 10 here, so none of these instances carries 9.
        /// </summary>
        public static ProcessType ManufacturingProcess = new ProcessType { _value = MANUFACTURINGPROCESS, NumericValue = 10, TranslationKey = "ManufacturingProcess", DisplayName = CurrentTranslator.GetTranslation("ManufacturingProcess"), ShortDisplayName = CurrentTranslator.GetTranslation("ManufacturingProcessShort") };

        /// <summary>
        /// Returns the full translated name, not ShortDisplayName or the Value code.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
