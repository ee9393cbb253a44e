/*
 * Models whether prices are shown net or gross with two shared static instances. Their display
 * names are translated through DataCollection.CurrentInstance when the type is first initialised,
 * so that instance must exist by then. GetPricePresentations caches both in a static list on first
 * use. Every lookup overload scans that list: by number, by Value string, by a gross flag, or to
 * swap a value for its counterpart.
 */
using IxriNo.DataWarehouse.Models.Config;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PricePresentation : TranslatableEnum
    {
        /// <summary>
        /// Built once, in the order Net then Gross, by GetPricePresentations and shared by all
        /// lookups.
        /// </summary>
        private static List<PricePresentation> _presentations;
        private string _value;

        public const string NET = "NET";
        public const string GROSS = "GROSS";


        private PricePresentation()
        {
        }

        /// <summary>
        /// Value is written as a literal here and must stay equal to the NET constant, because the
        /// string and flag lookups compare against that constant.
        /// </summary>
        public static PricePresentation Net = new PricePresentation
        {
            _value = "NET",
            NumericValue = 0,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Net")
        };

        public static PricePresentation Gross = new PricePresentation
        {
            _value = "GROSS",
            NumericValue = 1,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Gross")
        };


        public static List<PricePresentation> GetPricePresentations(Configuration configuration)
        {
            if (_presentations == null)
            {
                _presentations = new List<PricePresentation>();
                _presentations.Add(Net);
                _presentations.Add(Gross);
            }
            return _presentations;
        }

        /// <summary>
        /// Returns null for any number other than 0 (Net) or 1 (Gross).
        /// </summary>
        public static PricePresentation GetPricePresentation(Configuration configuration, int numericValue)
        {
            PricePresentation ret = null;

            var groups = GetPricePresentations(configuration);

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].NumericValue == numericValue)
                {
                    ret = groups[i];
                    break;
                }
            }

            return ret;
        }

        public static PricePresentation GetPricePresentation(Configuration configuration, string value)
        {
            PricePresentation ret = null;

            var groups = GetPricePresentations(configuration);

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].Value == value)
                {
                    ret = groups[i];
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Maps the flag to an instance: false returns Net and true returns Gross. Both checks sit
        /// inside the loop, so the first list entry that matches the flag wins.
        /// </summary>
        public static PricePresentation GetPricePresentation(Configuration configuration, bool isGrossPrice)
        {
            PricePresentation ret = null;

            var groups = GetPricePresentations(configuration);

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].Value == PricePresentation.NET && !isGrossPrice)
                {
                    ret = groups[i];
                    break;
                }
                else if (groups[i].Value == PricePresentation.GROSS && isGrossPrice)
                {
                    ret = groups[i];
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Finds the instance for value, then returns the other one: "NET" gives Gross, "GROSS"
        /// gives Net, and an unknown string stays null. The reference comparison works because each
        /// lookup hands back the same shared object.
        /// </summary>
        public static PricePresentation GetPricePresentationOpposite(Configuration configuration, string value)
        {
            PricePresentation ret = null;

            var groups = GetPricePresentations(configuration);

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].Value == value)
                {
                    ret = groups[i];
                    break;
                }
            }
            if (ret != null)
            {
                if (ReferenceEquals(ret, GetPricePresentation(configuration, PricePresentation.NET)))
                {
                    ret = GetPricePresentation(configuration, PricePresentation.GROSS);
                }
                else
                {
                    ret = GetPricePresentation(configuration, PricePresentation.NET);
                }
            }

            return ret;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
