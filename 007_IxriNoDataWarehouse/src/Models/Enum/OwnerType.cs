/*
 * Keeps a static, process-wide registry of owner-type values, each pairing a string key, an
 * integer key, a translated display name, an optional CLR type and three feature flags.
 * SetupOwnerTypes appends most of the static instances to one shared list. Lookups by number, by
 * string and by object type scan that list in registration order and return the first match, so
 * they yield null or Undefined until registration has run. GetTypes and GetTemplateOwnerTypes
 * narrow results through every delegate attached to Filter, while GetTypeForObject and
 * GetRequiredDocumentOwnerTypes ignore it. Display names are read from Configuration.Instance
 * once, when the class is first touched.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Core.Storing;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Each public static field below is one member of this enum-like set, and the lookups only
    /// ever return those shared instances, so comparing by reference works for anything obtained
    /// through them. Value together with the inherited NumericValue and DisplayName form the keys
    /// and labels. The three flags are fixed at construction because their backing fields are
    /// private and only code inside this class assigns them.
    /// </summary>
    public class OwnerType : TranslatableEnum, IComparable
    {
        /// <summary>
        /// OwnerTypes can be filtered during runtime e.g. PlugIns.
        /// </summary>
        public static Func<OwnerType, bool> Filter = null;
        /// <summary>
        /// Registers the basic OwnerTypes.
        /// </summary>
        public static void SetupOwnerTypes()
        {
            // Each call appends without checking for duplicates, so running this method twice
            // leaves every entry in the list twice; GetTypes then returns the doubles, while the
            // single-result lookups stop at the first copy. The order of these calls is the search
            // order of every lookup, which decides the result wherever two entries share a
            // NumericValue, a Value or a ForType. Letter is left out of this list.
            OwnerType.RegisterOwnerType(OwnerType.ArticleInstance);
            OwnerType.RegisterOwnerType(OwnerType.ComparisonArticleCount);
            OwnerType.RegisterOwnerType(OwnerType.Crew);
            OwnerType.RegisterOwnerType(OwnerType.Customer);
            OwnerType.RegisterOwnerType(OwnerType.EmploymentWeek);
            OwnerType.RegisterOwnerType(OwnerType.Expenditure);
            OwnerType.RegisterOwnerType(OwnerType.Inventory);
            OwnerType.RegisterOwnerType(OwnerType.InventoryArticle);
            OwnerType.RegisterOwnerType(OwnerType.PacklistArticle);
            OwnerType.RegisterOwnerType(OwnerType.Person);
            OwnerType.RegisterOwnerType(OwnerType.Position);
            OwnerType.RegisterOwnerType(OwnerType.Process);
            OwnerType.RegisterOwnerType(OwnerType.Report);
            OwnerType.RegisterOwnerType(OwnerType.Serial);
            OwnerType.RegisterOwnerType(OwnerType.Settings);
            OwnerType.RegisterOwnerType(OwnerType.StatisticGraph);
            OwnerType.RegisterOwnerType(OwnerType.StatisticTable);
            OwnerType.RegisterOwnerType(OwnerType.Supplier);
            OwnerType.RegisterOwnerType(OwnerType.Supply);
            OwnerType.RegisterOwnerType(OwnerType.Template);
            OwnerType.RegisterOwnerType(OwnerType.Transport);
            // Undefined is registered like any other entry, so GetType(0) and GetType("UNDEFINED")
            // return it; because its ForType is null it is never matched by type, and
            // GetTypeForObject reaches it only as the fallback when nothing matches.
            OwnerType.RegisterOwnerType(OwnerType.Undefined);
            OwnerType.RegisterOwnerType(OwnerType.User);
            OwnerType.RegisterOwnerType(OwnerType.WarehouseStoragePlace);
            OwnerType.RegisterOwnerType(OwnerType.Assignment);
            OwnerType.RegisterOwnerType(OwnerType.ZipCode);
            OwnerType.RegisterOwnerType(OwnerType.PackList);
            OwnerType.RegisterOwnerType(OwnerType.ArticleCondition);
            OwnerType.RegisterOwnerType(OwnerType.WarehouseArticle);
            OwnerType.RegisterOwnerType(OwnerType.Notice);
            OwnerType.RegisterOwnerType(OwnerType.Document);
            OwnerType.RegisterOwnerType(OwnerType.CrewSkill);
            OwnerType.RegisterOwnerType(OwnerType.PersonGroup);
            OwnerType.RegisterOwnerType(OwnerType.Salutation);
            OwnerType.RegisterOwnerType(OwnerType.Tax);
            OwnerType.RegisterOwnerType(OwnerType.HireStatus);
            OwnerType.RegisterOwnerType(OwnerType.ProcessPayment);
            OwnerType.RegisterOwnerType(OwnerType.BulkPrice);
            OwnerType.RegisterOwnerType(OwnerType.TimetableEntry);
            OwnerType.RegisterOwnerType(OwnerType.Reminder);
            OwnerType.RegisterOwnerType(OwnerType.BankAccount);
            OwnerType.RegisterOwnerType(OwnerType.DriverLicence);
            OwnerType.RegisterOwnerType(OwnerType.TransportType);
            OwnerType.RegisterOwnerType(OwnerType.Shipping);
            OwnerType.RegisterOwnerType(OwnerType.Payment);
            OwnerType.RegisterOwnerType(OwnerType.Terms);
            OwnerType.RegisterOwnerType(OwnerType.Title);
            OwnerType.RegisterOwnerType(OwnerType.TextBlock);
            OwnerType.RegisterOwnerType(OwnerType.ArticleGroup);
            OwnerType.RegisterOwnerType(OwnerType.ProductionType);
            OwnerType.RegisterOwnerType(OwnerType.Depreciation);
            OwnerType.RegisterOwnerType(OwnerType.Account);
            OwnerType.RegisterOwnerType(OwnerType.DayFactor);
            OwnerType.RegisterOwnerType(OwnerType.Project);
            OwnerType.RegisterOwnerType(OwnerType.Warehouse);
            OwnerType.RegisterOwnerType(OwnerType.ArticleConditionProperty);
            OwnerType.RegisterOwnerType(OwnerType.PersonAddressRelation);
            OwnerType.RegisterOwnerType(OwnerType.PersonContactRelation);
            OwnerType.RegisterOwnerType(OwnerType.PersonDefaultAddress);
            OwnerType.RegisterOwnerType(OwnerType.RentalScale);
            OwnerType.RegisterOwnerType(OwnerType.Property);
            OwnerType.RegisterOwnerType(OwnerType.DeviceCheckTemplate);
            OwnerType.RegisterOwnerType(OwnerType.DeviceCheckTemplateProperty);
            OwnerType.RegisterOwnerType(OwnerType.DeviceCheckProtocol);
            OwnerType.RegisterOwnerType(OwnerType.SpecialPrice);
            OwnerType.RegisterOwnerType(OwnerType.BarcodeArticle);
            OwnerType.RegisterOwnerType(OwnerType.Rapport);
            OwnerType.RegisterOwnerType(OwnerType.ArticleReference);
            OwnerType.RegisterOwnerType(OwnerType.Dashboard);
            OwnerType.RegisterOwnerType(OwnerType.Language);
            OwnerType.RegisterOwnerType(OwnerType.ProcessExport);
            OwnerType.RegisterOwnerType(OwnerType.TransportProcess);
            OwnerType.RegisterOwnerType(OwnerType.TransportShipment);
            OwnerType.RegisterOwnerType(OwnerType.TransportPackage);
            OwnerType.RegisterOwnerType(OwnerType.TransportExportSettingsTemplate);
            // PositionWorkUnit carries the same ForType as ProcessExport, which is registered five
            // calls earlier, so GetTypeForObject on a ProcessExportConfiguration object returns
            // ProcessExport and never PositionWorkUnit; swapping these two registrations would
            // swap that result.
            OwnerType.RegisterOwnerType(OwnerType.PositionWorkUnit);
            OwnerType.RegisterOwnerType(OwnerType.ArticleRibbon);
            OwnerType.RegisterOwnerType(OwnerType.ProcessRibbon);
            OwnerType.RegisterOwnerType(OwnerType.SupplierRibbon);
            OwnerType.RegisterOwnerType(OwnerType.CustomerRibbon);
            OwnerType.RegisterOwnerType(OwnerType.WarehouseUserControlEntry);
            OwnerType.RegisterOwnerType(OwnerType.TransportPosition);
            OwnerType.RegisterOwnerType(OwnerType.TimeRequest);
            OwnerType.RegisterOwnerType(OwnerType.SharepointExport);
            OwnerType.RegisterOwnerType(OwnerType.SharepointImport);
            OwnerType.RegisterOwnerType(OwnerType.PositionHandler);
            OwnerType.RegisterOwnerType(OwnerType.BookEntry);
            OwnerType.RegisterOwnerType(OwnerType.ProcessPositionCollisionHelper);
            OwnerType.RegisterOwnerType(OwnerType.DisposalHandler);
            OwnerType.RegisterOwnerType(OwnerType.PositionSubGroup);
            OwnerType.RegisterOwnerType(OwnerType.TimeTracking);
            OwnerType.RegisterOwnerType(OwnerType.Contract);
            OwnerType.RegisterOwnerType(OwnerType.ControllingLiquidityViewModel);
            OwnerType.RegisterOwnerType(OwnerType.AvailabilityGroup);
            OwnerType.RegisterOwnerType(OwnerType.ArticleAlternative);
            OwnerType.RegisterOwnerType(OwnerType.Resources);
            OwnerType.RegisterOwnerType(OwnerType.ArticleSummary);
            OwnerType.RegisterOwnerType(OwnerType.DeviceMovement);
            OwnerType.RegisterOwnerType(OwnerType.OpenPayment);
            OwnerType.RegisterOwnerType(OwnerType.Mail);
            OwnerType.RegisterOwnerType(OwnerType.ServiceModelErrorSolution);
            OwnerType.RegisterOwnerType(OwnerType.Client);
            OwnerType.RegisterOwnerType(OwnerType.PersonClient);
            OwnerType.RegisterOwnerType(OwnerType.Tour);
            OwnerType.RegisterOwnerType(OwnerType.TourDestination);
            OwnerType.RegisterOwnerType(OwnerType.ProcessConvertToDeliveryNoteHandler);
            OwnerType.RegisterOwnerType(OwnerType.WebShopImage);
            OwnerType.RegisterOwnerType(OwnerType.WebShopGroup);
            OwnerType.RegisterOwnerType(OwnerType.DocumentReference);
            OwnerType.RegisterOwnerType(OwnerType.Department);
            OwnerType.RegisterOwnerType(OwnerType.ProcessProject);
            OwnerType.RegisterOwnerType(OwnerType.ProcessProjectRibbon);
            OwnerType.RegisterOwnerType(OwnerType.ProcessProjectProcessesGroup);
            OwnerType.RegisterOwnerType(OwnerType.ArticleSummaryClientOverride);
            OwnerType.RegisterOwnerType(OwnerType.SqlStatement);
            OwnerType.RegisterOwnerType(OwnerType.ScheduledTaskRibbon);
            OwnerType.RegisterOwnerType(OwnerType.InventoryHandler);
            OwnerType.RegisterOwnerType(OwnerType.PersonStatus);
            OwnerType.RegisterOwnerType(OwnerType.CockpitArticle);
            OwnerType.RegisterOwnerType(OwnerType.DownPayment);
            OwnerType.RegisterOwnerType(OwnerType.GenericTextVariable);
            OwnerType.RegisterOwnerType(OwnerType.MenuItem);
            OwnerType.RegisterOwnerType(OwnerType.ArticleLocationProtocol);
            OwnerType.RegisterOwnerType(OwnerType.ArticleLocationProtocolEntry);
            OwnerType.RegisterOwnerType(OwnerType.BelvidorConnection);
            OwnerType.RegisterOwnerType(OwnerType.DunningSetting);
        }

        public static List<OwnerType> GetTypes()
        {
            // With no filter the registry list itself is returned, not a copy, so adding to or
            // removing from the result changes the registry for every caller; once any filter
            // runs, the result is a freshly built list.
            List<OwnerType> list = OwnerType._types;
            if (OwnerType.Filter != null)
            {
                // Filter may be a multicast delegate built with +=. Invoking it directly would
                // yield only the last delegate's result, so each delegate in the invocation list
                // is applied as its own Where pass and an entry survives only if every delegate
                // returns true. Example: with one delegate rejecting Person and another rejecting
                // Crew, neither appears in the result, and the remaining entries keep registration
                // order.
                foreach (Func<OwnerType, bool> filter in OwnerType.Filter.GetInvocationList())
                    list = list.Where<OwnerType>(filter).ToList<OwnerType>();
            }
            return list;
        }

        /// <summary>
        /// Starts from the registered entries whose TemplateOwner flag is set, keeping registration
        /// order, then narrows them with the same per-delegate filtering as GetTypes; the result is
        /// always a new list. Template owners that are never registered, such as DeliveryNote,
        /// Invoice and InvoiceOffer, are not returned even though their flag is true.
        /// </summary>
        public static List<OwnerType> GetTemplateOwnerTypes(Configuration configuration)
        {
            List<OwnerType> list = new List<OwnerType>();
            list = OwnerType._types.Where<OwnerType>(ot => ot.TemplateOwner).ToList<OwnerType>();
            if (OwnerType.Filter != null)
            {
                foreach (Func<OwnerType, bool> filter in OwnerType.Filter.GetInvocationList())
                    list = list.Where<OwnerType>(filter).ToList<OwnerType>();
            }
            return list;
        }

        /// <summary>
        /// Builds a new list from fixed fields, independent of registration and of Filter, so it
        /// works before SetupOwnerTypes has run and still includes entries a filter hides. Order is
        /// fixed: with includeArticleSummaries false the result is ArticleInstance, ProcessProject,
        /// Process, Person, four items; with true, ArticleSummary is inserted second, giving five.
        /// </summary>
        public static List<OwnerType> GetRequiredDocumentOwnerTypes(bool includeArticleSummaries)
        {
            List<OwnerType> list = new List<OwnerType>();
            list.Add(OwnerType.ArticleInstance);
            if (includeArticleSummaries)
                list.Add(OwnerType.ArticleSummary);
            list.Add(OwnerType.ProcessProject);
            list.Add(OwnerType.Process);
            list.Add(OwnerType.Person);
            return list;
        }

        /// <summary>
        /// Linear scan over GetTypes, so Filter applies and a filtered-out entry is reported as
        /// null rather than raising an error. Among the registered entries the numbers run 0 to 18,
        /// 20 to 119 and 130 to 136, so GetType(19) and GetType(125) both return null. Nothing here
        /// enforces unique numbers; on a clash the break stops at the earliest registered entry.
        /// </summary>
        public static OwnerType GetType(int numericValue)
        {
            OwnerType ownerType = null;
            List<OwnerType> types = OwnerType.GetTypes();
            for (int index = 0; index < types.Count; ++index)
            {
                if (types[index].NumericValue == numericValue)
                {
                    ownerType = types[index];
                    break;
                }
            }
            return ownerType;
        }

        /// <summary>
        /// Exact, case-sensitive match on Value through string equality, again over the filtered
        /// list. Keys are not uniformly upper case: Process is "PROCESS" but Language is "Language"
        /// and TransportProcess is "TransportProcess", so GetType("LANGUAGE") returns null. A null
        /// argument matches only an entry whose Value is null, and every registered entry has a
        /// Value.
        /// </summary>
        public static OwnerType GetType(string value)
        {
            OwnerType ownerType = null;
            List<OwnerType> types = OwnerType.GetTypes();
            for (int index = 0; index < types.Count; ++index)
            {
                if (types[index].Value == value)
                {
                    ownerType = types[index];
                    break;
                }
            }
            return ownerType;
        }

        /// <summary>
        /// String key matched by GetType(string). It has a public setter, so assigning it on one of
        /// the shared instances changes what that lookup finds for every caller.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Appends the instance to the end of the shared list, after everything SetupOwnerTypes
        /// added if that already ran. No duplicate or key-clash check is made, so an entry reusing
        /// an existing NumericValue or Value is shadowed by the earlier one in GetType. Every
        /// lookup reads members of each element, so the argument must not be null or later scans
        /// throw a NullReferenceException.
        /// </summary>
        public static void RegisterOwnerType(OwnerType type)
        {
            OwnerType._types.Add(type);
        }

        /// <summary>
        /// List.Remove drops only the first element equal to the argument and reports nothing when
        /// none is found, so an entry registered twice is still present once afterwards. Removal
        /// also takes the entry out of GetTypeForObject, which then returns Undefined for objects
        /// of its ForType unless another registered entry shares that type.
        /// </summary>
        public static void UnregisterOwnerType(OwnerType type)
        {
            OwnerType._types.Remove(type);
        }

        /// <summary>
        /// Maps an object to the first registered entry whose ForType is exactly its runtime type;
        /// a subclass is not matched to its base type's entry. The registry is read directly, so
        /// Filter is not applied and an entry hidden from GetTypes can still be returned here.
        /// Example: a PacklistExportable object resolves to PackList, while an object of a class
        /// derived from PacklistExportable resolves to Undefined.
        /// </summary>
        public static OwnerType GetTypeForObject(Configuration configuration, object obj, bool checkForDerivedProcess = false)
        {
            // obj must not be null, since calling GetType on a null reference throws a
            // NullReferenceException before any lookup happens.
            Type objType = obj.GetType();
            // Only one level is checked: a class whose direct base is Process is treated as
            // Process, but a class two steps below keeps its own type. The remap runs whenever the
            // flag is set and the base matches, even when the subclass has its own registered
            // entry, so that entry is bypassed and Process is returned instead.
            if (checkForDerivedProcess && objType.BaseType == typeof(IxriNo.DataWarehouse.Models.Storable.Process))
                objType = typeof(IxriNo.DataWarehouse.Models.Storable.Process);
            // Entries with a null ForType never match here because objType is never null; they can
            // be found only through the two GetType overloads.
            OwnerType ownerType = OwnerType._types.FirstOrDefault<OwnerType>(t => t.ForType == objType);
            // Without a match, including every call made before SetupOwnerTypes has run, the
            // result is Undefined rather than null, so callers always receive an instance.
            if (ownerType == null)
                ownerType = OwnerType.Undefined;
            // Letter shares Process's ForType, so if it were registered and found first this
            // reference check replaces it; whichever order they are in, callers never receive
            // Letter from this method.
            if (object.ReferenceEquals(ownerType, OwnerType.Letter))
                ownerType = OwnerType.Process;
            return ownerType;
        }

        /// <summary>
        /// Backing field for TemplateOwner, set by the object initializers below or by the
        /// constructor's templateOwner argument; GetTemplateOwnerTypes selects entries on it.
        /// </summary>
        private bool _templateOwner;

        public bool TemplateOwner
        {
            get
            {
                return this._templateOwner;
            }
        }

        /// <summary>
        /// The runtime type GetTypeForObject compares with ==; null for entries tied to no class,
        /// such as the ribbon, handler and dashboard entries, which therefore cannot be reached by
        /// object lookup.
        /// </summary>
        private System.Type _forType;

        public System.Type ForType
        {
            get
            {
                return this._forType;
            }
        }

        /// <summary>
        /// Defaults to true, and the public constructor has no parameter for it, so every entry
        /// created through that constructor keeps true. In this file only object initializers
        /// switch it off: EmploymentWeek, StatisticGraph, ComparisonArticleCount, Serial, Report
        /// and Expenditure.
        /// </summary>
        private bool _enableColumnSelection = true;

        public bool EnableColumnSelection
        {
            get
            {
                return this._enableColumnSelection;
            }
        }

        /// <summary>
        /// Defaults to false and is set either by object initializers or by the constructor's final
        /// argument; outside code can only read it through the property below.
        /// </summary>
        private bool _enableUserInterfaceRestriction;

        public bool EnableUserInterfaceRestriction
        {
            get
            {
                return this._enableUserInterfaceRestriction;
            }
        }

        /// <summary>
        /// Used by the object-initializer definitions below, which set private fields directly. An
        /// instance built this way without a Value or NumericValue keeps null and 0, so if it were
        /// registered ahead of Undefined, GetType(0) would return it instead.
        /// </summary>
        public OwnerType()
        {
        }

        /// <summary>
        /// Sets every field except _enableColumnSelection, which stays at its default of true.
        /// forType may be null and both flags default to false, so only the string key, the number
        /// and the display name must be given.
        /// </summary>
        public OwnerType(
          string value,
          int numericValue,
          string displayName,
          Type forType = null,
          bool templateOwner = false,
          bool enableUserInterfaceRestriction = false)
        {
            // Value, NumericValue and DisplayName are plain settable members, so these assignments
            // can be overwritten later; the three private fields cannot be changed from outside
            // the class.
            this.Value = value;
            this.NumericValue = numericValue;
            this.DisplayName = displayName;
            this._forType = forType;
            this._templateOwner = templateOwner;
            this._enableUserInterfaceRestriction = enableUserInterfaceRestriction;
        }

        /// <summary>
        /// Orders by the ToString text of both instances through string.CompareTo, which follows
        /// the current culture's comparison rules, so a sorted list can come out differently under
        /// different cultures. A null or non-OwnerType argument returns 0, meaning it is treated as
        /// equal rather than rejected.
        /// </summary>
        public int CompareTo(object obj)
        {
            OwnerType ownerType = obj as OwnerType;
            return ownerType == null ? 0 : this.ToString().CompareTo(ownerType.ToString());
        }

        #region OwnerType definitions

        /// <summary>
        /// Uses the defaults of the parameterless constructor: no ForType, no template ownership,
        /// column selection on, interface restriction off. Every DisplayName in this region calls
        /// Configuration.Instance while the class is being initialized, so the configuration and
        /// its translation collection must exist before any OwnerType member is first touched, and
        /// the names hold the translations available at that moment.
        /// </summary>
        public static OwnerType Undefined = new OwnerType()
        {
            Value = "UNDEFINED",
            NumericValue = 0,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined")
        };

        /// <summary>
        /// Display text comes from the key "Article", not from the field name; wherever a key
        /// differs from the name, that exact key is what the translation collection has to contain.
        /// </summary>
        public static OwnerType ArticleInstance = new OwnerType()
        {
            Value = "ARTICLEINSTANCE",
            NumericValue = 1,
            _forType = typeof(ArticleInstance),
            _templateOwner = true,
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Article")
        };

        /// <summary>
        /// Only the keys and ForType are set, so Supply is not a template owner, keeps column
        /// selection on and leaves interface restriction off.
        /// </summary>
        public static OwnerType Supply = new OwnerType()
        {
            Value = "SUPPLY",
            NumericValue = 2,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Supply),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Supply")
        };

        /// <summary>
        /// GetTypeForObject returns this entry by three routes: an object of exactly Process, a
        /// direct subclass when checkForDerivedProcess is true, and any hit on Letter, which is
        /// swapped for it.
        /// </summary>
        public static OwnerType Process = new OwnerType()
        {
            Value = "PROCESS",
            NumericValue = 3,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Process),
            _templateOwner = true,
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Process")
        };

        /// <summary>
        /// Returned by GetRequiredDocumentOwnerTypes whether registered or not. Its ForType is
        /// Person, so only objects of exactly that class map here.
        /// </summary>
        public static OwnerType Person = new OwnerType()
        {
            Value = "PERSON",
            NumericValue = 4,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Person),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Person")
        };

        public static OwnerType Customer = new OwnerType()
        {
            Value = "CUSTOMER",
            NumericValue = 5,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Customer),
            _templateOwner = true,
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Customer")
        };

        /// <summary>
        /// Declared between the entries numbered 5 and 6 but numbered 18: NumericValue, not
        /// position in the file or in the registry, is the integer key, and numbers need not follow
        /// declaration order.
        /// </summary>
        public static OwnerType EmploymentWeek = new OwnerType()
        {
            Value = "EMPLOYMENTWEEK",
            NumericValue = 18,
            _forType = typeof(EmploymentDataRow),
            _templateOwner = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("EmploymentWeek"),
            _enableColumnSelection = false
        };

        /// <summary>
        /// Never passed to RegisterOwnerType in this file, so GetType(19) and GetType("LETTER")
        /// return null while the field stays available for direct use.
        /// </summary>
        [Obsolete("Process benutzen")]
        public static OwnerType Letter = new OwnerType()
        {
            Value = "LETTER",
            NumericValue = 19,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Process),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Letter")
        };

        public static OwnerType Supplier = new OwnerType()
        {
            Value = "SUPPLIER",
            NumericValue = 6,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Supplier),
            _templateOwner = true,
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Supplier")
        };

        public static OwnerType Crew = new OwnerType()
        {
            Value = "CREW",
            NumericValue = 7,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Crew),
            _templateOwner = true,
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Crew")
        };

        /// <summary>
        /// ForType is PersonUser, so objects of that class resolve to User and not to Person,
        /// whatever the inheritance between the two, because GetTypeForObject matches types
        /// exactly.
        /// </summary>
        public static OwnerType User = new OwnerType()
        {
            Value = "USER",
            NumericValue = 15,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.PersonUser),
            _templateOwner = true,
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("User")
        };

        /// <summary>
        /// Interface restriction is on but template ownership is off, so Position is absent from
        /// GetTemplateOwnerTypes.
        /// </summary>
        public static OwnerType Position = new OwnerType()
        {
            Value = "POSITION",
            NumericValue = 8,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Position),
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Position")
        };

        /// <summary>
        /// No ForType is set, so this entry is reachable only through GetType or GetTypes; column
        /// selection is turned off.
        /// </summary>
        public static OwnerType StatisticGraph = new OwnerType()
        {
            Value = "STATISTICGRAPH",
            NumericValue = 16,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("StatisticGraph"),
            _enableColumnSelection = false
        };

        /// <summary>
        /// Unlike StatisticGraph, column selection stays at its default of true; it has no ForType
        /// either.
        /// </summary>
        public static OwnerType StatisticTable = new OwnerType()
        {
            Value = "STATISTICTABLE",
            NumericValue = 17,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("StatisticTable")
        };

        public static OwnerType Transport = new OwnerType()
        {
            Value = "TRANSPORT",
            NumericValue = 9,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Transport),
            _templateOwner = true,
            _enableUserInterfaceRestriction = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Transport")
        };

        public static OwnerType WarehouseStoragePlace = new OwnerType()
        {
            Value = "WAREHOUSESTORAGEPLACE",
            NumericValue = 11,
            _templateOwner = true,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.WarehouseStoragePlace),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("WarehouseStoragePlace")
        };


        public static OwnerType InventoryArticle = new OwnerType()
        {
            Value = "INVENTORYARTICLE",
            NumericValue = 12,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.InventoryArticle),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("InventoryArticle")
        };

        public static OwnerType Inventory = new OwnerType()
        {
            Value = "INVENTORY",
            NumericValue = 20,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Inventory),
            _templateOwner = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Inventory")
        };

        public static OwnerType PacklistArticle = new OwnerType()
        {
            Value = "PACKLISTARTICLE",
            NumericValue = 13,
            _forType = typeof(PacklistArticle),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PacklistArticle")
        };

        /// <summary>
        /// Template owner with column selection turned off, so it appears in GetTemplateOwnerTypes
        /// while EnableColumnSelection reports false.
        /// </summary>
        public static OwnerType ComparisonArticleCount = new OwnerType()
        {
            Value = "COMPARISONARTICLECOUNT",
            NumericValue = 21,
            _forType = typeof(ComparisonArticleCount),
            _templateOwner = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ComparisonArticleCount"),
            _enableColumnSelection = false
        };

        /// <summary>
        /// The translation key is "SerialNumber" while Value stays "SERIAL"; the two are
        /// independent, so changing one has no effect on lookups by the other.
        /// </summary>
        public static OwnerType Serial = new OwnerType()
        {
            Value = "SERIAL",
            NumericValue = 22,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Serial),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("SerialNumber"),
            _enableColumnSelection = false
        };

        /// <summary>
        /// Although its ForType is Template, this entry is not itself a template owner and does not
        /// appear in GetTemplateOwnerTypes.
        /// </summary>
        public static OwnerType Template = new OwnerType()
        {
            Value = "TEMPLATE",
            NumericValue = 10,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Template),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Template")
        };

        public static OwnerType Settings = new OwnerType()
        {
            Value = "SETTINGS",
            NumericValue = 14,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Settings),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Settings")
        };

        public static OwnerType Report = new OwnerType()
        {
            Value = "REPORT",
            NumericValue = 23,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Report),
            _templateOwner = true,
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Report"),
            _enableColumnSelection = false
        };

        public static OwnerType Expenditure = new OwnerType()
        {
            Value = "EXPENDITURE",
            NumericValue = 24,
            _forType = typeof(IxriNo.DataWarehouse.Models.Storable.Expenditure),
            DisplayName = IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Expenditure"),
            _enableColumnSelection = false
        };

        /// <summary>
        /// From here entries use the positional constructor with arguments Value, NumericValue,
        /// display name, ForType, TemplateOwner and EnableUserInterfaceRestriction, and column
        /// selection stays on for all of them. nameof yields the member name as a string, so
        /// renaming a field through refactoring also renames its translation key.
        /// </summary>
        public static OwnerType Assignment = new OwnerType("ASSIGNMENT", 25, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Assignment)), typeof(IxriNo.DataWarehouse.Models.Storable.Assignment), false, false);
        public static OwnerType ZipCode = new OwnerType("ZIPCODE", 26, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ZipCode)), typeof(IxriNo.DataWarehouse.Models.Storable.ZipCode), false, false);
        /// <summary>
        /// ForType is PacklistExportable rather than a storable class, the translation key is
        /// "PackingList", and it is one of the template owners.
        /// </summary>
        public static OwnerType PackList = new OwnerType("PACKLIST", 27, Configuration.Instance.TranslationCollection.GetTranslation("PackingList"), typeof(PacklistExportable), true, false);
        public static OwnerType ArticleCondition = new OwnerType("ARTICLECONDITION", 28, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleCondition)), typeof(IxriNo.DataWarehouse.Models.Storable.ArticleCondition), false, false);
        public static OwnerType WarehouseArticle = new OwnerType("WAREHOUSEARTICLE", 29, Configuration.Instance.TranslationCollection.GetTranslation(nameof(WarehouseArticle)), typeof(IxriNo.DataWarehouse.Models.Storable.WarehouseArticle), false, false);
        public static OwnerType Notice = new OwnerType("NOTICE", 30, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Notice)), typeof(IxriNo.DataWarehouse.Models.Storable.Notice), false, false);
        public static OwnerType Document = new OwnerType("DOCUMENT", 31, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Document)), typeof(IxriNo.DataWarehouse.Models.Storable.Document), false, false);
        public static OwnerType CrewSkill = new OwnerType("CREWSKILL", 32, Configuration.Instance.TranslationCollection.GetTranslation(nameof(CrewSkill)), typeof(IxriNo.DataWarehouse.Models.Storable.CrewSkill), false, false);
        public static OwnerType PersonGroup = new OwnerType("PERSONGROUP", 33, Configuration.Instance.TranslationCollection.GetTranslation(nameof(PersonGroup)), typeof(IxriNo.DataWarehouse.Models.Storable.PersonGroup), false, false);
        public static OwnerType Salutation = new OwnerType("SALUTATION", 34, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Salutation)), typeof(IxriNo.DataWarehouse.Models.Storable.Salutation), false, false);
        public static OwnerType Tax = new OwnerType("TAX", 35, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Tax)), typeof(IxriNo.DataWarehouse.Models.Storable.Tax), false, false);
        public static OwnerType HireStatus = new OwnerType("HIRESTATUS", 36, Configuration.Instance.TranslationCollection.GetTranslation(nameof(HireStatus)), typeof(IxriNo.DataWarehouse.Models.Storable.HireStatus), false, false);
        public static OwnerType ProcessPayment = new OwnerType("PROCESSPAYMENT", 37, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProcessPayment)), typeof(IxriNo.DataWarehouse.Models.Storable.ProcessPayment), false, false);
        public static OwnerType BulkPrice = new OwnerType("BULKPRICE", 38, Configuration.Instance.TranslationCollection.GetTranslation(nameof(BulkPrice)), typeof(IxriNo.DataWarehouse.Models.Storable.BulkPrice), false, false);
        public static OwnerType TimetableEntry = new OwnerType("TIMETABLEENTRY", 39, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TimetableEntry)), typeof(IxriNo.DataWarehouse.Models.Storable.TimetableEntry), false, false);
        /// <summary>
        /// The translation key is the upper-case "REMINDER", unlike the mixed-case nameof keys
        /// around it, so the lookup depends on that exact key.
        /// </summary>
        public static OwnerType Reminder = new OwnerType("REMINDER", 40, Configuration.Instance.TranslationCollection.GetTranslation("REMINDER"), typeof(IxriNo.DataWarehouse.Models.Storable.Reminder), false, false);
        public static OwnerType BankAccount = new OwnerType("BANKACCOUNT", 41, Configuration.Instance.TranslationCollection.GetTranslation(nameof(BankAccount)), typeof(IxriNo.DataWarehouse.Models.Storable.BankAccount), false, false);
        public static OwnerType DriverLicence = new OwnerType("DRIVERLICENCE", 42, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DriverLicence)), typeof(IxriNo.DataWarehouse.Models.Storable.DriverLicence), false, false);
        public static OwnerType TransportType = new OwnerType("TRANSPORTTYPE", 43, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TransportType)), typeof(IxriNo.DataWarehouse.Models.Storable.TransportType), false, false);
        public static OwnerType Shipping = new OwnerType("SHIPPING", 44, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Shipping)), typeof(IxriNo.DataWarehouse.Models.Storable.Shipping), false, false);
        public static OwnerType Payment = new OwnerType("PAYMENT", 45, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Payment)), typeof(IxriNo.DataWarehouse.Models.Storable.Payment), false, false);
        public static OwnerType Terms = new OwnerType("TERMS", 46, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Terms)), typeof(IxriNo.DataWarehouse.Models.Storable.Terms), false, false);
        public static OwnerType Title = new OwnerType("TITLE", 47, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Title)), typeof(IxriNo.DataWarehouse.Models.Storable.Title), false, false);
        public static OwnerType TextBlock = new OwnerType("TEXTBLOCK", 48, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TextBlock)), typeof(IxriNo.DataWarehouse.Models.Storable.TextBlock), false, false);
        public static OwnerType ArticleGroup = new OwnerType("ARTICLEGROUP", 49, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleGroup)), typeof(IxriNo.DataWarehouse.Models.Storable.ArticleGroup), false, false);
        public static OwnerType ProductionType = new OwnerType("PRODUCTIONTYPE", 50, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProductionType)), typeof(IxriNo.DataWarehouse.Models.Storable.ProductionType), false, false);
        public static OwnerType Depreciation = new OwnerType("DEPRECIATION", 51, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Depreciation)), typeof(IxriNo.DataWarehouse.Models.Storable.Depreciation), false, false);
        public static OwnerType Account = new OwnerType("ACCOUNT", 52, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Account)), typeof(IxriNo.DataWarehouse.Models.Storable.Account), false, false);
        public static OwnerType DayFactor = new OwnerType("DAYFACTOR", 53, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DayFactor)), typeof(IxriNo.DataWarehouse.Models.Storable.DayFactor), false, false);
        public static OwnerType Project = new OwnerType("PROJECT", 54, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Project)), typeof(IxriNo.DataWarehouse.Models.Storable.Project), false, false);
        public static OwnerType Warehouse = new OwnerType("WAREHOUSE", 55, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Warehouse)), typeof(IxriNo.DataWarehouse.Models.Storable.Warehouse), false, false);
        public static OwnerType ArticleConditionProperty = new OwnerType("ARTICLECONDITIONPROPERTY", 56, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleConditionProperty)), typeof(IxriNo.DataWarehouse.Models.Storable.ArticleConditionProperty), false, false);
        public static OwnerType PersonAddressRelation = new OwnerType("PERSONADDRESSRELATION", 57, Configuration.Instance.TranslationCollection.GetTranslation(nameof(PersonAddressRelation)), typeof(IxriNo.DataWarehouse.Models.Storable.PersonAddressRelation), false, false);
        /// <summary>
        /// Unlike its neighbours in this run, turns interface restriction on while staying out of
        /// the template owners.
        /// </summary>
        public static OwnerType PersonContactRelation = new OwnerType("PERSONCONTACTRELATION", 58, Configuration.Instance.TranslationCollection.GetTranslation(nameof(PersonContactRelation)), typeof(IxriNo.DataWarehouse.Models.Storable.PersonContactRelation), false, true);
        public static OwnerType PersonDefaultAddress = new OwnerType("PERSONDEFAULTADDRESS", 59, Configuration.Instance.TranslationCollection.GetTranslation(nameof(PersonDefaultAddress)), typeof(IxriNo.DataWarehouse.Models.Storable.PersonDefaultAddress), false, false);
        public static OwnerType RentalScale = new OwnerType("RENTALSCALE", 60, Configuration.Instance.TranslationCollection.GetTranslation(nameof(RentalScale)), typeof(IxriNo.DataWarehouse.Models.Storable.RentalScale), false, false);
        public static OwnerType Property = new OwnerType("PROPERTY", 61, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Property)), typeof(IxriNo.DataWarehouse.Models.Storable.Generic.Property), false, false);
        public static OwnerType DeviceCheckTemplate = new OwnerType("DEVICECHECKTEMPLATE", 62, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DeviceCheckTemplate)), typeof(IxriNo.DataWarehouse.Models.Storable.DeviceCheckTemplate), false, false);
        public static OwnerType DeviceCheckTemplateProperty = new OwnerType("DEVICECHECKTEMPLATEPROPERTY", 63, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DeviceCheckTemplateProperty)), typeof(IxriNo.DataWarehouse.Models.Storable.DeviceCheckTemplateProperty), false, false);
        /// <summary>
        /// DeviceCheckProtocol, SpecialPrice, BarcodeArticle and Rapport are template owners and so
        /// appear in GetTemplateOwnerTypes; Rapport maps to RapportExportable objects rather than
        /// to a storable class.
        /// </summary>
        public static OwnerType DeviceCheckProtocol = new OwnerType("DEVICECHECKPROTOCOL", 64, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DeviceCheckProtocol)), typeof(IxriNo.DataWarehouse.Models.Storable.DeviceCheckProtocol), true, false);
        public static OwnerType SpecialPrice = new OwnerType("SPECIALPRICE", 65, Configuration.Instance.TranslationCollection.GetTranslation(nameof(SpecialPrice)), typeof(IxriNo.DataWarehouse.Models.Storable.SpecialPrice), true, false);
        public static OwnerType BarcodeArticle = new OwnerType("BARCODEARTICLE", 66, Configuration.Instance.TranslationCollection.GetTranslation(nameof(BarcodeArticle)), typeof(BarcodeArticle), true, false);
        public static OwnerType Rapport = new OwnerType("RAPPORT", 67, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Rapport)), typeof(RapportExportable), true, false);
        public static OwnerType ArticleReference = new OwnerType("ARTICLEREFERENCE", 68, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleReference)), typeof(IxriNo.DataWarehouse.Models.Storable.ArticleReference), false, false);
        /// <summary>
        /// Passes null for ForType, like the ribbon, handler and menu entries below, so
        /// GetTypeForObject never returns it and only the two GetType overloads reach it.
        /// </summary>
        public static OwnerType Dashboard = new OwnerType("DASHBOARD", 69, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Dashboard)), null, false, true);
        /// <summary>
        /// Value is the mixed-case "Language" from nameof, so GetType(string) needs that exact
        /// spelling; ForType is TranslationCollection, so a translation collection object resolves
        /// to this entry.
        /// </summary>
        public static OwnerType Language = new OwnerType(nameof(Language), 70, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Language)), typeof(IxriNo.DataWarehouse.Models.Translation.TranslationCollection), false, false);
        public static OwnerType ProcessExport = new OwnerType(nameof(ProcessExport), 71, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProcessExport)), typeof(ProcessExportConfiguration), false, false);

        public static OwnerType TransportProcess = new OwnerType(nameof(TransportProcess), 72, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TransportProcess)), typeof(IxriNo.DataWarehouse.Models.Storable.TransportProcess), true, false);
        public static OwnerType TransportShipment = new OwnerType(nameof(TransportShipment), 73, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TransportShipment)), typeof(IxriNo.DataWarehouse.Models.Storable.TransportShipment), false, false);
        public static OwnerType TransportPackage = new OwnerType(nameof(TransportPackage), 74, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TransportPackage)), typeof(IxriNo.DataWarehouse.Models.Storable.TransportPackage), true, false);
        public static OwnerType TransportExportSettingsTemplate = new OwnerType(nameof(TransportExportSettingsTemplate), 75, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TransportExportSettingsTemplate)), typeof(IxriNo.DataWarehouse.Models.Storable.TransportExportSettingsTemplate), true, false);

        /// <summary>
        /// Shares ForType ProcessExportConfiguration with ProcessExport; only registration order
        /// decides which of the two an object lookup returns.
        /// </summary>
        public static OwnerType PositionWorkUnit = new OwnerType(nameof(PositionWorkUnit), 76,
            Configuration.Instance.TranslationCollection.GetTranslation(nameof(PositionWorkUnit)),
            typeof(ProcessExportConfiguration), false, false);
        /// <summary>
        /// The four ribbon entries from here share one pattern: no ForType, not template owners,
        /// interface restriction on.
        /// </summary>
        public static OwnerType ArticleRibbon = new OwnerType(nameof(ArticleRibbon), 77, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleRibbon)), null, false, true);
        public static OwnerType ProcessRibbon = new OwnerType(nameof(ProcessRibbon), 78, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProcessRibbon)), null, false, true);
        public static OwnerType SupplierRibbon = new OwnerType(nameof(SupplierRibbon), 79, Configuration.Instance.TranslationCollection.GetTranslation(nameof(SupplierRibbon)), null, false, true);
        public static OwnerType CustomerRibbon = new OwnerType(nameof(CustomerRibbon), 80, Configuration.Instance.TranslationCollection.GetTranslation(nameof(CustomerRibbon)), null, false, true);
        public static OwnerType WarehouseUserControlEntry = new OwnerType(nameof(WarehouseUserControlEntry), 81, Configuration.Instance.TranslationCollection.GetTranslation(nameof(WarehouseUserControlEntry)), typeof(WarehouseUserControlEntry), true, false);
        public static OwnerType TransportPosition = new OwnerType(nameof(TransportPosition), 82, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TransportPosition)), typeof(IxriNo.DataWarehouse.Models.Storable.TransportPosition), false, false);
        /// <summary>
        /// TimeRequest and the two Sharepoint entries carry no ForType and neither optional flag,
        /// so apart from the default column selection they differ only by their keys and display
        /// names.
        /// </summary>
        public static OwnerType TimeRequest = new OwnerType(nameof(TimeRequest), 83, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TimeRequest)), null, false, false);
        public static OwnerType SharepointExport = new OwnerType(nameof(SharepointExport), 84, Configuration.Instance.TranslationCollection.GetTranslation(nameof(SharepointExport)), null, false, false);
        public static OwnerType SharepointImport = new OwnerType(nameof(SharepointImport), 85, Configuration.Instance.TranslationCollection.GetTranslation(nameof(SharepointImport)), null, false, false);
        public static OwnerType PositionHandler = new OwnerType(nameof(PositionHandler), 86, Configuration.Instance.TranslationCollection.GetTranslation(nameof(PositionHandler)), null, false, true);
        public static OwnerType BookEntry = new OwnerType(nameof(BookEntry), 87, Configuration.Instance.TranslationCollection.GetTranslation(nameof(BookEntry)), typeof(IxriNo.DataWarehouse.Models.Storable.BookEntry), false, false);
        public static OwnerType ProcessPositionCollisionHelper = new OwnerType(nameof(ProcessPositionCollisionHelper), 88, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProcessPositionCollisionHelper)), typeof(ProcessPositionCollisionHelper), false, false);
        public static OwnerType DisposalHandler = new OwnerType(nameof(DisposalHandler), 89, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DisposalHandler)), null, false, true);
        public static OwnerType PositionSubGroup = new OwnerType(nameof(PositionSubGroup), 90, Configuration.Instance.TranslationCollection.GetTranslation(nameof(PositionSubGroup)), null, false, true);
        public static OwnerType TimeTracking = new OwnerType(nameof(TimeTracking), 91, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TimeTracking)), typeof(IxriNo.DataWarehouse.Models.Storable.TimeTracking), true, false);
        public static OwnerType Contract = new OwnerType(nameof(Contract), 92,
            Configuration.Instance.TranslationCollection.GetTranslation(nameof(Contract)),
            typeof(IxriNo.DataWarehouse.Models.Storable.Contract), false, false);
        /// <summary>
        /// Value is written as a literal equal to the member name, so renaming the field leaves the
        /// key unchanged, unlike the nameof entries; ForType is a view-model class.
        /// </summary>
        public static OwnerType ControllingLiquidityViewModel = new OwnerType("ControllingLiquidityViewModel", 93, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ControllingLiquidityViewModel)), typeof(IxriNo.DataWarehouse.Models.ViewModels.ControllingLiquidityViewModel), false, false);
        public static OwnerType AvailabilityGroup = new OwnerType("AVAILABILITYGROUP", 94, Configuration.Instance.TranslationCollection.GetTranslation(nameof(AvailabilityGroup)), typeof(IxriNo.DataWarehouse.Models.Storable.AvailabilityGroup), false, false);
        public static OwnerType ArticleAlternative = new OwnerType("ARTICLEALTERNATIVE", 95, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleAlternative)), typeof(IxriNo.DataWarehouse.Models.Storable.ArticleAlternative), false, false);
        /// <summary>
        /// Both template owner and interface restriction are set; it is also the optional second
        /// entry returned by GetRequiredDocumentOwnerTypes.
        /// </summary>
        public static OwnerType ArticleSummary = new OwnerType("ARTICLESUMMARY", 96, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleSummary)), typeof(IxriNo.DataWarehouse.Models.Storable.ArticleSummary), true, true);
        /// <summary>
        /// The translation key is "Ressources" as written, which differs from the field name and
        /// from Value "RESOURCES".
        /// </summary>
        public static OwnerType Resources = new OwnerType("RESOURCES", 97, Configuration.Instance.TranslationCollection.GetTranslation("Ressources"), null, false, true);
        public static OwnerType DeviceMovement = new OwnerType(nameof(DeviceMovement), 98, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DeviceMovement)), typeof(IxriNo.DataWarehouse.Models.Storable.DeviceMovement), false, false);
        /// <summary>
        /// ForType is ProcessOpenPaymentHelper, so objects of that helper class resolve to this
        /// entry.
        /// </summary>
        public static OwnerType OpenPayment = new OwnerType(nameof(OpenPayment), 99, Configuration.Instance.TranslationCollection.GetTranslation(nameof(OpenPayment)), typeof(ProcessOpenPaymentHelper), false, false);
        public static OwnerType Mail = new OwnerType("MAIL", 100, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Mail)), typeof(IxriNo.DataWarehouse.Models.Storable.Mail),false, false);
        public static OwnerType ServiceModelErrorSolution = new OwnerType("ServiceModelErrorSolution", 101, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ServiceModelErrorSolution)), typeof(IxriNo.DataWarehouse.Models.Storable.ServiceModelErrorSolution), false, false);
        public static OwnerType Client = new OwnerType("CLIENT", 102, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Client)), typeof(IxriNo.DataWarehouse.Models.Storable.Client), false, false);
        public static OwnerType PersonClient = new OwnerType("PERSONCLIENT", 103, Configuration.Instance.TranslationCollection.GetTranslation(nameof(PersonClient)), typeof(PersonClient), false, false);
        public static OwnerType Tour = new OwnerType("TOUR", 104, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Tour)), typeof(IxriNo.DataWarehouse.Models.Storable.Tour), true, false);
        public static OwnerType TourDestination = new OwnerType("TOURDESTINATION", 105, Configuration.Instance.TranslationCollection.GetTranslation(nameof(TourDestination)), typeof(IxriNo.DataWarehouse.Models.Storable.TourDestination), false, false);
        /// <summary>
        /// The translation key "ProcessConvertToDeliveryNote" omits the Handler suffix present in
        /// Value.
        /// </summary>
        public static OwnerType ProcessConvertToDeliveryNoteHandler = new OwnerType("PROCESSCONVERTTODELIVERYNOTEHANDLER", 106, Configuration.Instance.TranslationCollection.GetTranslation("ProcessConvertToDeliveryNote"), null, false, true);
        public static OwnerType WebShopImage = new OwnerType("WEBSHOPIMAGE", 107, Configuration.Instance.TranslationCollection.GetTranslation(nameof(WebShopImage)), null, false, false);
        public static OwnerType WebShopGroup = new OwnerType("WEBSHOPGROUP", 108, Configuration.Instance.TranslationCollection.GetTranslation(nameof(WebShopGroup)), typeof(IxriNo.DataWarehouse.Models.Storable.WebShopGroup), false, false);
        public static OwnerType DocumentReference = new OwnerType("DOCUMENTREFERENCE", 109, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DocumentReference)), typeof(IxriNo.DataWarehouse.Models.Storable.DocumentReference), false, false);
        public static OwnerType Department = new OwnerType(nameof(Department), 110, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Department)),typeof(IxriNo.DataWarehouse.Models.Storable.Department),false, false);
        /// <summary>
        /// Template owner with interface restriction, and always part of
        /// GetRequiredDocumentOwnerTypes.
        /// </summary>
        public static OwnerType ProcessProject = new OwnerType(nameof(ProcessProject), 111, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProcessProject)), typeof(IxriNo.DataWarehouse.Models.Storable.ProcessProject), true, true);
        public static OwnerType ProcessProjectRibbon = new OwnerType(nameof(ProcessProjectRibbon), 112, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProcessProjectRibbon)), null, false, true);
        public static OwnerType ProcessProjectProcessesGroup = new OwnerType(nameof(ProcessProjectProcessesGroup), 113, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ProcessProjectProcessesGroup)), typeof(IxriNo.DataWarehouse.Models.Storable.ProcessProjectProcessesGroup), true, false);
        public static OwnerType ArticleSummaryClientOverride = new OwnerType(nameof(ArticleSummaryClientOverride), 114, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleSummaryClientOverride)), typeof(IxriNo.DataWarehouse.Models.Storable.ArticleSummaryClientOverride), false, false);
        public static OwnerType SqlStatement = new OwnerType(nameof(SqlStatement), 115,Configuration.Instance.TranslationCollection.GetTranslation(nameof(SqlStatement)), typeof(IxriNo.DataWarehouse.Models.Storable.SqlStatement), false, false);
        /// <summary>
        /// Unlike the other ribbon entries, this one has a ForType, ScheduledTask, and leaves
        /// interface restriction off, so ScheduledTask objects resolve to it.
        /// </summary>
        public static OwnerType ScheduledTaskRibbon = new OwnerType("ScheduledTaskRibbon", 116, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ScheduledTaskRibbon)), typeof(IxriNo.DataWarehouse.Models.STM.ScheduledTask), false, false);
        public static OwnerType InventoryHandler = new OwnerType(nameof(InventoryHandler), 117, Configuration.Instance.TranslationCollection.GetTranslation(nameof(InventoryHandler)), null, false, true);
        /// <summary>
        /// nameof(OwnerType.PersonStatus) yields the same key "PersonStatus" as the unqualified
        /// form used elsewhere.
        /// </summary>
        public static OwnerType PersonStatus = new OwnerType(nameof(PersonStatus), 118, Configuration.Instance.TranslationCollection.GetTranslation(nameof(OwnerType.PersonStatus)), null, false, false);
        public static OwnerType DownPayment = new OwnerType(nameof(DownPayment), 119, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DownPayment)), typeof(IxriNo.DataWarehouse.Models.Storable.DownPayment), false, false);
        /// <summary>
        /// Numbered 130 although declared after DownPayment at 119; numbers 120 to 129 belong to no
        /// entry in this file, so GetType with any of them returns null.
        /// </summary>
        public static OwnerType CockpitArticle = new OwnerType(nameof(CockpitArticle), 130, Configuration.Instance.TranslationCollection.GetTranslation(nameof(CockpitArticle)), typeof(CockpitArticle), false, false);

        public static OwnerType GenericTextVariable= new OwnerType(nameof(GenericTextVariable), 131,  Configuration.Instance.TranslationCollection.GetTranslation(nameof(GenericTextVariable)), typeof(IxriNo.DataWarehouse.Models.Storable.GenericTextVariable), false, false);

        public static OwnerType MenuItem = new OwnerType(nameof(MenuItem), 132, Configuration.Instance.TranslationCollection.GetTranslation(nameof(MenuItem)), null, false, true);
        public static OwnerType ArticleLocationProtocol = new OwnerType(nameof(ArticleLocationProtocol), 133, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleLocationProtocol)), typeof(ArticleLocationProtocol), true, true);
        public static OwnerType ArticleLocationProtocolEntry = new OwnerType(nameof(ArticleLocationProtocolEntry), 134, Configuration.Instance.TranslationCollection.GetTranslation(nameof(ArticleLocationProtocolEntry)), typeof(ArticleLocationProtocolEntry), true, true);
        public static OwnerType BelvidorConnection = new OwnerType(nameof(BelvidorConnection), 135, Configuration.Instance.TranslationCollection.GetTranslation(nameof(BelvidorConnection)), typeof(IxriNo.DataWarehouse.Models.Storable.BelvidorConnection), false, false);
        /// <summary>
        /// ForType is Dunning, so a Dunning object resolves to this entry, whose Value is
        /// "DunningSetting".
        /// </summary>
        public static OwnerType DunningSetting = new OwnerType(nameof(DunningSetting), 136, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DunningSetting)), typeof(IxriNo.DataWarehouse.Models.Storable.Dunning), false, false);
        /// <summary>
        /// Owners of print templates made for one kind of process document; they are not
        /// registered, so GetType never returns them.
        /// </summary>
        public static OwnerType DeliveryNote = new OwnerType("DELIVERYNOTE", 137, Configuration.Instance.TranslationCollection.GetTranslation(nameof(DeliveryNote)), null, true, false);
        /// <summary>
        /// Like DeliveryNote, a template owner with no ForType; GetTemplateOwnerTypes reads only
        /// the registry, so it leaves this out unless RegisterOwnerType is called for it.
        /// </summary>
        public static OwnerType Invoice = new OwnerType("INVOICE", 138, Configuration.Instance.TranslationCollection.GetTranslation(nameof(Invoice)), null, true, false);
        public static OwnerType InvoiceOffer = new OwnerType("INVOICEOFFER", 139, Configuration.Instance.TranslationCollection.GetTranslation(nameof(InvoiceOffer)), null, true, false);

        #endregion

        /// <summary>
        /// The shared registry behind every lookup, in registration order and never sorted. Static
        /// field initializers run in textual order, so this list is created after all the OwnerType
        /// fields above; an initializer above that called RegisterOwnerType would find it still
        /// null and throw.
        /// </summary>
        private static List<OwnerType> _types = new List<OwnerType>();
    }
}
