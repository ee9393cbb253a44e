/*
 * Defines a closed set of process states as shared static instances. Each pairs a string code with
 * a numeric value, a translation key, a display name and a sort position. The storing attribute
 * names the string Value as the identifier. NumericValue and Order are two separate integer
 * schemes that rank the states differently. Display names are looked up from CurrentTranslator
 * once, when the static fields initialize, so they reflect whichever translation is active at that
 * moment. ToString returns that stored display name.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Enum
{
    /// <summary>
    /// The storing attribute names Value as the identifier, so a stored ProcessStatus is identified
    /// by the string code below, not by NumericValue or Order.
    /// </summary>
    [JsonSchemaFlatten]
    [StorableClass(Identifier = "Value")]
    public class ProcessStatus : ValuedTranslatableEnum
    {
        /// <summary>
        /// String codes used as Value by the instances below. Each constant is used by exactly one
        /// instance, and each code's text equals its constant's name.
        /// </summary>
        public const string OPEN = "OPEN";        
        public const string SENT = "SENT";
        public const string CONFIRMED = "CONFIRMED";
        public const string PARTIAL_PACKED = "PARTIAL_PACKED";
        public const string PACKED = "PACKED";
        public const string LADED = "LADED";
        public const string DELIVERED = "DELIVERED";
        public const string RETRIEVED = "RETRIEVED";
        public const string UNCLEAR = "UNCLEAR";
        public const string FINISHED = "FINISHED";
        public const string REMINDED = "REMINDED";
        public const string PAID = "PAID";
        public const string WAITING = "WAITING";
        public const string PARTIAL_DELIVERED = "PARTIAL_DELIVERED";
        public const string PARTIAL_RETRIEVED = "PARTIAL_RETRIEVED";
        public const string BLOCKED = "BLOCKED";
        public const string DIRECT_DELIVERY = "DIRECT_DELIVERY";
        public const string FROM_WAREHOUSE = "FROM_WAREHOUSE";
        public const string DIRECT_DELIVERY_AND_FROM_WAREHOUSE = "DIRECT_DELIVERY_AND_FROM_WAREHOUSE";
        public const string INVOICED = "INVOICED";
        public const string PARTIAL_INVOICED = "PARTIAL_INVOICED";
        public const string CHECKED = "CHECKED";
        public const string PLANNED = "PLANNED";

        #region public static instances       
        
        /// <summary>
        /// Open goes through the private Value setter while the other instances write _value
        /// directly; both reach the same field, so the result is the same. Across the 23 instances,
        /// NumericValue and Order each run from 0 to 22 with no gaps or repeats.
        /// </summary>
        public static ProcessStatus Open = new ProcessStatus { Value = OPEN, NumericValue = 0, TranslationKey = "Open", DisplayName = CurrentTranslator.GetTranslation("Open"), Order = 0};        
        public static ProcessStatus Confirmed = new ProcessStatus { _value = CONFIRMED, NumericValue = 2, TranslationKey = "Confirmed", DisplayName = CurrentTranslator.GetTranslation("Confirmed"), Order = 1};
        /// <summary>
        /// PartialPacked shows how the two schemes differ: NumericValue 15 puts it near the end of
        /// the numeric range, while Order 3 places it between Planned (2) and Packed (4).
        /// </summary>
        public static ProcessStatus PartialPacked = new ProcessStatus { _value = PARTIAL_PACKED, NumericValue = 15, TranslationKey = "PartialPacked", DisplayName = CurrentTranslator.GetTranslation("PartialPacked"), Order = 3};
        public static ProcessStatus Packed = new ProcessStatus { _value = PACKED, NumericValue = 3, TranslationKey = "Packed", DisplayName = CurrentTranslator.GetTranslation("Packed"), Order = 4};
        public static ProcessStatus Laded = new ProcessStatus { _value = LADED, NumericValue = 4, TranslationKey = "Laded", DisplayName = CurrentTranslator.GetTranslation("Laded"), Order = 6};
        public static ProcessStatus PartialDelivered = new ProcessStatus { _value = PARTIAL_DELIVERED, NumericValue = 12, TranslationKey = "PartialDelivered", DisplayName = CurrentTranslator.GetTranslation("PartialDelivered"), Order = 10};
        public static ProcessStatus Delivered = new ProcessStatus { _value = DELIVERED, NumericValue = 5, TranslationKey = "Delivered", DisplayName = CurrentTranslator.GetTranslation("Delivered"), Order = 11};
        public static ProcessStatus PartialRetrieved = new ProcessStatus { _value = PARTIAL_RETRIEVED, NumericValue = 13, TranslationKey = "PartialRetrieved", DisplayName = CurrentTranslator.GetTranslation("PartialRetrieved"), Order = 12};
        public static ProcessStatus Retrieved = new ProcessStatus { _value = RETRIEVED, NumericValue = 6, TranslationKey = "Retrieved", DisplayName = CurrentTranslator.GetTranslation("Retrieved"), Order = 13};
        public static ProcessStatus Waiting = new ProcessStatus { _value = WAITING, NumericValue = 11, TranslationKey = "Waiting", DisplayName = CurrentTranslator.GetTranslation("Waiting"), Order = 14};
        public static ProcessStatus Unclear = new ProcessStatus { _value = UNCLEAR, NumericValue = 7, TranslationKey = "Unclear", DisplayName = CurrentTranslator.GetTranslation("Unclear"), Order = 15};
        public static ProcessStatus Blocked = new ProcessStatus { _value = BLOCKED, NumericValue = 14, TranslationKey = "Blocked", DisplayName = CurrentTranslator.GetTranslation("Blocked"), Order = 16};
        /// <summary>
        /// Sent has NumericValue 1, right after Open, yet Order 17 ranks it after Blocked (16) and
        /// before Reminded (18). Sorting by NumericValue and sorting by Order therefore list the
        /// states in different sequences.
        /// </summary>
        public static ProcessStatus Sent = new ProcessStatus { _value = SENT, NumericValue = 1, TranslationKey = "Sent", DisplayName = CurrentTranslator.GetTranslation("Sent"), Order = 17};
        public static ProcessStatus Reminded = new ProcessStatus { _value = REMINDED, NumericValue = 9, TranslationKey = "Reminded", DisplayName = CurrentTranslator.GetTranslation("Reminded"), Order = 18};
        public static ProcessStatus Paid = new ProcessStatus { _value = PAID, NumericValue = 10, TranslationKey = "Paid", DisplayName = CurrentTranslator.GetTranslation("Paid"), Order = 19};        
        public static ProcessStatus Finished = new ProcessStatus { _value = FINISHED, NumericValue = 8, TranslationKey = "Finished", DisplayName = CurrentTranslator.GetTranslation("Finished"), Order = 22};
        /// <summary>
        /// The three delivery-source states take Order 7 to 9, between Laded (6) and
        /// PartialDelivered (10). Their NumericValues 16 to 18 come after those of the states
        /// declared above.
        /// </summary>
        public static ProcessStatus DirectDelivery = new ProcessStatus { _value = DIRECT_DELIVERY, NumericValue = 16, TranslationKey = "DirectDelivery", DisplayName = CurrentTranslator.GetTranslation("DirectDelivery"), Order = 7};
        public static ProcessStatus FromWarehouse = new ProcessStatus { _value = FROM_WAREHOUSE, NumericValue = 17, TranslationKey = "FromWarehouse", DisplayName = CurrentTranslator.GetTranslation("FromWarehouse"), Order = 8};
        public static ProcessStatus DirectDeliveryAndFromWarehouse = new ProcessStatus { _value = DIRECT_DELIVERY_AND_FROM_WAREHOUSE, NumericValue = 18, TranslationKey = "DirectDeliveryAndFromWarehouse", DisplayName = CurrentTranslator.GetTranslation("DirectDeliveryAndFromWarehouse"), Order = 9};
        public static ProcessStatus Invoiced = new ProcessStatus { _value = INVOICED, NumericValue = 19, TranslationKey = "Invoiced", DisplayName = CurrentTranslator.GetTranslation("Invoiced"), Order = 20};
        public static ProcessStatus PartialInvoiced = new ProcessStatus { _value = PARTIAL_INVOICED, NumericValue = 20, TranslationKey = "PartialInvoiced", DisplayName = CurrentTranslator.GetTranslation("PartialInvoiced"), Order = 21};
        public static ProcessStatus Checked = new ProcessStatus { _value = CHECKED, NumericValue = 21, TranslationKey = "Checked", DisplayName = CurrentTranslator.GetTranslation("Checked"), Order = 5};
        public static ProcessStatus Planned = new ProcessStatus { _value = PLANNED, NumericValue = 22, TranslationKey = "Planned", DisplayName = CurrentTranslator.GetTranslation("Planned"), Order = 2};
        #endregion

        /// <summary>
        /// Backing field for Value; the static initializers can assign it directly because they are
        /// declared inside this class.
        /// </summary>
        private string _value;
        private int _order;

        public string Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        /// <summary>
        /// Order is read-only outside the class, so the positions set above stay fixed on each
        /// shared instance; it is independent of the inherited NumericValue.
        /// </summary>
        public int Order
        {
            get { return _order; }
            private set { _order = value; }
        }

        /// <summary>
        /// Returns the translation resolved at type initialization, not the code, so the string
        /// form of a status depends on the language and does not equal Value.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
