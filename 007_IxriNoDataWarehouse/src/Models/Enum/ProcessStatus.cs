/*
 * Defines the 27 workflow states of a process, from Open through packing, delivery, retrieval and
 * invoicing to Finished, Cancelled, Rejected and two option states. Each state is a singleton
 * carrying a string code, a NumericValue used by the lookups, a TranslationKey and an Order that
 * sets the listing sequence independently of the number. GetStati returns the states sorted by
 * Order, and GetStatus finds one by number or by code through that sorted list. The three
 * ProcessScreen helpers group the codes into open, delivered and finished sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessStatus : TranslatableEnum, IComparable
    {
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
        public const string CANCELLED = "CANCELLED";
        public const string REJECTED = "REJECTED";
        public const string FIRSTOPTION = "FIRSTOPTION";
        public const string SECONDOPTION = "SECONDOPTION";

        /// <summary>
        /// NumericValue and Order are two separate sequences, and each runs from 0 to 26 with no
        /// gaps or repeats. For example, PartialPacked has number 15 but Order 3, which places it
        /// between Planned (2) and Packed (4). A new status needs an unused value in both
        /// sequences, because the lookups stop at the first match. These initializers set only
        /// TranslationKey and never assign DisplayName directly.
        /// </summary>
        public static ProcessStatus Open = new ProcessStatus { _value = ProcessStatus.OPEN, NumericValue = 0, TranslationKey = "Open", Order = 0 };
        public static ProcessStatus Confirmed = new ProcessStatus { _value = ProcessStatus.CONFIRMED, NumericValue = 2, TranslationKey = "Confirmed", Order = 1 };
        public static ProcessStatus PartialPacked = new ProcessStatus { _value = ProcessStatus.PARTIAL_PACKED, NumericValue = 15, TranslationKey = "PartialPacked", Order = 3 };
        public static ProcessStatus Packed = new ProcessStatus { _value = ProcessStatus.PACKED, NumericValue = 3, TranslationKey = "Packed", Order = 4 };
        public static ProcessStatus Laded = new ProcessStatus { _value = ProcessStatus.LADED, NumericValue = 4, TranslationKey = "Laded", Order = 6 };
        public static ProcessStatus PartialDelivered = new ProcessStatus { _value = ProcessStatus.PARTIAL_DELIVERED, NumericValue = 12, TranslationKey = "PartialDelivered", Order = 10 };
        public static ProcessStatus Delivered = new ProcessStatus { _value = ProcessStatus.DELIVERED, NumericValue = 5, TranslationKey = "Delivered", Order = 11 };
        public static ProcessStatus PartialRetrieved = new ProcessStatus { _value = ProcessStatus.PARTIAL_RETRIEVED, NumericValue = 13, TranslationKey = "PartialRetrieved", Order = 12 };
        public static ProcessStatus Retrieved = new ProcessStatus { _value = ProcessStatus.RETRIEVED, NumericValue = 6, TranslationKey = "Retrieved", Order = 13 };
        public static ProcessStatus Waiting = new ProcessStatus { _value = ProcessStatus.WAITING, NumericValue = 11, TranslationKey = "Waiting", Order = 14 };
        public static ProcessStatus Unclear = new ProcessStatus { _value = ProcessStatus.UNCLEAR, NumericValue = 7, TranslationKey = "Unclear", Order = 15 };
        public static ProcessStatus Blocked = new ProcessStatus { _value = ProcessStatus.BLOCKED, NumericValue = 14, TranslationKey = "Blocked", Order = 16 };
        public static ProcessStatus Sent = new ProcessStatus { _value = ProcessStatus.SENT, NumericValue = 1, TranslationKey = "Sent", Order = 17 };
        public static ProcessStatus Reminded = new ProcessStatus { _value = ProcessStatus.REMINDED, NumericValue = 9, TranslationKey = "Reminded", Order = 18 };
        public static ProcessStatus Paid = new ProcessStatus { _value = ProcessStatus.PAID, NumericValue = 10, TranslationKey = "Paid", Order = 19 };
        public static ProcessStatus Finished = new ProcessStatus { _value = ProcessStatus.FINISHED, NumericValue = 8, TranslationKey = "Finished", Order = 22 };
        public static ProcessStatus DirectDelivery = new ProcessStatus { _value = ProcessStatus.DIRECT_DELIVERY, NumericValue = 16, TranslationKey = "DirectDelivery", Order = 7 };
        public static ProcessStatus FromWarehouse = new ProcessStatus { _value = ProcessStatus.FROM_WAREHOUSE, NumericValue = 17, TranslationKey = "FromWarehouse", Order = 8 };
        public static ProcessStatus DirectDeliveryAndFromWarehouse = new ProcessStatus { _value = ProcessStatus.DIRECT_DELIVERY_AND_FROM_WAREHOUSE, NumericValue = 18, TranslationKey = "DirectDeliveryAndFromWarehouse", Order = 9 };
        public static ProcessStatus Invoiced = new ProcessStatus { _value = ProcessStatus.INVOICED, NumericValue = 19, TranslationKey = "Invoiced", Order = 20 };
        public static ProcessStatus PartialInvoiced = new ProcessStatus { _value = ProcessStatus.PARTIAL_INVOICED, NumericValue = 20, TranslationKey = "PartialInvoiced", Order = 21 };
        public static ProcessStatus Checked = new ProcessStatus { _value = ProcessStatus.CHECKED, NumericValue = 21, TranslationKey = "Checked", Order = 5 };
        public static ProcessStatus Planned = new ProcessStatus { _value = ProcessStatus.PLANNED, NumericValue = 22, TranslationKey = "Planned", Order = 2 };
        public static ProcessStatus Cancelled = new ProcessStatus { _value = ProcessStatus.CANCELLED, NumericValue = 23, TranslationKey = "CANCELLED", Order = 23 };
        public static ProcessStatus Rejected = new ProcessStatus { _value = ProcessStatus.REJECTED, NumericValue = 24, TranslationKey = "REJECTED", Order = 24 };
        public static ProcessStatus FirstOption = new ProcessStatus { _value = ProcessStatus.FIRSTOPTION, NumericValue = 25, TranslationKey = "FIRSTOPTION", Order = 25 };
        public static ProcessStatus SecondOption = new ProcessStatus { _value = ProcessStatus.SECONDOPTION, NumericValue = 26, TranslationKey = "SECONDOPTION", Order = 26 };

        private string _value;
        private int _order;
        
        /// <summary>
        /// Builds a fresh list sorted by Order on every call, so callers can reorder it freely;
        /// GetStatus pays for this sort on each lookup.
        /// </summary>
        public static List<ProcessStatus> GetStati()
        {                        
            return StaticTranslatableEnumCollection<ProcessStatus>.GetObjects().OrderBy(s => s.Order).ToList(); 
        }

        /// <summary>
        /// Keeps only the states whose number appears in numericValues, without re-sorting them by
        /// Order. Numbers that match no state are skipped, and a null list throws.
        /// </summary>
        public static List<ProcessStatus> GetStati(List<int> numericValues)
        {
            return StaticTranslatableEnumCollection<ProcessStatus>.GetObjects().Where(v => numericValues.Contains(v.NumericValue)).ToList();
        }

        /// <summary>
        /// Scans the Order-sorted list, so 15 yields PartialPacked and 99 yields null.
        /// </summary>
        public static ProcessStatus GetStatus(int numericValue)
        {
            ProcessStatus result = null;
            List<ProcessStatus> list = GetStati();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].NumericValue == numericValue)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Matches codes with ==, which is ordinal and case-sensitive, so "PAID" finds Paid while
        /// "Paid" does not.
        /// </summary>
        public static ProcessStatus GetStatus(string value)
        {
            ProcessStatus result = null;
            List<ProcessStatus> list = GetStati();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Value == value)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        private ProcessStatus() { }
        
        public string Value
        {
            get
            {
                return _value;
            }
            private set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Holds the listing position that GetStati sorts by; because the setter is private, only
        /// the initializers above assign it.
        /// </summary>
        public int Order
        {
            get
            {
                return _order;
            }
            private set
            {
                _order = value;
            }

        }

        /// <summary>
        /// Compares translated display names with culture-sensitive string.Compare, so sorting
        /// through IComparable gives alphabetical order rather than the workflow Order used by
        /// GetStati. An argument that is not a ProcessStatus fails the cast.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            ProcessStatus right = (ProcessStatus)obj;
            return string.Compare(DisplayName, right.DisplayName);
        }

        /// <summary>
        /// Counts fourteen codes as open, including Invoiced and PartialInvoiced. Together with the
        /// delivered and finished sets this covers 22 of the 27 codes, and DIRECT_DELIVERY,
        /// CANCELLED, REJECTED, FIRSTOPTION and SECONDOPTION fall in none of the three. Each call
        /// returns a new list.
        /// </summary>
        public static List<string> ProcessScreenGetOpenStati()
        {
            return new List<string> { OPEN, CONFIRMED, PARTIAL_PACKED, PACKED, CHECKED, LADED,PARTIAL_DELIVERED,WAITING, 
                UNCLEAR, DIRECT_DELIVERY_AND_FROM_WAREHOUSE,FROM_WAREHOUSE,PARTIAL_INVOICED,INVOICED,PLANNED};
        }

        /// <summary>
        /// Contains two codes: full delivery and partial retrieval. Each call returns a new list.
        /// </summary>
        public static List<string> ProcessScreenGetDeliveredStati()
        {
            return new List<string> { DELIVERED, PARTIAL_RETRIEVED};
        }

        /// <summary>
        /// Contains six codes, with Sent, Reminded and Paid alongside Retrieved, Blocked and
        /// Finished.
        /// </summary>
        public static List<string> ProcessScreenGetFinishedStati()
        {
            return new List<string> { RETRIEVED, BLOCKED, SENT, REMINDED, PAID,FINISHED};
        }
    }
}
