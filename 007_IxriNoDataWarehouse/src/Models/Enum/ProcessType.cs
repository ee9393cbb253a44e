/*
 * Lists the kinds of business process as shared static instances. Each carries a string Value, a
 * NumericValue, a translation key, and long and short display names read from
 * Configuration.Instance when the type is first initialised. The lookups by string, by number and
 * by a list of numbers all filter what StaticTranslatableEnumCollection returns, matching on Value
 * or NumericValue. Instances sort by display name through the explicit IComparable implementation,
 * so a direct CompareTo call needs a cast to IComparable.
 */
using System;
using IxriNo.DataWarehouse.Models.Config;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessType : TranslatableEnum, IComparable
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
        public const string INVENTORYPROCESS = "INVENTORYPROCESS";

        private string _value;
        private ProcessType()
        {
        }

        /// <summary>
        /// Configuration.Instance must be set before anything touches ProcessType, since each new
        /// instance below reads its translations from it while the static fields are built.
        /// </summary>
        public static ProcessType Undefined = new()
        {
            _value = UNDEFINED,
            NumericValue = 0,
            TranslationKey = "Undefined",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Undefined"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("UndefinedShort")
        };

        public static ProcessType RentalProcess = new()
        {
            _value = RENTALPROCESS,
            NumericValue = 1,
            TranslationKey = "RentalProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("RentalProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("RentalProcessShort")
        };

        /// <summary>
        /// The Value stays SELLINGPROCESS while the translation keys use SalesProcess, so string
        /// lookups through GetObject must pass SELLINGPROCESS.
        /// </summary>
        public static ProcessType SellingProcess = new()
        {
            _value = SELLINGPROCESS,
            NumericValue = 2,
            TranslationKey = "SalesProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SalesProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SalesProcessShort")
        };

        public static ProcessType CharterProcess = new()
        {
            _value = CHARTERPROCESS,
            NumericValue = 3,
            TranslationKey = "CharterProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CharterProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CharterProcessShort")
        };

        /// <summary>
        /// PurchaseProcess must stay declared above ReceiptProcess. Static fields initialise in
        /// textual order and the alias copies the reference, so moving it below would leave
        /// ReceiptProcess null. Both names refer to one object, equal by reference.
        /// </summary>
        public static ProcessType PurchaseProcess = new()
        {
            _value = PURCHASEPROCESS,
            NumericValue = 4,
            TranslationKey = "PurchaseProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PurchaseProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PurchaseProcessShort")
        };

        /// <summary>
        /// Goods receipts are part of the purchase processes.
        /// </summary>
        public static ProcessType ReceiptProcess = PurchaseProcess;

        /// <summary>
        /// The Value here is LETTER rather than a form ending in PROCESS, so GetObject("LETTER")
        /// returns this instance.
        /// </summary>
        public static ProcessType LetterProcess = new()
        {
            _value = LETTER,
            NumericValue = 5,
            TranslationKey = "Letter",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Letter"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("LetterShort")
        };
        public static ProcessType ServiceProcess = new()
        {
            _value = SERVICEPROCESS,
            NumericValue = 6,
            TranslationKey = "ServiceProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ServiceProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ServiceProcessShort")
        };
        public static ProcessType InstallationProcess = new()
        {
            _value = INSTALLATIONPROCESS,
            NumericValue = 7,
            TranslationKey = "InstallationProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("InstallationProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("InstallationProcessShort")
        };
        public static ProcessType AbsenceProcess = new()
        {
            _value = ABSENCEPROCESS,
            NumericValue = 8,
            TranslationKey = "AbsenceProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessShort")
        };

        /// <summary>
        /// Numbering skips 9: after AbsenceProcess at 8, this starts at 10, so no instance shown
        /// here answers GetObject(9).
        /// </summary>
        public static ProcessType ManufacturingProcess = new()
        {
            _value = MANUFACTURINGPROCESS,
            NumericValue = 10,
            TranslationKey = "ManufacturingProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ManufacturingProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ManufacturingProcessShort")
        };

        public static ProcessType InventoryProcess = new()
        {
            _value = INVENTORYPROCESS,
            NumericValue = 11,
            TranslationKey = "InventoryProcess",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("InventoryProcess"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("InventoryProcess")
        };

        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Set only by the initialisers above, through the private setter.
        /// </summary>
        public string ShortDisplayName { get; private set; }

        /// <summary>
        /// Exact, case-sensitive match on Value. An unknown or null string returns null.
        /// </summary>
        public static ProcessType GetObject(string s)
        {
            return StaticTranslatableEnumCollection<ProcessType>.GetObjects(null).FirstOrDefault(pt => pt.Value == s);
        }

        /// <summary>
        /// Returns the first instance whose NumericValue equals i, or null when none does. For
        /// example, 10 gives ManufacturingProcess.
        /// </summary>
        public static ProcessType GetObject(int i)
        {
            return StaticTranslatableEnumCollection<ProcessType>.GetObjects(null).FirstOrDefault(v => v.NumericValue == i);
        }

        /// <summary>
        /// A number repeated in list does not repeat the instance, since the filter runs over the
        /// collection, not over list. Numbers with no instance are skipped. list must not be null,
        /// because the filter calls Contains on it.
        /// </summary>
        public static List<ProcessType> GetObjects(List<int> list)
        {
            return StaticTranslatableEnumCollection<ProcessType>.GetObjects(null).Where(pt => list.Contains(pt.NumericValue)).ToList();
        }

        /// <summary>
        /// Casts obj to ProcessType, so another type throws InvalidCastException, and null throws
        /// when its DisplayName is read. The result is the culture-aware string order of the
        /// display names.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            var a = (ProcessType)obj;
            return String.Compare(DisplayName, a.DisplayName);
        }

    }
}
