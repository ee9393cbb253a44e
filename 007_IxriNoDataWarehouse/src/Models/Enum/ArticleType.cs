using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// BusinessObject for ArticleType
    /// </summary>
    public class ArticleType: TranslatableEnum, IComparable
    {
        /// <summary>
        /// Lists the ArticleTypes available in the system
        /// </summary>
        /// <param name="includeUndefined">Whether or not to include undefined</param>
        /// <returns>The list of ArticleType</returns>
        public static List<ArticleType> GetTypes(bool includeUndefined = false)
        {
            // Undefined is left out unless asked for, so callers building pick lists never see the
            // NumericValue 0 entry by default. The comparison is by reference against the shared
            // static instance.
            return StaticTranslatableEnumCollection<ArticleType>.GetObjects().Where(t => { return includeUndefined || t != Undefined; }).ToList();
        }

        /// <summary>
        /// Gets the ArticleType specified by the numeric value
        /// </summary>
        /// <param name="numericValue">THe numeric value</param>
        /// <param name="includeUndefined">Whether or not to include undefined</param>
        /// <returns>The ArticleType or null</returns>
        public static ArticleType GetType(int numericValue, bool includeUndefined = false)
        {
            // Returns null when no type has this number, and also for 0 unless includeUndefined is
            // true, because 0 belongs only to Undefined. For example, GetType(4) gives Transport
            // and GetType(0) gives null.
            return StaticTranslatableEnumCollection<ArticleType>.GetObjects().Where(t => { return (includeUndefined || t != Undefined) && t.NumericValue == numericValue; }).FirstOrDefault();
        }

        /// <summary>
        /// Gets the ArticleType specified by the string value
        /// </summary>
        /// <param name="value">The string value</param>
        /// <param name="includeUndefined">Whether or not to include undefined</param>
        /// <returns>The ArticleType or null</returns>
        public static ArticleType GetType(string value, bool includeUndefined = false)
        {
            // The match is exact and case-sensitive against the constants below, so "rental" finds
            // nothing. Passing "UNDEFINED" returns null unless includeUndefined is true.
            return StaticTranslatableEnumCollection<ArticleType>.GetObjects().Where(t => { return (includeUndefined || t != Undefined) && t.Value == value; }).FirstOrDefault();
        }

        /// <summary>
        /// This function is only meant for the standard factory; extends the private prop for value with the public one for access
        /// </summary>
        private ArticleType()
        {
            // Starts every instance with an empty list so PossibleVariations is never null. Each
            // static instance below then replaces it with its own list in its initializer.
            _possibleVariations = new List<ArticleVariation>();
        }        

        /// <summary>
        /// The string value
        /// </summary>
        private string _value;

        /// <summary>
        /// The string value
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Short form of Display Name or format used for ShortDisplayName
        /// </summary>
        private string _shortDisplayName;

        /// <summary>
        /// Short form of Display Name or format used for ShortDisplayName
        /// </summary>
        public string ShortDisplayName
        {
            get
            {
                return _shortDisplayName;
            }
        }

        /// <summary>
        /// Describes which variations the OrderPosition may be handled as
        /// </summary>
        private List<ArticleVariation> _possibleVariations;

        /// <summary>
        /// Describes which variations the OrderPosition may be handled as
        /// </summary>
        public List<ArticleVariation> PossibleVariations
        {
            // Returns the shared list itself, so anything a caller adds or removes changes that
            // type's variations for every later caller.
            get
            {
                return _possibleVariations;
            }
        }

        /// <summary>
        /// For a container article with a specifc type, lists the types of article that may be added
        /// </summary>
        /// <param name="parentType">The parent article type</param>
        /// <returns>The list of possible article types</returns>
        public static List<ArticleType> GetPossibleContainerChildrenTypes(ArticleType parentType)
        {
            List<ArticleType> result = new List<ArticleType>();

            // Rental and Transport containers accept all six orderable kinds. Any parent not
            // handled by a branch, such as Crew, Facilities, Service or Undefined, gets an empty
            // list. The call to In dereferences parentType, so null is not accepted.
            if (parentType.In(Rental, Transport))
            {
                // GetType is called without includeUndefined, so each constant resolves to its
                // static instance. The list order here is the order callers receive.
                result.Add(GetType(ArticleType.RENTAL));
                result.Add(GetType(ArticleType.CREW));
                result.Add(GetType(ArticleType.TRANSPORT));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
                result.Add(GetType(ArticleType.SELLING));
            }
            else if (parentType == GetType(ArticleType.SELLING))
            {
                // Selling and Consumable parents allow the same three child kinds but in a
                // different order, so keep that in mind if a caller relies on the order.
                result.Add(GetType(ArticleType.SELLING));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
            }
            else if (parentType == GetType(ArticleType.CONSUMABLE))
            {
                result.Add(GetType(ArticleType.SELLING));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
            }
            else if (parentType == GetType(ArticleType.STOCKLESS))
            {
                // A Stockless container accepts the same six kinds as Rental and Transport.
                result.Add(GetType(ArticleType.RENTAL));
                result.Add(GetType(ArticleType.CREW));
                result.Add(GetType(ArticleType.TRANSPORT));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
                result.Add(GetType(ArticleType.SELLING));
            }

            return result;
        }

        /// <summary>
        /// For a component article, lists the types of article that may be added
        /// </summary>
        /// <returns>The list of possible articletypes</returns>
        public static List<ArticleType> GetPossibleComponentChildrenTypes()
        {
            // A new list is built on every call, so the caller may change it without affecting
            // anything shared.
            List<ArticleType> result = new List<ArticleType>()
            {
                GetType(ArticleType.CONSUMABLE),
                GetType(ArticleType.STOCKLESS),
                GetType(ArticleType.SELLING)
            };

            return result;
        }

        /// <summary>
        /// Lists the possible types of article that may be added as an alternative
        /// </summary>
        /// <param name="parentType">The parentType</param>
        /// <returns>The list of possible types</returns>
        public static List<ArticleType> GetPossibleArticleAlternativeTypes(ArticleType parentType)
        {
            List<ArticleType> result = new List<ArticleType>();

            // Equality here is by reference to the static instances. A null parentType simply
            // matches no branch and yields an empty list. Facilities, Stockless, Service and
            // Undefined have no alternatives.
            if (parentType == GetType(ArticleType.RENTAL))
            {
                result.Add(GetType(ArticleType.RENTAL));
                result.Add(GetType(ArticleType.CREW));
                result.Add(GetType(ArticleType.TRANSPORT));
                result.Add(GetType(ArticleType.CONSUMABLE));
                // Selling is not offered as an alternative for Rental, even though Rental
                // containers accept Selling children.
                result.Add(GetType(ArticleType.STOCKLESS));                
            }
            else if (parentType == GetType(ArticleType.SELLING))
            {
                result.Add(GetType(ArticleType.SELLING));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));                
            }
            else if (parentType == GetType(ArticleType.CONSUMABLE))
            {
                // A Consumable may only be replaced by Consumable or Stockless.
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));                                
            }
            else if (parentType == GetType(ArticleType.CREW))
            {
                result.Add(GetType(ArticleType.CREW));
            }
            else if (parentType == GetType(ArticleType.TRANSPORT))
            {
                result.Add(GetType(ArticleType.TRANSPORT));
            }

            return result;
        }

        /// <summary>
        /// For a specific process type, gives the types of articles that may be added
        /// </summary>
        /// <param name="processType">The process type</param>
        /// <returns>The list possible types</returns>
        public static List<ArticleType> GetArticleTypesForProcessType(ProcessType processType)
        {
            List<ArticleType> result = new List<ArticleType>();

            // Rental, installation and manufacturing processes all allow the same full set of six
            // kinds. Any process type not listed here gets an empty list.
            if (processType == ProcessType.RentalProcess || processType == ProcessType.InstallationProcess || processType == ProcessType.ManufacturingProcess)
            {
                result.Add(GetType(ArticleType.RENTAL));
                result.Add(GetType(ArticleType.CREW));
                result.Add(GetType(ArticleType.TRANSPORT));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
                result.Add(GetType(ArticleType.SELLING));
            }
            else if (processType == ProcessType.SellingProcess)
            {
                result.Add(GetType(ArticleType.SELLING));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
            }
            else if (processType == ProcessType.CharterProcess)
            {
                // Charter allows everything the rental set does except Selling.
                result.Add(GetType(ArticleType.RENTAL));
                result.Add(GetType(ArticleType.CREW));
                result.Add(GetType(ArticleType.TRANSPORT));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
            }
            else if (processType == ProcessType.PurchaseProcess)
            {
                // Purchase excludes Crew but includes Selling.
                result.Add(GetType(ArticleType.RENTAL));
                result.Add(GetType(ArticleType.SELLING));
                result.Add(GetType(ArticleType.TRANSPORT));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
            }
            else if (processType == ProcessType.ServiceProcess)
            {
                // Service is the only process that allows the Service kind. Facilities is never
                // offered to any process.
                result.Add(GetType(ArticleType.SERVICE));
                result.Add(GetType(ArticleType.RENTAL));
                result.Add(GetType(ArticleType.SELLING));
                result.Add(GetType(ArticleType.CONSUMABLE));
                result.Add(GetType(ArticleType.STOCKLESS));
                result.Add(GetType(ArticleType.CREW));
            }

            return result;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for any other type. Passing null throws
            // NullReferenceException when other.DisplayName is read.
            Models.Enum.ArticleType other = (Models.Enum.ArticleType)obj;
            // Sorting is by translated display name, not by NumericValue, so the order depends on
            // the active language.
            return string.Compare(this.DisplayName, other.DisplayName);
        }

        #region Konstanten

        /// <summary>
        /// These strings are the values matched by GetType(string). Changing one also changes what
        /// that lookup accepts.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        public const string RENTAL = "RENTAL";
        public const string SELLING = "SELLING";
        public const string CREW = "CREW";
        public const string TRANSPORT = "TRANSPORT";
        public const string CONSUMABLE = "CONSUMABLE";
        public const string FACILITIES = "FACILITIES";
        public const string STOCKLESS = "STOCKLESS";
        public const string SERVICE = "SERVICE";

        #endregion // Konstanten

        #region Statische Instanzen

        /// <summary>
        /// ArticleType: Undefined
        /// </summary>
        public static ArticleType Undefined = new ArticleType()
        {
            _value = Models.Enum.ArticleType.UNDEFINED,
            NumericValue = 0,
            TranslationKey = "",
            _shortDisplayName = "",
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular, ArticleVariation.Container }
        };

        /// <summary>
        /// ArticleType: Rental
        /// </summary>
        public static ArticleType Rental = new ArticleType()
        {
            _value = Models.Enum.ArticleType.RENTAL,
            NumericValue = 1,
            TranslationKey = "Rental",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortRental"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular, ArticleVariation.Container }
        };

        /// <summary>
        /// ArticleType: Selling
        /// </summary>
        public static ArticleType Selling = new ArticleType()
        {
            _value = Models.Enum.ArticleType.SELLING,
            NumericValue = 2,
            TranslationKey = "Selling",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortSelling"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular, ArticleVariation.Container }
        };

        /// <summary>
        /// ArticleType: Crew
        /// </summary>
        public static ArticleType Crew = new ArticleType()
        {
            _value = Models.Enum.ArticleType.CREW,
            NumericValue = 3,
            TranslationKey = "Crew",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortCrew"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular }
        };

        /// <summary>
        /// ArticleType: Transport
        /// </summary>
        public static ArticleType Transport = new ArticleType()
        {
            _value = Models.Enum.ArticleType.TRANSPORT,
            NumericValue = 4,
            TranslationKey = "Transport",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortTransport"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular }
        };

        /// <summary>
        /// ArticleType: Consumable
        /// </summary>
        public static ArticleType Consumable = new ArticleType()
        {
            _value = Models.Enum.ArticleType.CONSUMABLE,
            NumericValue = 5,
            TranslationKey = "Consumables",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortConsumables"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular, ArticleVariation.Container }
        };

        /// <summary>
        /// ArticleType: Facilities
        /// </summary>
        public static ArticleType Facilities = new ArticleType()
        {
            _value = Models.Enum.ArticleType.FACILITIES,
            NumericValue = 6,
            TranslationKey = "Facilities",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortFacilities"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular }
        };

        /// <summary>
        /// ArticleType: Stockless
        /// </summary>
        public static ArticleType Stockless = new ArticleType()
        {
            _value = Models.Enum.ArticleType.STOCKLESS,
            NumericValue = 7,
            TranslationKey = "Stockless",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortStockless"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular }
        };

        /// <summary>
        /// ArticleType: Service
        /// </summary>
        public static ArticleType Service = new ArticleType()
        {
            _value = Models.Enum.ArticleType.SERVICE,
            NumericValue = 8,
            TranslationKey = "Service",
            _shortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleTypeShortService"),
            _possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular }
        };

        #endregion // Statische Instanzen

    }
}
