/*
 * Models a device assignment status as a translatable enum whose instances are static fields, each
 * holding a string code, a numeric value and a display name translated when the type is first
 * used. Setup must run before any lookup, because it adds the six instances to a static registry
 * that every getter reads through an optional chain of filter predicates. The main computation
 * derives one overall status for a set of positions by classifying each qualifying position as
 * None, Zero, Partial or Full and then combining those results. Helper methods build article-type
 * lists of the kind that computation takes as its first argument.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{

    /// <summary>
    /// Ordering through IComparable sorts by the translated display name, not by the numeric value.
    /// </summary>
    public class DeviceAssignmentStatus : TranslatableEnum, IComparable
    {
        /// <summary>
        /// Registers the instances in numeric order. Calling it twice adds every instance again;
        /// lookups still return the first match, but the full list shows the duplicates.
        /// </summary>
        public static void SetupDeviceAssignmentStatus()
        {
            RegisterDeviceAssignmentStatus(Undefined);
            RegisterDeviceAssignmentStatus(None);
            RegisterDeviceAssignmentStatus(Zero);
            RegisterDeviceAssignmentStatus(Partial);
            RegisterDeviceAssignmentStatus(Full);
            RegisterDeviceAssignmentStatus(Changed);            
        }

        /// <summary>
        /// With no filter this returns the registry list itself, so a caller that changes the
        /// returned list also changes the registry. Each delegate in a multicast Filter is applied
        /// in turn, so an item must pass all of them, and the filtered result is a new list.
        /// </summary>
        public static List<DeviceAssignmentStatus> GetDeviceAssignmentStatus()
        {
            List<DeviceAssignmentStatus> res = _deviceAssignmentStati;
            if (Filter != null)
            {
                foreach (Func<DeviceAssignmentStatus, bool> filter in Filter.GetInvocationList())
                {
                    res = res.Where(filter).ToList();
                }
            }
            return res;
        }

        /// <summary>
        /// Combine predicates with += to narrow what every getter and lookup sees; while it is
        /// null, every registered status is visible.
        /// </summary>
        public static Func<DeviceAssignmentStatus, bool> Filter = null;

        /// <summary>
        /// The display names are resolved from the configuration's translation collection during
        /// static initialization. That collection must therefore be usable the first time this type
        /// is touched, and the text stays fixed from that point on.
        /// </summary>
        public static DeviceAssignmentStatus Undefined = new DeviceAssignmentStatus
                                                    {
                                                        _value=  "UNDEFINED",
                                                        NumericValue = 0, 
                                                        DisplayName =  Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined") 
                                                    };

        public static DeviceAssignmentStatus None = new DeviceAssignmentStatus
                                                    {
                                                        _value= "NONE",
                                                        NumericValue = 1, 
                                                        DisplayName =  Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceAssignmentStatusNone") 
                                                    };

        public static DeviceAssignmentStatus Zero = new DeviceAssignmentStatus
                                                    {
                                                        _value= "ZERO",
                                                        NumericValue = 2,
                                                        DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceAssignmentStatusZero") 
                                                    };

        public static DeviceAssignmentStatus Partial = new DeviceAssignmentStatus
                                                  {
                                                      _value= "PARTIAL",
                                                      NumericValue = 3,
                                                      DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceAssignmentStatusPartial")
                                                  };

        public static DeviceAssignmentStatus Full = new DeviceAssignmentStatus
                                                    {
                                                        _value= "FULL",
                                                        NumericValue = 4,
                                                        DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceAssignmentStatusFull")
                                                    };
        
        public static DeviceAssignmentStatus Changed = new DeviceAssignmentStatus
                                                    {
                                                        _value = "CHANGED",
                                                        NumericValue = 5,
                                                        DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceAssignmentStatusChanged")
                                                    };

        /// <summary>
        /// Although it is declared after the instances, it is initialized before Setup can run,
        /// because all static initializers finish before any static method executes.
        /// </summary>
        private static List<DeviceAssignmentStatus> _deviceAssignmentStati = new List<DeviceAssignmentStatus>();
        private string _value;


        public DeviceAssignmentStatus() { }
        /// <summary>
        /// A status built here is not found by the lookups until it is registered.
        /// </summary>
        public DeviceAssignmentStatus(string value, int numericValue, string displayName)
        {
            _value = value;
            NumericValue = numericValue;
            DisplayName = displayName;
        }

        /// <summary>
        /// Searches the filtered registry in order and returns null when no visible status has that
        /// number, for example before Setup has run.
        /// </summary>
        public static DeviceAssignmentStatus GetDeviceAssignmentStatus(int numericValue)
        {
            DeviceAssignmentStatus res = null;
            List<DeviceAssignmentStatus> deviceAssignmentStatus = GetDeviceAssignmentStatus();
            for (int i = 0; i < deviceAssignmentStatus.Count; i++)
            {
                if (deviceAssignmentStatus[i].NumericValue == numericValue)
                {
                    res = deviceAssignmentStatus[i];
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Compares the string code with ==, which is exact and case-sensitive, and returns null
        /// when nothing matches.
        /// </summary>
        public static DeviceAssignmentStatus GetDeviceAssignmentStatus(string value)
        {
            DeviceAssignmentStatus res = null;
            List<DeviceAssignmentStatus> deviceAssignmentStatus = GetDeviceAssignmentStatus();
            for (int i = 0; i < deviceAssignmentStatus.Count; i++)
            {
                if (deviceAssignmentStatus[i].Value == value)
                {
                    res = deviceAssignmentStatus[i];
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Appends without checking for duplicates.
        /// </summary>
        public static void RegisterDeviceAssignmentStatus(DeviceAssignmentStatus deviceAssignmentStatus)
        {
            _deviceAssignmentStati.Add(deviceAssignmentStatus);
        }

        /// <summary>
        /// List.Remove drops only the first occurrence.
        /// </summary>
        public static void UnregisterDeviceAssignmentStatus(DeviceAssignmentStatus deviceAssignmentStatus)
        {
            _deviceAssignmentStati.Remove(deviceAssignmentStatus);
        }
        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// An argument of any other type throws InvalidCastException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            DeviceAssignmentStatus s = (DeviceAssignmentStatus)obj;
            return string.Compare(this.DisplayName, s.DisplayName);
        }

        /// <summary>
        /// Returns None when no position qualifies, because an empty result list passes the
        /// all-None test. Undefined and Changed are never returned here.
        /// </summary>
        public static DeviceAssignmentStatus GetDeviceAssignmentStatus(List<ArticleType> articleTypes, IEnumerable<Position> positions)
        {
            DeviceAssignmentStatus status = DeviceAssignmentStatus.None;
            List<DeviceAssignmentStatus> usages = new List<DeviceAssignmentStatus>();
            foreach (Position pos in positions)
            {
                // Only positions whose summary exists, whose type is in the list and whose
                // management type is Instance are counted. A position flagged IgnoreForDispo is
                // skipped unless it is a container child.
                if (pos.ArticleSummary != null && articleTypes.Contains(pos.ArticleSummary.ArticleType) && !(pos.IgnoreForDispo && !pos.IsContainerChild) && pos.ArticleSummary.ManagementType == ArticleManagementType.Instance)
                {
                    DeviceAssignmentStatus currUsage = DeviceAssignmentStatus.None;
                    // Partial needs a positive charged amount and a quantity sum strictly between
                    // zero and that amount. For example, charged 5 with quantities 2 and 1 gives a
                    // sum of 3, which is Partial.
                    if (pos.ChargedAmount > 0)
                    {
                        if (pos.ChargedAmount > pos.Articles.Sum(pa => pa.Quantity))
                        {
                            if (pos.Articles.Sum(pa => pa.Quantity) > 0)
                            {
                                currUsage = DeviceAssignmentStatus.Partial;
                            }
                        }
                    }
                    // Full compares the article count or the summed quantity with the charged
                    // amount, and DispositionNotRequired forces Full even when nothing is charged.
                    // An item charged at zero without that flag stays None.
                    if (currUsage != DeviceAssignmentStatus.Partial && (pos.DispositionNotRequired || (pos.ChargedAmount > 0 && (pos.Articles.Count >= pos.ChargedAmount || pos.Articles.Sum(pa => pa.Quantity) >= pos.ChargedAmount))))
                    {
                        currUsage = DeviceAssignmentStatus.Full;
                    }
                    else if (pos.ChargedAmount > 0 && pos.Articles.Count == 0)
                    {
                        // Zero needs a charged amount and no assigned articles at all. A position
                        // whose articles sum to zero quantity but number fewer than the charged
                        // amount falls through and stays None: charged 3 with two articles of
                        // quantity 0 fails the Partial test (sum 0), the Full test (2 < 3) and the
                        // Zero test (count 2).
                        currUsage = DeviceAssignmentStatus.Zero;
                    }
                    usages.Add(currUsage);
                }
            }
            // The order of these tests matters: all None, then all Zero, then any Partial, then a
            // mix of Zero and Full (reported as Partial), then all Full. Mixes not covered, such
            // as Full with None or Zero with None, keep the initial None.
            if (usages.Count(ps => ps == DeviceAssignmentStatus.None) == usages.Count)
            {
                status = DeviceAssignmentStatus.None;
            }
            else if (usages.Count(ps => ps == DeviceAssignmentStatus.Zero) == usages.Count)
            {
                status = DeviceAssignmentStatus.Zero;
            }
            else if (usages.Count(ps => ps == DeviceAssignmentStatus.Partial) > 0)
            {
                status = DeviceAssignmentStatus.Partial;
            }
            else if (usages.Count(ps => ps == DeviceAssignmentStatus.Zero) > 0 && usages.Count(ps => ps == DeviceAssignmentStatus.Full) > 0)
            {
                status = DeviceAssignmentStatus.Partial;
            }
            else if (usages.Count(ps => ps == DeviceAssignmentStatus.Full) == usages.Count)
            {
                status = DeviceAssignmentStatus.Full;
            }
            return status;
        }


        /// <summary>
        /// Each helper returns a new list, so callers can change it without affecting later calls.
        /// </summary>
        public static List<ArticleType> GetSellingArticleTypes()
        {
            return new List<ArticleType>() { ArticleType.Selling };
        }

        public static List<ArticleType> GetRentalArticleTypes()
        {
            return new List<ArticleType>() { ArticleType.Rental };
        }

       public static List<ArticleType> GetCrewArticleTypes()
        {
            return new List<ArticleType>() { ArticleType.Crew };
        }

       public static List<ArticleType> GetTransportArticleTypes()
        {
            return new List<ArticleType>() { ArticleType.Transport };
        }

        /// <summary>
        /// Concatenates the four single-type lists in the order selling, rental, crew, transport.
        /// </summary>
        public static List<ArticleType> GetAllArticleTypes()
        {
            List<ArticleType> types = new List<ArticleType>();
            types.AddRange(GetSellingArticleTypes());
            types.AddRange(GetRentalArticleTypes());
            types.AddRange(GetCrewArticleTypes());
            types.AddRange(GetTransportArticleTypes());
            return types;
        }
    }
}
