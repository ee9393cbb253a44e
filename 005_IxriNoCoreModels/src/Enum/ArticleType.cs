/*
 * Models article types as a closed set of static ArticleType instances instead of a C# enum. Each
 * instance carries a string Value, a NumericValue from 0 to 8, a TranslationKey, a translated
 * short display name and the ArticleVariation values it allows. The short names are fetched from
 * CurrentTranslator once, when the static fields are initialized, and Undefined alone gets an
 * empty one. Three static methods turn one type, or a ProcessType, into a fresh list of permitted
 * ArticleType values by comparing the argument with == against the static fields. An argument that
 * matches none of the listed branches gets an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using NJsonSchema.Annotations;
using IxriNo.Core.Interfaces;


namespace IxriNo.Core.Models.Enum
{
    /// <summary>
    /// The NJsonSchema attribute makes generated JSON schemas flatten this type's inheritance into
    /// a single schema instead of referencing the base classes.
    /// </summary>
    [JsonSchemaFlatten]
    public class ArticleType : ValuedTranslatableEnum, System.IComparable
    {
        /// <summary>
        /// Backing field for ShortDisplayName; it is assigned only in the object initializers of
        /// the static instances below, so nothing outside this class can change it.
        /// </summary>
        private string _shortDisplayName;
        public string ShortDisplayName
        {
            get { return _shortDisplayName; }
        }

        /// <summary>
        /// Each type pairs a public const string, usable wherever a compile-time constant is
        /// required, with a static instance whose Value is that same string.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        /// <summary>
        /// Undefined has NumericValue 0 and empty translation and short names, yet allows all three
        /// variations, the same as Rental.
        /// </summary>
        public static ArticleType Undefined = new ArticleType
        {
            Value = UNDEFINED,
            NumericValue = 0,
            TranslationKey = "",
            _shortDisplayName = "",
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular, ArticleVariation.Container, ArticleVariation.External }
        };

        public const string RENTAL = "RENTAL";
        public static ArticleType Rental = new ArticleType
        {
            Value = RENTAL,
            NumericValue = 1,
            TranslationKey = "Rental",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortRental"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular, ArticleVariation.Container, ArticleVariation.External }
        };

        public const string SELLING = "SELLING";
        /// <summary>
        /// Selling and Consumable allow Regular and Container but not External; Crew and Transport
        /// allow Regular and External but not Container.
        /// </summary>
        public static ArticleType Selling = new ArticleType
        {
            Value = SELLING,
            NumericValue = 2,
            TranslationKey = "Selling",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortSelling"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular, ArticleVariation.Container }
        };
        public const string CREW = "CREW";
        public static ArticleType Crew = new ArticleType
        {
            Value = CREW,
            NumericValue = 3,
            TranslationKey = "Crew",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortCrew"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular, ArticleVariation.External }
        };
        public const string TRANSPORT = "TRANSPORT";
        public static ArticleType Transport = new ArticleType
        {
            Value = TRANSPORT,
            NumericValue = 4,
            TranslationKey = "Transport",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortTransport"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular, ArticleVariation.External }
        };
        public const string CONSUMABLE = "CONSUMABLE";
        public static ArticleType Consumable = new ArticleType
        {
            Value = CONSUMABLE,
            NumericValue = 5,
            TranslationKey = "Consumables",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortConsumables"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular, ArticleVariation.Container }
        };
        public const string FACILITIES = "FACILITIES";
        /// <summary>
        /// Facilities, Stockless and Service allow only the Regular variation.
        /// </summary>
        public static ArticleType Facilities = new ArticleType
        {
            Value = FACILITIES,
            NumericValue = 6,
            TranslationKey = "Facilities",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortFacilities"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular }
        };
        public const string STOCKLESS = "STOCKLESS";
        public static ArticleType Stockless = new ArticleType
        {
            Value = STOCKLESS,
            NumericValue = 7,
            TranslationKey = "Stockless",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortStockless"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular }
        };
        public const string SERVICE = "SERVICE";
        public static ArticleType Service = new ArticleType
        {
            Value = SERVICE,
            NumericValue = 8,
            TranslationKey = "Service",
            _shortDisplayName = CurrentTranslator.GetTranslation("ArticleTypeShortService"),
            _possibleVariations = new List<ArticleVariation> { ArticleVariation.Regular }
        };

        /// <summary>
        /// The instance initializer first gives every ArticleType an empty list; the object
        /// initializers of the static instances then replace it with their own list.
        /// </summary>
        private List<ArticleVariation> _possibleVariations = new List<ArticleVariation>();

        /// <summary>
        /// Returns the stored list itself rather than a copy, so adding to or removing from it
        /// changes the allowed variations of the shared static instance for every caller.
        /// </summary>
        public List<ArticleVariation> PossibleVariations
        {
            get { return _possibleVariations; }
        }
        /// <summary>
        /// Returns the types allowed as children of a container whose type is parentType, and a
        /// non-empty result starts with the parent's own type. For example, Selling yields Selling,
        /// Consumable and Stockless, while Stockless yields only Stockless. Crew, Transport,
        /// Facilities, Service, Undefined and any other value get an empty list. A new list is
        /// built on every call.
        /// </summary>
        public static List<ArticleType> GetPossibleContainerChildrenTypes(ArticleType parentType)
        {
            List<ArticleType> listOfTypes = new List<ArticleType>();
            if (parentType == ArticleType.Rental)
            {
                listOfTypes.Add(ArticleType.Rental);
                listOfTypes.Add(ArticleType.Crew);
                listOfTypes.Add(ArticleType.Transport);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (parentType == ArticleType.Selling)
            {
                listOfTypes.Add(ArticleType.Selling);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (parentType == ArticleType.Consumable)
            {
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (parentType == ArticleType.Stockless)
            {
                listOfTypes.Add(ArticleType.Stockless);
            }
            return listOfTypes;
        }

        /// <summary>
        /// Gives the same result as GetPossibleContainerChildrenTypes for Rental, Selling and
        /// Consumable. Here, though, Crew and Transport each map to themselves, while Stockless
        /// maps to an empty list, as do Facilities, Service and Undefined.
        /// </summary>
        public static List<ArticleType> GetPossibleArticleAlternativeTypes(ArticleType parentType)
        {
            List<ArticleType> listOfTypes = new List<ArticleType>();
            if (parentType == ArticleType.Rental)
            {
                listOfTypes.Add(ArticleType.Rental);
                listOfTypes.Add(ArticleType.Crew);
                listOfTypes.Add(ArticleType.Transport);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (parentType == ArticleType.Selling)
            {
                listOfTypes.Add(ArticleType.Selling);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (parentType == ArticleType.Consumable)
            {
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (parentType == ArticleType.Crew)
            {
                listOfTypes.Add(ArticleType.Crew);
            }
            else if (parentType == ArticleType.Transport)
            {
                listOfTypes.Add(ArticleType.Transport);
            }
            return listOfTypes;
        }
        /// <summary>
        /// Maps a ProcessType to the article types it may use. Rental, installation and
        /// manufacturing processes get six types. Charter gets the same types without Selling, and
        /// Purchase gets Rental, Selling, Consumable and Stockless. Service puts Service first,
        /// followed by Rental, Selling, Consumable and Stockless. Facilities appears for no
        /// process, and a process type not named here gets an empty list.
        /// </summary>
        public static List<ArticleType> GetArticleTypesForProcessType(ProcessType processType)
        {
            List<ArticleType> listOfTypes = new List<ArticleType>();
            if (processType == ProcessType.RentalProcess
                || processType == ProcessType.InstallationProcess
                || processType == ProcessType.ManufacturingProcess)
            {
                listOfTypes.Add(ArticleType.Rental);
                listOfTypes.Add(ArticleType.Crew);
                listOfTypes.Add(ArticleType.Transport);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
                listOfTypes.Add(ArticleType.Selling);
            }
            else if (processType == ProcessType.SellingProcess)
            {
                listOfTypes.Add(ArticleType.Selling);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (processType == ProcessType.CharterProcess)
            {
                listOfTypes.Add(ArticleType.Rental);
                listOfTypes.Add(ArticleType.Crew);
                listOfTypes.Add(ArticleType.Transport);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (processType == ProcessType.PurchaseProcess)
            {
                listOfTypes.Add(ArticleType.Rental);
                listOfTypes.Add(ArticleType.Selling);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }
            else if (processType == ProcessType.ServiceProcess)
            {
                listOfTypes.Add(ArticleType.Service);
                listOfTypes.Add(ArticleType.Rental);
                listOfTypes.Add(ArticleType.Selling);
                listOfTypes.Add(ArticleType.Consumable);
                listOfTypes.Add(ArticleType.Stockless);
            }

            return listOfTypes;
        }
    }
}
