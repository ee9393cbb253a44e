/*
 * Answers queries against the in-memory collections of DataCollection: single records by hashcode,
 * lists of records by hashcode, and filtered or ordered lists. Most single lookups go through the
 * private Lookup helper, which turns a null or empty hashcode into null before it reaches a
 * collection indexer. The list form reuses it per hashcode and drops the misses. The filtered
 * queries run LINQ over a collection and end in ToList, so each call returns a new list that a
 * caller can add to or remove from without touching the collection. The process and
 * device-movement queries compare records by hashcode and only see processes already in memory.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        #region Lookups by hashcode

        /// <summary>
        /// The record held under the hashcode, or null; a null or empty hashcode gives null.
        /// </summary>
        private static T Lookup<T>(StorableDictionary<T> collection, string hashcode) where T : class, IStorableBase
        {
            // The guard keeps null and empty keys away from the collection indexer. Any other key
            // is handed to the indexer, and its result, including a miss, is returned unchanged.
            return string.IsNullOrEmpty(hashcode) ? null : collection[hashcode];
        }

        /// <summary>
        /// The records held under the hashcodes, in the order of the hashcodes; unknown hashcodes
        /// are left out. A null list gives an empty list.
        /// </summary>
        private static List<T> Lookup<T>(StorableDictionary<T> collection, IEnumerable<string> hashcodes) where T : class, IStorableBase
        {
            // A null sequence is a normal input and gives an empty list, not an exception, so
            // callers can pass an unset hashcode list straight through.
            if (hashcodes == null)
            {
                return new List<T>();
            }
            // Each hashcode goes through the single-key Lookup, so null or empty entries become
            // null and are filtered out with the misses. Order follows the input and repeats are
            // kept: for the hashcodes a, x, a, where x is unknown, the result is the record for a
            // twice.
            return hashcodes.Select(hashcode => Lookup(collection, hashcode)).Where(storable => storable != null).ToList();
        }

        /// <summary>
        /// The process; a process not in memory yet is loaded from the database.
        /// </summary>
        public Process GetProcess(string hashcode)
        {
            // Uses the same null-or-empty guard as Lookup but calls the Processes indexer directly
            // rather than going through the helper.
            return string.IsNullOrEmpty(hashcode) ? null : Processes[hashcode];
        }

        /// <summary>
        /// The position; a position not in memory yet is loaded from the database.
        /// </summary>
        public Position GetPosition(string hashcode)
        {
            return string.IsNullOrEmpty(hashcode) ? null : Positions[hashcode];
        }

        public Reminder GetReminder(string hashcode)
        {
            return string.IsNullOrEmpty(hashcode) ? null : Reminders[hashcode];
        }

        public DeviceMovement GetDeviceMovement(string hashcode)
        {
            return string.IsNullOrEmpty(hashcode) ? null : DeviceMovements[hashcode];
        }

        /// <summary>
        /// The person of any type, also one added to its type's collection since AllPersons was
        /// loaded. With withFullPerson a person whose details are not loaded yet is loaded
        /// completely first.
        /// </summary>
        public Person GetPerson(string hashcode, bool withFullPerson = false)
        {
            // The collections are tried in this order and the first hit wins, so a person found in
            // AllPersons is never looked up in the typed collections. The cast on the last lookup
            // gives the right-nested chain of ?? operators the type Person. Without it the
            // separate person types could not be combined.
            var person = Lookup(AllPersons, hashcode) ?? Lookup(PersonCustomer, hashcode) ?? Lookup(PersonSupplier, hashcode) ?? Lookup(PersonCrew, hashcode) ?? (Person)Lookup(PersonUser, hashcode);
            // Loads only when details were asked for and are still missing, so a person that is
            // already loaded is not loaded a second time. An unknown hashcode returns null without
            // any loading.
            if (person != null && withFullPerson && !person.IsLoaded)
            {
                person.Load();
            }
            return person;
        }

        public Customer GetPersonCustomer(string hashcode)
        {
            return Lookup(PersonCustomer, hashcode);
        }

        public Customer GetCustomerPerson(string hashcode)
        {
            // Same result as GetPersonCustomer under a second name. Either method can be changed
            // without the other only if both keep the same answer.
            return GetPersonCustomer(hashcode);
        }

        public Supplier GetPersonSupplier(string hashcode)
        {
            return Lookup(PersonSupplier, hashcode);
        }

        public Supplier GetSupplier(string hashcode)
        {
            return GetPersonSupplier(hashcode);
        }

        public Crew GetPersonCrew(string hashcode)
        {
            return Lookup(PersonCrew, hashcode);
        }

        public Crew GetCrewPerson(string hashcode)
        {
            return GetPersonCrew(hashcode);
        }

        public PersonUser GetPersonUser(string hashcode)
        {
            return Lookup(PersonUser, hashcode);
        }

        public List<PersonUser> GetPersonUser(IEnumerable<string> hashcodes)
        {
            // List form: unknown or empty hashcodes are dropped and the order of the input is
            // kept, as in the helper.
            return Lookup(PersonUser, hashcodes);
        }

        public PersonUserGroup GetPersonUserGroup(string hashcode)
        {
            return Lookup(PersonUserGroups, hashcode);
        }

        public List<PersonUserGroup> GetPersonUserGroup(IEnumerable<string> hashcodes)
        {
            return Lookup(PersonUserGroups, hashcodes);
        }

        public PersonGroup GetPersonGroup(string hashcode)
        {
            return Lookup(PersonGroups, hashcode);
        }

        public PersonVehicle GetPersonVehicle(string hashcode)
        {
            return Lookup(PersonVehicles, hashcode);
        }

        public List<Client> GetClient(IEnumerable<string> hashcodes)
        {
            return Lookup(Clients, hashcodes);
        }

        public ArticleSummary GetArticleSummary(string hashcode)
        {
            return Lookup(ArticleSummaries, hashcode);
        }

        public ArticleInstance GetArticleInstance(string hashcode)
        {
            return Lookup(ArticleInstances, hashcode);
        }

        public ArticleGroup GetArticleGroup(string hashcode)
        {
            return Lookup(ArticleGroups, hashcode);
        }

        public AvailabilityGroup GetAvailabilityGroup(string hashcode)
        {
            return Lookup(AvailabilityGroups, hashcode);
        }

        public WebShopGroup GetWebShopGroup(string hashcode)
        {
            return Lookup(WebShopGroups, hashcode);
        }

        public Assignment GetAssignment(string hashcode)
        {
            return Lookup(Assignments, hashcode);
        }

        public List<Assignment> GetAssignment(IEnumerable<string> hashcodes)
        {
            return Lookup(Assignments, hashcodes);
        }

        public CostCenter GetCostCenter(string hashcode)
        {
            return Lookup(CostCenters, hashcode);
        }

        public Account GetAccount(string hashcode)
        {
            return Lookup(Accounts, hashcode);
        }

        public BankAccount GetBankAccount(string hashcode)
        {
            return Lookup(BankAccounts, hashcode);
        }

        public Tax GetTax(string hashcode)
        {
            // The tax, terms, payment, shipping and production type lookups below read the private
            // backing collections directly instead of public properties.
            return Lookup(_taxCollection, hashcode);
        }

        public Terms GetTerms(string hashcode)
        {
            return Lookup(_termsCollection, hashcode);
        }

        public Payment GetPayment(string hashcode)
        {
            return Lookup(_paymentCollection, hashcode);
        }

        public Shipping GetShipping(string hashcode)
        {
            return Lookup(_shippingCollection, hashcode);
        }

        public List<Shipping> GetShippings(IEnumerable<string> hashcodes)
        {
            return Lookup(_shippingCollection, hashcodes);
        }

        public ProductionType GetProductionType(string hashcode)
        {
            return Lookup(_productionTypeCollection, hashcode);
        }

        public List<ProductionType> GetProductionTypes(IEnumerable<string> hashcodes)
        {
            return Lookup(_productionTypeCollection, hashcodes);
        }

        public HireStatus GetHireStatus(string hashcode)
        {
            return Lookup(_hireStatusCollection, hashcode);
        }

        public CrewSkill GetCrewSkill(string hashcode)
        {
            return Lookup(_crewSkillsCollection, hashcode);
        }

        public ISkill GetSkill(string hashcode)
        {
            return Lookup(_skillsCollection, hashcode);
        }

        public DriverLicence GetDriverLicence(string hashcode)
        {
            return Lookup(DriverLicenceCollection, hashcode);
        }

        public Transport GetTransport(string hashcode)
        {
            return Lookup(TransportCollection, hashcode);
        }

        public TransportType GetTransportType(string hashcode)
        {
            return Lookup(TransportTypeCollection, hashcode);
        }

        public Title GetTitle(string hashcode)
        {
            return Lookup(Titles, hashcode);
        }

        public ZipCode GetZipCode(string hashcode)
        {
            return Lookup(ZipCodes, hashcode);
        }

        public TextBlock GetTextBlock(string hashcode)
        {
            return Lookup(TextBlocks, hashcode);
        }

        public TextBlockGroup GetTextBlockGroup(string hashcode)
        {
            return Lookup(TextBlockGroups, hashcode);
        }

        public Depreciation GetDepreciation(string hashcode)
        {
            return Lookup(Depreciations, hashcode);
        }

        public FileExportSettings GetFileExportSettings(string hashcode)
        {
            return Lookup(FileExportSettings, hashcode);
        }

        public Project GetProject(string hashcode)
        {
            return Lookup(Projects, hashcode);
        }

        public ProcessProject GetProcessProject(string hashcode)
        {
            return Lookup(ProcessProjects, hashcode);
        }

        public CycleProcess GetCycleProcess(string hashcode)
        {
            return Lookup(CycleProcesses, hashcode);
        }

        public Template GetTemplate(string hashcode)
        {
            return Lookup(Templates, hashcode);
        }

        public Report GetReport(string hashcode)
        {
            return Lookup(Reports, hashcode);
        }

        public RentalScale GetRentalScale(string hashcode)
        {
            return Lookup(RentalScales, hashcode);
        }

        /// <summary>
        /// The rental scale marked as default, or null.
        /// </summary>
        public RentalScale GetDefaultRentalScale()
        {
            // If several rental scales are marked as default, the first one in the collection's
            // enumeration order is returned.
            return RentalScales.FirstOrDefault(rentalScale => rentalScale.IsDefault);
        }

        public Warehouse GetWarehouse(string hashcode)
        {
            return Lookup(Warehouse, hashcode);
        }

        public List<Warehouse> GetWarehouses(IEnumerable<string> hashcodes)
        {
            return Lookup(Warehouse, hashcodes);
        }

        public WarehouseStoragePlace GetWarehouseStoragePlace(string hashcode)
        {
            return Lookup(WarehouseStoragePlaces, hashcode);
        }

        public ReleaseGroup GetReleaseGroup(string hashcode)
        {
            return Lookup(ReleaseGroups, hashcode);
        }

        public RequiredDocumentDefinitionGroup GetRequiredDocumentDefinitionGroup(string hashcode)
        {
            return Lookup(RequiredDocumentDefinitionGroups, hashcode);
        }

        public NoticeCategory GetNoticeCategory(string hashcode)
        {
            return Lookup(NoticeCategories, hashcode);
        }

        public List<ReminderCategory> GetReminderCategory(IEnumerable<string> hashcodes)
        {
            return Lookup(ReminderCategories, hashcodes);
        }

        public TimeRequest GetTimeRequest(string hashcode)
        {
            return Lookup(TimeRequests, hashcode);
        }

        public UNNumber GetUNNumber(string hashcode)
        {
            return Lookup(UNNumbers, hashcode);
        }

        public DeviceCheckProtocol GetDeviceCheckProtocol(string hashcode)
        {
            return Lookup(DeviceCheckProtocols, hashcode);
        }

        public NewsletterCampaign GetNewsletterCampaign(string hashcode)
        {
            return Lookup(NewsletterCampaigns, hashcode);
        }

        public IxriNo.DataWarehouse.Models.Storable.Generic.Property GetProperty(string hashcode)
        {
            return Lookup(Properties, hashcode);
        }

        public PropertyGroup GetPropertyGroup(string hashcode)
        {
            return Lookup(PropertyGroups, hashcode);
        }

        /// <summary>
        /// The user interface language with the numeric value, or null.
        /// </summary>
        public TranslationCollection GetLanguage(int numericValue)
        {
            // Matches by numeric value only. The first language with that value wins, and an
            // unknown value gives null rather than a fallback language.
            return Languages.FirstOrDefault(language => language.NumericValue == numericValue);
        }

        #endregion

        #region Filtered lists

        /// <summary>
        /// All assignments (regions).
        /// </summary>
        public List<Assignment> GetAssignments()
        {
            // The name order set here carries over to both filtered overloads below, because Where
            // keeps the order of its input.
            return Assignments.OrderBy(assignment => assignment.Name).ToList();
        }

        /// <summary>
        /// The assignments; without includeClientAssignments only the ones that belong to no
        /// client.
        /// </summary>
        public List<Assignment> GetAssignments(bool includeClientAssignments)
        {
            // With true every assignment is returned. With false only those whose Client is null
            // remain.
            return GetAssignments().Where(assignment => includeClientAssignments || assignment.Client == null).ToList();
        }

        /// <summary>
        /// The assignments of the client together with the ones that belong to no client.
        /// </summary>
        public List<Assignment> GetAssignments(Client client)
        {
            // A null client compares equal only to assignments without a client, so passing null
            // gives the same list as GetAssignments(false).
            return GetAssignments().Where(assignment => assignment.Client == null || assignment.Client == client).ToList();
        }

        public List<PersonGroup> GetPersonGroups(PersonType personType)
        {
            // Compares each group's PersonType with the requested one. Groups of other types, and
            // the order of the collection, pass through unchanged.
            return PersonGroups.Where(personGroup => personGroup.PersonType == personType).ToList();
        }

        /// <summary>
        /// The warehouses ordered by name; with onlyActive the placeholder warehouses are left out.
        /// </summary>
        public List<Warehouse> GetOrderedWarehouses(bool onlyActive = true)
        {
            // The default of true hides the placeholder (dummy) warehouses. Pass false to include
            // them, for example where a stored reference may point to one.
            return Warehouse.Where(warehouse => !onlyActive || !warehouse.IsDummyWarehouse).OrderBy(warehouse => warehouse.Name).ToList();
        }

        /// <summary>
        /// The storage places ordered by warehouse and path.
        /// </summary>
        public List<WarehouseStoragePlace> GetOrderedWarehouseStoragePlaces()
        {
            // A storage place without a warehouse sorts by a null name, and the default string
            // comparer puts null before any name, so such places come first. Within one warehouse
            // the places are ordered by Path.
            return WarehouseStoragePlaces.OrderBy(place => place.Warehouse?.Name).ThenBy(place => place.Path).ToList();
        }

        /// <summary>
        /// The text block for the process type, variation and kind. A text block of the client
        /// comes before one that belongs to no client; with exportPdfType only text blocks of that
        /// export type count.
        /// </summary>
        public TextBlock GetTextBlock(ProcessType processType, ProcessVariation processVariation, ProcessTextBlockType processTextBlockType, Client client, ExportPdfType exportPdfType = null)
        {
            // Candidates must match process type, variation and text block kind exactly. A null
            // exportPdfType switches the export-type test off rather than requiring text blocks
            // that have none.
            var candidates = TextBlocks.Where(textBlock => textBlock.ProcessType == processType
                && textBlock.ProcessVariation == processVariation
                && textBlock.ProcessTextBlockType == processTextBlockType
                && (exportPdfType == null || textBlock.ExportPdfType == exportPdfType)).ToList();
            // A text block of the given client is preferred, otherwise one without a client is
            // used. With a null client the first test never matches, so only client-less text
            // blocks can be returned. No candidate at all gives null.
            return candidates.FirstOrDefault(textBlock => client != null && textBlock.Client == client)
                ?? candidates.FirstOrDefault(textBlock => textBlock.Client == null);
        }

        /// <summary>
        /// The exchange rate from the base to the target currency: the one of the owner (a
        /// process) first, else the general one, else the reverse of a stored rate. Equal
        /// currencies and currencies without a rate give a factor of 1.
        /// </summary>
        public ExchangeRate GetExchangeRate(Currency baseCurrency, Currency targetCurrency, string ownerHashcode = null)
        {
            // Missing or equal currencies get a new rate with factor 1 and never reach the stored
            // rates, so a conversion between one currency and itself is always neutral.
            if (baseCurrency == null || targetCurrency == null || baseCurrency == targetCurrency)
            {
                return new ExchangeRate() { BaseCurrency = baseCurrency, TargetCurrency = targetCurrency, OwnerHashcode = ownerHashcode, Factor = 1 };
            }
            // The rates are copied to a list once so that all four searches below read the same
            // snapshot.
            var rates = ExchangeRates.ToList();
            // For the direct rate, an owner-specific one (only when an owner hashcode is given) is
            // tried before the general one. A general rate is one whose owner hashcode is null or
            // empty. A stored rate that is found is returned as it is; the other cases build a new
            // ExchangeRate.
            var rate = rates.FirstOrDefault(r => r.BaseCurrency == baseCurrency && r.TargetCurrency == targetCurrency && ownerHashcode != null && r.OwnerHashcode == ownerHashcode)
                ?? rates.FirstOrDefault(r => r.BaseCurrency == baseCurrency && r.TargetCurrency == targetCurrency && string.IsNullOrEmpty(r.OwnerHashcode));
            if (rate != null)
            {
                return rate;
            }
            // The reverse rate is searched in the same owner-first order, but it is never returned
            // itself. Only its factor is used, inverted below.
            var reverse = rates.FirstOrDefault(r => r.BaseCurrency == targetCurrency && r.TargetCurrency == baseCurrency && ownerHashcode != null && r.OwnerHashcode == ownerHashcode)
                ?? rates.FirstOrDefault(r => r.BaseCurrency == targetCurrency && r.TargetCurrency == baseCurrency && string.IsNullOrEmpty(r.OwnerHashcode));
            // Example: with only a stored EUR to USD factor of 1.25, a request for USD to EUR
            // finds the reverse and gets 1 / 1.25 = 0.8. A reverse factor of 0 would make the
            // division fail, so it falls back to 1, as when no rate exists.
            return new ExchangeRate()
            {
                BaseCurrency = baseCurrency,
                TargetCurrency = targetCurrency,
                OwnerHashcode = ownerHashcode,
                Factor = reverse != null && reverse.Factor != 0 ? 1 / reverse.Factor : 1
            };
        }

        /// <summary>
        /// The exchange rates of the owner; a null owner gives the general ones.
        /// </summary>
        public List<ExchangeRate> GetAllExchangeRatesForOwner(string ownerHashcode)
        {
            // An empty owner hashcode counts the same as null, and in both the rate's own owner
            // hashcode must be null or empty too. Any other owner is compared exactly, so general
            // rates are not mixed into an owner's list.
            return ExchangeRates.Where(rate => string.IsNullOrEmpty(ownerHashcode) ? string.IsNullOrEmpty(rate.OwnerHashcode) : rate.OwnerHashcode == ownerHashcode).ToList();
        }

        /// <summary>
        /// The client overrides of article summaries; a null client or summary hashcode does not
        /// restrict the result.
        /// </summary>
        public List<ArticleSummaryClientOverride> GetArticleSummaryClientOverrides(Client client, string summaryHashcode = null)
        {
            // Each filter applies only when its argument is not null. With both null, every
            // override is returned. Overrides without a summary fail a non-null summary filter.
            return ArticleSummaryClientOverrides.Where(o => (client == null || o.Client == client)
                && (summaryHashcode == null || o.ArticleSummary?.Hashcode == summaryHashcode)).ToList();
        }

        public List<ArticleWebShopVariation> GetArticleWebShopVariations(string summaryHashcode)
        {
            // A plain equality filter: a null summary hashcode matches the variations whose
            // summary hashcode is also null, rather than giving an empty list.
            return ArticleWebShopVariations.Where(variation => variation.ArticleSummaryHashcode == summaryHashcode).ToList();
        }

        public List<SpecialPrice> GetSpecialPricesForArticleSummary(ArticleSummary summary)
        {
            // The null check inside the predicate makes a null summary give an empty list.
            // Matching is by hashcode, so it does not depend on object identity.
            return SpecialPrices.Where(specialPrice => summary != null && specialPrice.ArticleSummary?.Hashcode == summary.Hashcode).ToList();
        }

        public List<SpecialPrice> GetSpecialPricesForPerson(Person person)
        {
            return SpecialPrices.Where(specialPrice => person != null && specialPrice.PersonHashcode == person.Hashcode).ToList();
        }

        public List<Supply> GetSuppliesByArticleSummaryHashcode(string summaryHashcode)
        {
            // The supply filters here also use plain equality, so a null hashcode matches supplies
            // with a null hashcode.
            return Supplies.Where(supply => supply.ArticleSummaryHashcode == summaryHashcode).ToList();
        }

        public List<Supply> GetSuppliesForSupplier(string supplierHashcode)
        {
            return Supplies.Where(supply => supply.SupplierHashcode == supplierHashcode).ToList();
        }

        public List<ProcessTemplate> GetProcessTemplatesForOwnerHashcode(string ownerHashcode)
        {
            return ProcessTemplates.Where(processTemplate => processTemplate.OwnerHashcode == ownerHashcode).ToList();
        }

        public List<TourDestination> GetToursDestinationsForTour(string tourHashcode)
        {
            // The destinations of the tour are returned sorted by their Order value, so the list
            // follows the route order rather than the collection order.
            return TourDestinations.Where(destination => destination.TourHashcode == tourHashcode).OrderBy(destination => destination.Order).ToList();
        }

        public List<DocumentReference> GetDocumentReferences(string documentHashcode, string ownerHashcode)
        {
            // Both hashcodes must match exactly. This gives the links between one document and one
            // owner, not all references of the document.
            return DocumentReferences.Where(reference => reference.DocumentHashcode == documentHashcode && reference.OwnerHashcode == ownerHashcode).ToList();
        }

        /// <summary>
        /// The release groups that belong to no person.
        /// </summary>
        public List<ReleaseGroup> GetAllBaseReleaseGroups()
        {
            // Release groups whose PersonHashcode is null or empty count as base groups. Those
            // assigned to a person are left out.
            return ReleaseGroups.Where(releaseGroup => string.IsNullOrEmpty(releaseGroup.PersonHashcode)).ToList();
        }

        public List<RequiredDocumentDefinitionGroup> GetRequiredDocumentDefinitionGroupsOwnerArticle()
        {
            // These three methods differ only in the OwnerType they keep: ArticleInstance, Process
            // or ProcessProject.
            return RequiredDocumentDefinitionGroups.Where(group => group.OwnerType == OwnerType.ArticleInstance).ToList();
        }

        public List<RequiredDocumentDefinitionGroup> GetRequiredDocumentDefinitionGroupsOwnerProcess()
        {
            return RequiredDocumentDefinitionGroups.Where(group => group.OwnerType == OwnerType.Process).ToList();
        }

        public List<RequiredDocumentDefinitionGroup> GetRequiredDocumentDefinitionGroupsOwnerProcessProject()
        {
            return RequiredDocumentDefinitionGroups.Where(group => group.OwnerType == OwnerType.ProcessProject).ToList();
        }

        public List<ProcessRequiredDocumentDefinitionGroup> GetProcessRequiredDocumentDefinitionGroupsForProcess(Process process)
        {
            // A null process gives an empty list through the check in the predicate. The same
            // pattern holds in the process and process project filters that follow.
            return ProcessRequiredDocumentDefinitionGroups.Where(group => process != null && group.ProcessHashcode == process.Hashcode).ToList();
        }

        public List<ProcessProjectRequiredDocumentDefinitionGroup> GetProcessProjectRequiredDocumentDefinitionGroupsForProcessProject(ProcessProject processProject)
        {
            return ProcessProjectRequiredDocumentDefinitionGroups.Where(group => processProject != null && group.ProcessProjectHashcode == processProject.Hashcode).ToList();
        }

        public List<ProcessWarehouse> GetProcessWarehousesForProcess(Process process)
        {
            return ProcessWarehouses.Where(processWarehouse => process != null && processWarehouse.ProcessHashcode == process.Hashcode).ToList();
        }

        public List<ProcessUser> GetProcessUserForProcess(Process process)
        {
            return ProcessUser.Where(processUser => process != null && processUser.ProcessHashcode == process.Hashcode).ToList();
        }

        public List<ProcessUser> GetProcessUserForProcessProject(ProcessProject processProject)
        {
            return ProcessUser.Where(processUser => processProject != null && processUser.ProcessProjectHashcode == processProject.Hashcode).ToList();
        }

        /// <summary>
        /// The synchronize relations in which the person takes part.
        /// </summary>
        public List<PersonSynchronizeRelation> GetPersonSynchronizeRelationsForPerson(Person person)
        {
            if (person == null)
            {
                return new List<PersonSynchronizeRelation>();
            }
            // The person may be on either side of a relation, so both Person1 and Person2 are
            // compared by hashcode.
            return PersonSynchronizeRelations.Where(relation => relation.Person1?.Hashcode == person.Hashcode || relation.Person2?.Hashcode == person.Hashcode).ToList();
        }

        /// <summary>
        /// The synchronize relations of the person and, following them, of every person linked to
        /// it, each relation once.
        /// </summary>
        public List<PersonSynchronizeRelation> GetPersonSynchronizeRelationsForPersonRecursive(Person person, List<PersonSynchronizeRelation> found = null)
        {
            // One list is shared through the whole recursion. It records each relation once and is
            // also the result that is returned.
            found = found ?? new List<PersonSynchronizeRelation>();
            foreach (var relation in GetPersonSynchronizeRelationsForPerson(person))
            {
                // Skipping relations already found is what ends the recursion on cycles. For
                // relations A–B, B–C and C–A, starting at A gives A–B, then B–C from B, then C–A
                // from C. Back at A both of its relations are known, so the result is A–B, B–C,
                // C–A.
                if (found.Contains(relation))
                {
                    continue;
                }
                found.Add(relation);
                // The other side is the partner across the relation. When Person1 is the current
                // person this is Person2, otherwise Person1.
                var other = relation.Person1?.Hashcode == person.Hashcode ? relation.Person2 : relation.Person1;
                if (other != null)
                {
                    // Recursion goes one call deeper for each new person along a chain of linked
                    // persons.
                    GetPersonSynchronizeRelationsForPersonRecursive(other, found);
                }
            }
            return found;
        }

        /// <summary>
        /// The country groups the country belongs to.
        /// </summary>
        public List<CountryGroup> GetCountryGroupsOfCountry(Country country)
        {
            // Membership is decided by each group's IsCountryInGroup, so a country can belong to
            // several groups or to none.
            return CountryGroups.Where(countryGroup => countryGroup.IsCountryInGroup(country)).ToList();
        }

        /// <summary>
        /// The cost center the settings give for the process type, as overridden for the
        /// warehouse.
        /// </summary>
        public CostCenter GetStandardCostCenter(ProcessType processType, Warehouse warehouse)
        {
            // Passes this collection to ProcessController together with the process type and
            // warehouse. The counter cost center below is resolved in the same way.
            return ProcessController.GetStandardCostCenter(this, processType, warehouse);
        }

        public CostCenter GetStandardCounterCostCenter(ProcessType processType, Warehouse warehouse)
        {
            return ProcessController.GetStandardCounterCostCenter(this, processType, warehouse);
        }

        #endregion

        #region Processes and device movements

        private static bool IsSourceOf(IArchiveCopy copy, string hashcode)
        {
            // Processes hold copies of their persons; a copy refers to the live record through
            // SourceHashcode. A missing copy or a null hashcode never counts as a match.
            return copy != null && hashcode != null && copy.SourceHashcode == hashcode;
        }

        /// <summary>
        /// The processes in memory with a position holding the article summary.
        /// </summary>
        public List<Process> GetProcessesForArticleSummary(ArticleSummary summary)
        {
            if (summary == null)
            {
                return new List<Process>();
            }
            // A null summary gives an empty list. Otherwise a process qualifies if any of its
            // positions refers, by hashcode, to the summary, and processes without positions are
            // skipped.
            return Processes.Where(process => process.Positions != null && process.Positions.Any(position => position.ArticleSummary?.Hashcode == summary.Hashcode)).ToList();
        }

        /// <summary>
        /// The processes in memory with a position holding the article.
        /// </summary>
        public List<Process> GetProcessesForArticle(ArticleInstance article)
        {
            if (article == null)
            {
                return new List<Process>();
            }
            // Checks the articles attached to each position, not the summaries. This finds
            // processes that use one specific article instance.
            return Processes.Where(process => process.Positions != null && process.Positions.Any(position => position.Articles != null && position.Articles.Any(positionArticle => positionArticle.Article?.Hashcode == article.Hashcode))).ToList();
        }

        /// <summary>
        /// For every article the processes in memory with a position holding it; an article
        /// without a process has an empty list.
        /// </summary>
        public Dictionary<ArticleInstance, List<Process>> GetProcessesForArticles(List<ArticleInstance> articles)
        {
            // Throws if articles itself is null. Null entries are dropped, and the hashcodes are
            // put in a set so that each check during the scan is a set lookup.
            var wanted = new HashSet<string>(articles.Where(article => article != null).Select(article => article.Hashcode));
            var byHashcode = new Dictionary<string, List<Process>>();
            // Scans all processes once for the whole batch instead of once per article. A list
            // copy is iterated rather than the live collection.
            foreach (var process in Processes.ToList())
            {
                if (process.Positions == null)
                {
                    continue;
                }
                // Distinct makes a process count once per article. If the same article appears in
                // two positions of a process, that process is still added to the article's list
                // only once.
                var hashcodes = process.Positions.Where(position => position.Articles != null)
                    .SelectMany(position => position.Articles)
                    .Select(positionArticle => positionArticle.Article?.Hashcode)
                    .Where(hashcode => hashcode != null && wanted.Contains(hashcode))
                    .Distinct();
                foreach (var hashcode in hashcodes)
                {
                    // The list for a hashcode is created when it is first hit. Hashcodes that
                    // never match stay absent and get an empty list below.
                    if (!byHashcode.TryGetValue(hashcode, out var list))
                    {
                        byHashcode[hashcode] = list = new List<Process>();
                    }
                    list.Add(process);
                }
            }
            var result = new Dictionary<ArticleInstance, List<Process>>();
            // Null articles are left out and repeated entries are merged by Distinct, so every
            // non-null article is a key exactly once.
            foreach (var article in articles.Where(article => article != null).Distinct())
            {
                // Lists are found by hashcode, so two article objects with the same hashcode share
                // one list instance. For articles A1 and A2 that both appear in process P1, each
                // key gets a list that holds only P1.
                result[article] = byHashcode.TryGetValue(article.Hashcode, out var list) ? list : new List<Process>();
            }
            return result;
        }

        /// <summary>
        /// The processes in memory for the person as customer or supplier.
        /// </summary>
        public List<Process> GetProcessesForPerson(Person person)
        {
            if (person == null)
            {
                return new List<Process>();
            }
            // A process matches if the hashcode of its person copy is the person's hashcode, or if
            // its CustomerHashcode equals the person's hashcode.
            return Processes.Where(process => IsSourceOf(process.Person, person.Hashcode) || process.CustomerHashcode == person.Hashcode).ToList();
        }

        /// <summary>
        /// The processes in memory for which the user is the agent.
        /// </summary>
        public List<Process> GetProcessesForAgent(PersonUser agent)
        {
            if (agent == null)
            {
                return new List<Process>();
            }
            // The agent is matched through the source hashcode of the process's agent copy, in the
            // same way as persons.
            return Processes.Where(process => IsSourceOf(process.Agent, agent.Hashcode)).ToList();
        }

        /// <summary>
        /// The processes in memory with a position holding an article of the crew member.
        /// </summary>
        public List<Process> GetProcessesForCrew(Crew crew)
        {
            if (crew == null)
            {
                return new List<Process>();
            }
            // A crew member is matched through the Person of each article in each position. The
            // transport query below matches through the Transport of each article instead.
            return Processes.Where(process => process.Positions != null && process.Positions.Any(position => position.Articles != null && position.Articles.Any(positionArticle => positionArticle.Article?.Person?.Hashcode == crew.Hashcode))).ToList();
        }

        /// <summary>
        /// The processes in memory with a position holding an article of the transport.
        /// </summary>
        public List<Process> GetProcessesForTransport(Transport transport)
        {
            if (transport == null)
            {
                return new List<Process>();
            }
            return Processes.Where(process => process.Positions != null && process.Positions.Any(position => position.Articles != null && position.Articles.Any(positionArticle => positionArticle.Article?.Transport?.Hashcode == transport.Hashcode))).ToList();
        }

        /// <summary>
        /// The processes the mail is linked to.
        /// </summary>
        public List<Process> GetProcessesForMail(string mailHashcode)
        {
            // Only links that have a process are used, and Distinct removes a process that is
            // linked to the mail more than once.
            return ProcessMails.Where(processMail => processMail.Mail?.Hashcode == mailHashcode && processMail.Process != null).Select(processMail => processMail.Process).Distinct().ToList();
        }

        /// <summary>
        /// The mails linked to the process.
        /// </summary>
        public List<Mail> GetMailsForProcess(string processHashcode)
        {
            // The reverse query: the mails of all links to the process, each mail returned once.
            return ProcessMails.Where(processMail => processMail.Process?.Hashcode == processHashcode && processMail.Mail != null).Select(processMail => processMail.Mail).Distinct().ToList();
        }

        /// <summary>
        /// The device movements of the person; without includeHidden the ones hidden for the
        /// moment are left out.
        /// </summary>
        public List<DeviceMovement> GetDeviceMovementsForPerson(string personHashcode, bool includeHidden = true)
        {
            // Hidden movements are included by default. Pass false to leave out those marked
            // HideTemporarily.
            return DeviceMovements.Where(movement => movement.Person?.Hashcode == personHashcode && (includeHidden || !movement.HideTemporarily)).ToList();
        }

        public List<DeviceMovement> GetDeviceMovementsForProcess(string processHashcode)
        {
            // Plain equality: a null hashcode returns the movements without a process hashcode,
            // unlike the rent-charged query below, where null gives an empty list.
            return DeviceMovements.Where(movement => movement.ProcessHashcode == processHashcode).ToList();
        }

        public List<DeviceMovement> GetDeviceMovementsForRentChargedUntilProcess(string processHashcode)
        {
            // The explicit null check keeps a null process hashcode from matching every movement
            // whose rent-charged-until hashcode is unset.
            return DeviceMovements.Where(movement => processHashcode != null && movement.RentChargedUntilProcessHashcode == processHashcode).ToList();
        }

        /// <summary>
        /// The implausible device movements of the serial number.
        /// </summary>
        public List<DeviceMovement> GetUnplausibleDeviceMovementsForSerialNumber(string serialNumber)
        {
            // Keeps only the movements of the serial number whose IsPlausible is false.
            return DeviceMovements.Where(movement => movement.SerialNumber == serialNumber && !movement.IsPlausible).ToList();
        }

        /// <summary>
        /// The device check protocols of the article, or of every article of the summary.
        /// </summary>
        public List<DeviceCheckProtocol> GetDeviceCheckProtocolsForArticle(ArticleInstance article)
        {
            return DeviceCheckProtocols.Where(protocol => article != null && protocol.Article?.Hashcode == article.Hashcode).ToList();
        }

        public List<DeviceCheckProtocol> GetDeviceCheckProtocolsForArticle(ArticleSummary summary)
        {
            // A protocol belongs to the summary when its article's SummaryHashcode equals the
            // summary's hashcode. A null summary, or a protocol without an article, gives no
            // match.
            return DeviceCheckProtocols.Where(protocol => summary != null && protocol.Article?.SummaryHashcode == summary.Hashcode).ToList();
        }

        /// <summary>
        /// Sets the sub-group of every position from the sub-groups held here and returns the
        /// positions.
        /// </summary>
        public IndexedStorableDictionary<Position> GetAppliedPositionSubGroups(IndexedStorableDictionary<Position> positions)
        {
            // Iterates a list copy while assigning sub-groups to the positions, so the loop does
            // not enumerate the dictionary while its entries are being changed.
            foreach (var position in positions.ToList())
            {
                // Only positions that have no sub-group object yet but do have a sub-group
                // hashcode are filled in. Sub-groups that are already set are never replaced.
                if (position.PositionSubGroup == null && !string.IsNullOrEmpty(position.SubGroupHashcode))
                {
                    position.PositionSubGroup = PositionSubGroups[position.SubGroupHashcode];
                }
            }
            // The same dictionary that was passed in is returned, changed in place. The return
            // value only makes chained calls possible and is not a copy.
            return positions;
        }

        #endregion
    }
}
