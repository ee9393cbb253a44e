/*
 * Defines a closed set of owner kinds as static OwnerType instances. Each instance carries a
 * string key, a numeric key, a translated display name, an optional CLR type it applies to, and
 * flags for template use, column selection and user interface restriction. SetupOwnerTypes copies
 * the instances into the static _types registry, and GetTypes returns that registry narrowed by
 * every delegate attached to Filter. Both GetType overloads scan that filtered result, so they
 * return null until SetupOwnerTypes or RegisterOwnerType has run. A filter attached later hides
 * matching entries from every following lookup without removing them from the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Models.Transfer;
using IxriNo.Core.Models.Transfer.Storable;
using Assignment = IxriNo.Core.Models.Transfer.Storable.Assignment;
using ProductionType = IxriNo.Core.Models.Transfer.Storable.ProductionType;
namespace IxriNo.Core.Models.Enum
{
    /// <summary>
    /// Instances sort through CompareTo by their translated display name, so a sorted list of owner
    /// types can change order with the active language.
    /// </summary>
    public class OwnerType : TranslatableEnum, IComparable
    {
        /// <summary>
        /// A multicast predicate list that GetTypes applies. Attach with += to narrow the visible
        /// types, and detach with -= or set it to null to see the whole registry again. An entry
        /// stays visible only when every attached delegate returns true for it.
        /// </summary>
        public static Func<OwnerType, bool> Filter;

        private bool _templateOwner;
        private Type _forType;
        /// <summary>
        /// Each call adds every listed instance to the registry. List.Add keeps duplicates, so
        /// calling this twice leaves each entry listed twice, and lookups then return the first
        /// copy. Letter is not listed here, so GetType(19) and GetType("LETTER") return null unless
        /// Letter is registered by a separate RegisterOwnerType call. Registration order is the
        /// order GetTypes returns, since Where keeps the order of its input.
        /// </summary>
        public static void SetupOwnerTypes()
        {
            RegisterOwnerType(ArticleInstance);
            RegisterOwnerType(ComparisonArticleCount);
            RegisterOwnerType(Crew);
            RegisterOwnerType(Customer);
            RegisterOwnerType(EmploymentWeek);
            RegisterOwnerType(Expenditure);
            RegisterOwnerType(Inventory);
            RegisterOwnerType(InventoryArticle);
            RegisterOwnerType(PacklistArticle);
            RegisterOwnerType(Person);
            RegisterOwnerType(Position);
            RegisterOwnerType(Process);
            RegisterOwnerType(Report);
            RegisterOwnerType(Serial);
            RegisterOwnerType(Settings);
            RegisterOwnerType(StatisticGraph);
            RegisterOwnerType(StatisticTable);
            RegisterOwnerType(Supplier);
            RegisterOwnerType(Supply);
            RegisterOwnerType(Template);
            RegisterOwnerType(Transport);
            RegisterOwnerType(Undefined);
            RegisterOwnerType(User);
            RegisterOwnerType(WarehouseStoragePlace);
            RegisterOwnerType(Assignment);
            RegisterOwnerType(Document);
            RegisterOwnerType(Tax);
            RegisterOwnerType(TimetableEntry);
            RegisterOwnerType(Shipping);
            RegisterOwnerType(Payment);
            RegisterOwnerType(Terms);
            RegisterOwnerType(ArticleGroup);
            RegisterOwnerType(ProductionType);
            RegisterOwnerType(Account);
            RegisterOwnerType(Warehouse);
            RegisterOwnerType(PersonAddressRelation);
            RegisterOwnerType(PersonContactRelation);
            RegisterOwnerType(PersonDefaultAddress);
            RegisterOwnerType(Dashboard);
            RegisterOwnerType(ArticleRibbon);
            RegisterOwnerType(ProcessRibbon);
            RegisterOwnerType(SupplierRibbon);
            RegisterOwnerType(CustomerRibbon);
            RegisterOwnerType(TimeRequest);
            RegisterOwnerType(SharepointExport);
            RegisterOwnerType(SharepointImport);
            RegisterOwnerType(PositionHandler);
            RegisterOwnerType(DisposalHandler);
            RegisterOwnerType(PositionSubGroup);
            RegisterOwnerType(TimeTracking);
            RegisterOwnerType(Contract);
            RegisterOwnerType(Resources);
            RegisterOwnerType(ArticleSummary);
            RegisterOwnerType(Client);
            RegisterOwnerType(PersonClient);
            RegisterOwnerType(ProcessConvertToDeliveryNoteHandler);
            RegisterOwnerType(WebShopImage);
            RegisterOwnerType(ProcessProjectRibbon);
        }

        /// <summary>
        /// With no filter this returns the registry list itself, not a copy, so adding to or
        /// removing from the result changes the registry for all callers. With one or more filters
        /// it returns a new list.
        /// </summary>
        public static List<OwnerType> GetTypes()
        {
            List<OwnerType> types = _types;

            if (Filter != null)
            {
                // Invoking a multicast Func<OwnerType, bool> directly would report only the last
                // delegate's result. Each delegate is therefore taken from the invocation list and
                // applied as its own Where stage: with filters A and B, an entry must pass A and
                // then B.
                foreach (var filter in Filter.GetInvocationList())
                {
                    types = types.Where((Func<OwnerType, bool>)filter).ToList();
                }
            }

            return types;
        }

        /// <summary>
        /// The string key that GetType(string) matches with case-sensitive ordinal equality. Most
        /// keys are upper case, but some, such as "ArticleRibbon" and "TimeTracking", are mixed
        /// case.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The constructor has no parameter for this flag, so only the object initializers inside
        /// this class can clear it. Instances built with the constructor keep true.
        /// </summary>
        private bool _enableColumnSelection = true;
        private bool _enableUserInterfaceRestriction = false;

        /// <summary>
        /// Used by the object initializers of the older static instances, which set the private
        /// fields directly. An instance made this way has a null Value and ForType until they are
        /// assigned.
        /// </summary>
        public OwnerType()
        {

        }
        /// <summary>
        /// Leaves column selection enabled. forType, templateOwner and
        /// enableUserInterfaceRestriction default to null, false and false. For example, Document
        /// passes only its type, so TemplateOwner and EnableUserInterfaceRestriction are both false
        /// for it.
        /// </summary>
        public OwnerType(string value, int numericValue, string displayName, Type forType = null, bool templateOwner = false, bool enableUserInterfaceRestriction = false)
        {
            Value = value;
            NumericValue = numericValue;
            DisplayName = displayName;
            _forType = forType;
            _templateOwner = templateOwner;
            _enableUserInterfaceRestriction = enableUserInterfaceRestriction;
        }

        /// <summary>
        /// Scans the filtered list in order and returns the first entry with this number. It
        /// returns null when no entry has the number or a filter hides it. For example, GetType(3)
        /// yields Process once SetupOwnerTypes has run and no filter excludes it.
        /// </summary>
        public static OwnerType GetType(int numericValue)
        {
            OwnerType result = null;

            foreach (OwnerType value in GetTypes())
            {
                if (value.NumericValue == numericValue)
                {
                    result = value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses string ==, which is ordinal and case-sensitive. GetType("ArticleRibbon") finds the
        /// ribbon entry, while GetType("ARTICLERIBBON") returns null.
        /// </summary>
        public static OwnerType GetType(string value)
        {
            OwnerType result = null;

            foreach (OwnerType type in GetTypes())
            {
                if (type.Value == value)
                {
                    result = type;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the translated name, which CompareTo also uses as the sort key.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Adds without checking for duplicates, so the same instance can appear more than once.
        /// </summary>
        public static void RegisterOwnerType(OwnerType type)
        {
            _types.Add(type);
        }
        /// <summary>
        /// Removes only the first matching entry, so an instance registered twice stays listed once
        /// after one call. The registry is static, so an unregistered instance disappears from
        /// GetTypes and GetType for every caller.
        /// </summary>
        public static void UnregisterOwnerType(OwnerType type)
        {
            _types.Remove(type);
        }

        /// <summary>
        /// An argument that is null or not an OwnerType compares as equal (0) instead of throwing.
        /// Otherwise the display names are compared with the culture-sensitive string.CompareTo, so
        /// the order depends on the language the translator returned.
        /// </summary>
        public int CompareTo(object obj)
        {
            OwnerType ownerType = obj as OwnerType;
            if (ownerType == null)
                return 0;
            return ToString().CompareTo(ownerType.ToString());
        }

        #region Eigenschaften
        /// <summary>
        /// Kennzeichnet, ob dieser OwnerType für Vorlagen benutzt wird.
        /// </summary>
        public bool TemplateOwner
        {
            get { return _templateOwner; }
        }

        /// <summary>
        /// Definiert für welchen Typ von Objekt dieser OwnerType benutzt wird.
        /// </summary>
        public Type ForType
        {
            // ForType is not a unique key: Letter and Process both map to typeof(Process), and
            // Client and PersonClient both map to the Client type. A reverse lookup by type cannot
            // single out one instance.
            get { return _forType; }
        }

        /// <summary>
        /// False for six instances declared here (EmploymentWeek, StatisticGraph,
        /// ComparisonArticleCount, Serial, Report and Expenditure) and true for every other one.
        /// </summary>
        public bool EnableColumnSelection
        {
            get { return _enableColumnSelection; }
        }
        /// <summary>
        /// The older instances set this through object initializers and the later ones through the
        /// last constructor argument. For example, Dashboard passes true, while WebShopImage passes
        /// false explicitly.
        /// </summary>
        public bool EnableUserInterfaceRestriction
        {
            get { return _enableUserInterfaceRestriction; }
        } 

        #endregion
        #region statische Eigenschaften
        /// <summary>
        /// Each display name is looked up through CurrentTranslator once, while the static fields
        /// are initialized, so the stored names reflect whatever the translator returns at that
        /// moment. Numeric keys are not in declaration order and leave gaps, but no two instances
        /// declared here share one. GetType(int) depends on that, because it returns the first
        /// match.
        /// </summary>
        public static OwnerType Undefined = new OwnerType { Value = "UNDEFINED", NumericValue = 0, DisplayName = CurrentTranslator.GetTranslation("Undefined") };
        public static OwnerType ArticleInstance = new OwnerType { Value = "ARTICLEINSTANCE", NumericValue = 1, _forType = typeof(ArticleInstance), _templateOwner = true, _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("Article") };
        public static OwnerType Supply = new OwnerType { Value = "SUPPLY", NumericValue = 2, DisplayName = CurrentTranslator.GetTranslation("Supply") };
        public static OwnerType Process = new OwnerType { Value = "PROCESS", NumericValue = 3, _forType = typeof(Process), _templateOwner = true, _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("Process") };
        public static OwnerType Person = new OwnerType { Value = "PERSON", NumericValue = 4, _forType = typeof(Person), DisplayName = CurrentTranslator.GetTranslation("Person") };
        public static OwnerType Customer = new OwnerType { Value = "CUSTOMER", NumericValue = 5, _templateOwner = true, _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("Customer") };
        public static OwnerType EmploymentWeek = new OwnerType { Value = "EMPLOYMENTWEEK", NumericValue = 18, _templateOwner = true, DisplayName = CurrentTranslator.GetTranslation("EmploymentWeek"), _enableColumnSelection = false };
        /// <summary>
        /// Any reference to this field raises an obsolete-member warning at compile time.
        /// </summary>
        [Obsolete("Process benutzen")]
        public static OwnerType Letter = new OwnerType { Value = "LETTER", NumericValue = 19, _forType = typeof(Process), DisplayName = CurrentTranslator.GetTranslation("Letter") };
        public static OwnerType Supplier = new OwnerType { Value = "SUPPLIER", NumericValue = 6, _templateOwner = true, _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("Supplier") };
        public static OwnerType Crew = new OwnerType { Value = "CREW", NumericValue = 7, _templateOwner = true, _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("Crew") };
        public static OwnerType User = new OwnerType { Value = "USER", NumericValue = 15, _forType = typeof(PersonUser), _templateOwner = true, _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("User") };
        public static OwnerType Position = new OwnerType { Value = "POSITION", NumericValue = 8, _forType = typeof(Position), _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("Position") };
        public static OwnerType StatisticGraph = new OwnerType { Value = "STATISTICGRAPH", NumericValue = 16, DisplayName = CurrentTranslator.GetTranslation("StatisticGraph"), _enableColumnSelection = false };
        public static OwnerType StatisticTable = new OwnerType { Value = "STATISTICTABLE", NumericValue = 17, DisplayName = CurrentTranslator.GetTranslation("StatisticTable") };
        public static OwnerType Transport = new OwnerType { Value = "TRANSPORT", NumericValue = 9, _templateOwner = true, _enableUserInterfaceRestriction = true, DisplayName = CurrentTranslator.GetTranslation("Transport") };
        public static OwnerType WarehouseStoragePlace = new OwnerType { Value = "WAREHOUSESTORAGEPLACE", NumericValue = 11, _templateOwner = true, _forType = typeof(WarehouseStoragePlace), DisplayName = CurrentTranslator.GetTranslation("WarehouseStoragePlace") };
        public static OwnerType InventoryArticle = new OwnerType { Value = "INVENTORYARTICLE", NumericValue = 12, DisplayName = CurrentTranslator.GetTranslation("InventoryArticle") };
        public static OwnerType Inventory = new OwnerType { Value = "INVENTORY", NumericValue = 20, _templateOwner = true, DisplayName = CurrentTranslator.GetTranslation("Inventory") };
        public static OwnerType PacklistArticle = new OwnerType { Value = "PACKLISTARTICLE", NumericValue = 13, DisplayName = CurrentTranslator.GetTranslation("PacklistArticle") };
        public static OwnerType ComparisonArticleCount = new OwnerType { Value = "COMPARISONARTICLECOUNT", NumericValue = 21, _templateOwner = true, DisplayName = CurrentTranslator.GetTranslation("ComparisonArticleCount"), _enableColumnSelection = false };
        public static OwnerType Serial = new OwnerType { Value = "SERIAL", NumericValue = 22, DisplayName = CurrentTranslator.GetTranslation("SerialNumber"), _enableColumnSelection = false };
        public static OwnerType Template = new OwnerType { Value = "TEMPLATE", NumericValue = 10, DisplayName = CurrentTranslator.GetTranslation("Template") };
        public static OwnerType Settings = new OwnerType { Value = "SETTINGS", NumericValue = 14, DisplayName = CurrentTranslator.GetTranslation("Settings") };
        public static OwnerType Report = new OwnerType { Value = "REPORT", NumericValue = 23, _templateOwner = true, DisplayName = CurrentTranslator.GetTranslation("Report"), _enableColumnSelection = false };
        public static OwnerType Expenditure = new OwnerType { Value = "EXPENDITURE", NumericValue = 24, DisplayName = CurrentTranslator.GetTranslation("Expenditure"), _enableColumnSelection = false };
        /// <summary>
        /// From here on every instance is built with the constructor, so EnableColumnSelection
        /// stays true for all of them.
        /// </summary>
        public static OwnerType Assignment = new OwnerType("ASSIGNMENT", 25, CurrentTranslator.GetTranslation("Assignment"), typeof(Assignment));
        public static OwnerType Document = new OwnerType("DOCUMENT", 31, CurrentTranslator.GetTranslation("Document"), typeof(Document));
        public static OwnerType Tax = new OwnerType("TAX", 35, CurrentTranslator.GetTranslation("Tax"), typeof(Tax));
        public static OwnerType TimetableEntry = new OwnerType("TIMETABLEENTRY", 39, CurrentTranslator.GetTranslation("TimetableEntry"), typeof(IxriNo.Core.Models.Transfer.TimetableEntry));
        public static OwnerType Shipping = new OwnerType("SHIPPING", 44, CurrentTranslator.GetTranslation("Shipping"), typeof(IxriNo.Core.Models.Transfer.Storable.Shipping)); 
        public static OwnerType Payment = new OwnerType("PAYMENT", 45, CurrentTranslator.GetTranslation("Payment"), typeof(IxriNo.Core.Models.Transfer.Storable.Payment)); 
        public static OwnerType Terms = new OwnerType("TERMS", 46, CurrentTranslator.GetTranslation("Terms"), typeof(IxriNo.Core.Models.Transfer.Storable.Terms)); 
        public static OwnerType ArticleGroup = new OwnerType("ARTICLEGROUP", 49, CurrentTranslator.GetTranslation("ArticleGroup"), typeof(IxriNo.Core.Models.Transfer.Storable.ArticleGroup));
        public static OwnerType ProductionType = new OwnerType("PRODUCTIONTYPE", 50, CurrentTranslator.GetTranslation("ProductionType"), typeof(IxriNo.Core.Models.Transfer.Storable.ProductionType)); 
        public static OwnerType Account = new OwnerType("ACCOUNT", 52, CurrentTranslator.GetTranslation("Account"), typeof(IxriNo.Core.Models.Transfer.Storable.Account)); 
        public static OwnerType Warehouse = new OwnerType("WAREHOUSE", 55, CurrentTranslator.GetTranslation("Warehouse"), typeof(IxriNo.Core.Models.Transfer.Storable.Warehouse)); 
        public static OwnerType PersonAddressRelation = new OwnerType("PERSONADDRESSRELATION", 57, CurrentTranslator.GetTranslation("PersonAddressRelation"), typeof(IxriNo.Core.Models.Transfer.Storable.PersonAddressRelation)); 
        public static OwnerType PersonContactRelation = new OwnerType("PERSONCONTACTRELATION", 58, CurrentTranslator.GetTranslation("PersonContactRelation"), typeof(IxriNo.Core.Models.Transfer.Storable.PersonContactRelation), false, true); 
        public static OwnerType PersonDefaultAddress = new OwnerType("PERSONDEFAULTADDRESS", 59, CurrentTranslator.GetTranslation("PersonDefaultAddress"), typeof(IxriNo.Core.Models.Transfer.Storable.PersonDefaultAddress));
        public static OwnerType Dashboard = new OwnerType("DASHBOARD", 69, CurrentTranslator.GetTranslation("Dashboard"), null, false, true);
        public static OwnerType ArticleRibbon = new OwnerType("ArticleRibbon", 77, CurrentTranslator.GetTranslation("ArticleRibbon"), null, false, true);
        public static OwnerType ProcessRibbon = new OwnerType("ProcessRibbon", 78, CurrentTranslator.GetTranslation("ProcessRibbon"), null, false, true);
        public static OwnerType SupplierRibbon = new OwnerType("SupplierRibbon", 79, CurrentTranslator.GetTranslation("SupplierRibbon"), null, false, true);
        public static OwnerType CustomerRibbon = new OwnerType("CustomerRibbon", 80, CurrentTranslator.GetTranslation("CustomerRibbon"), null, false, true);
        public static OwnerType TimeRequest = new OwnerType("TimeRequest", 83, CurrentTranslator.GetTranslation("TimeRequest"), null, false, true);
        public static OwnerType SharepointExport = new OwnerType("SharepointExport", 84, CurrentTranslator.GetTranslation("SharepointExport"), null, false, true);
        public static OwnerType SharepointImport = new OwnerType("SharepointImport", 85, CurrentTranslator.GetTranslation("SharepointImport"), null, false, true);
        public static OwnerType PositionHandler = new OwnerType("PositionHandler", 86, CurrentTranslator.GetTranslation("PositionHandler"), null, false, true);
        public static OwnerType DisposalHandler = new OwnerType("DisposalHandler", 89, CurrentTranslator.GetTranslation("DisposalHandler"), null, false, true);
        public static OwnerType PositionSubGroup = new OwnerType("PositionSubGroup", 90, CurrentTranslator.GetTranslation("PositionSubGroup"), null, false, true);
        public static OwnerType TimeTracking = new OwnerType("TimeTracking", 91, CurrentTranslator.GetTranslation("TimeTracking"), typeof(IxriNo.Core.Models.Transfer.Storable.TimeTracking), false, true);
        public static OwnerType Contract = new OwnerType("Contract", 92, CurrentTranslator.GetTranslation("Contract"), typeof(IxriNo.Core.Models.Transfer.Storable.Contract), false, true);
        public static OwnerType ArticleSummary = new OwnerType("ARTICLESUMMARY", 96, CurrentTranslator.GetTranslation("ArticleSummary"), typeof(IxriNo.Core.Models.Transfer.Storable.ArticleSummary));
        public static OwnerType Resources = new OwnerType("RESOURCES", 97, CurrentTranslator.GetTranslation("Ressources"), null, false, true);

        public static OwnerType Client = new OwnerType("CLIENT", 102, CurrentTranslator.GetTranslation("Client"), typeof(IxriNo.Core.Models.Transfer.Storable.Client));
        public static OwnerType PersonClient = new OwnerType("PERSONCLIENT", 103, CurrentTranslator.GetTranslation("PersonClient"), typeof(IxriNo.Core.Models.Transfer.Storable.Client));
        public static OwnerType ProcessConvertToDeliveryNoteHandler = new OwnerType("PROCESSCONVERTTODELIVERYNOTEHANDLER", 106, CurrentTranslator.GetTranslation("ProcessConvertToDeliveryNote"), null, false, true);
        public static OwnerType WebShopImage = new OwnerType("WEBSHOPIMAGE", 107, CurrentTranslator.GetTranslation("WebShopImage"), null, false, false);
        /// <summary>
        /// Passes only the first four arguments, so TemplateOwner and
        /// EnableUserInterfaceRestriction both default to false.
        /// </summary>
        public static OwnerType ProcessProjectRibbon = new OwnerType("ProcessProjectRibbon", 112, CurrentTranslator.GetTranslation("ProcessProjectRibbon"), null);


        #endregion



        /// <summary>
        /// Declared after the static instances, and static field initializers run in textual order.
        /// This list is therefore still null while the instance initializers above run, so
        /// registration has to happen from a method such as SetupOwnerTypes and not from one of
        /// those initializers.
        /// </summary>
        private static List<OwnerType> _types = new List<OwnerType>();

    }
}
