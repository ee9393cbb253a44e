/*
 * Routes one stored model object into the matching typed collection held by this DataCollection,
 * choosing the target by the object's runtime type. AddUnique is a single if/else-if chain of type
 * tests. The first test that matches decides the collection, and no later branch is tried. The
 * result tells the caller whether the object was placed. False covers three cases: no branch
 * matched, the input was null, or the chosen collection threw, in which case the exception is
 * logged first. Every target collection is a member of this class, so each successful call changes
 * the state that the rest of DataCollection reads.
 */
using System;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        #region Methods

        /// <summary>
        /// Returns true only when a branch matched and its Add or AddUnique call returned without
        /// throwing. Two branches hand the object to the target's own AddUnique: CrewSkill goes to
        /// _crewSkillsCollection and DriverLicence goes to DriverLicenceCollection. Every other
        /// branch calls Add. How a repeated object is treated therefore depends on each target
        /// collection and is not checked here. A null argument fails every `is` test, because `null
        /// is T` is always false, so it reaches the final else and yields false without an
        /// exception. Some targets are underscore-prefixed fields, such as _taxCollection or
        /// _shippingCollection, rather than properties.
        /// </summary>
        public bool AddUnique(IStorableBase storable)
        {
            // The try wraps the whole chain, so an exception from any single collection's Add is
            // caught below and turned into a false result. No exception from a collection escapes
            // to the caller.
            try
            {
                // Order matters. An `is` test also matches subclasses and implementers, and the
                // first true test wins. A type that derives from another listed type must
                // therefore be tested before its base, or it lands in the base's collection. As a
                // worked case, a new subclass of Position placed after the Position branch would
                // be added to Positions and never reach its own branch. The interface test
                // `storable is ISkill` catches every implementer not matched earlier. The two
                // classes named Property are told apart by full namespace: the Generic one goes to
                // Properties and the other goes to ExportableProperties. Some branches use `as`
                // and a few use a direct cast; after a passing `is` test, both yield the same
                // reference.
                if (storable is PositionTaxCopy)
                    PositionTaxCopies.Add(storable as PositionTaxCopy);
                else if (storable is PositionAccountCopy)
                    PositionAccountCopies.Add(storable as PositionAccountCopy);
                else if (storable is PositionAccountTaxCopy)
                    PositionAccountTaxCopies.Add(storable as PositionAccountTaxCopy);
                else if (storable is ProcessPersonCopy)
                    ProcessPersonCopies.Add(storable as ProcessPersonCopy);
                else if (storable is ProcessAgentCopy)
                    ProcessAgentCopies.Add(storable as ProcessAgentCopy);
                else if (storable is ProcessProjectManagerCopy)
                    ProcessProjectManagerCopies.Add(storable as ProcessProjectManagerCopy);
                else if (storable is ProcessPaymentCopy)
                    ProcessPaymentCopies.Add(storable as ProcessPaymentCopy);
                else if (storable is ProcessShippingCopy)
                    ProcessShippingCopies.Add(storable as ProcessShippingCopy);
                else if (storable is ProcessShippingReturnCopy)
                    ProcessShippingReturnCopies.Add(storable as ProcessShippingReturnCopy);
                else if (storable is ProcessTaxCopy)
                    ProcessTaxCopies.Add(storable as ProcessTaxCopy);
                else if (storable is ProcessTermsCopy)
                    ProcessTermsCopies.Add(storable as ProcessTermsCopy);
                else if (storable is ArticleSummaryClientOverride)
                    ArticleSummaryClientOverrides.Add(storable as ArticleSummaryClientOverride);
                else if (storable is DownPayment)
                    DownPayments.Add((DownPayment) storable);
                else if (storable is DownPaymentTaxCopy)
                    DownPaymentTaxCopies.Add(storable as DownPaymentTaxCopy);
                else if (storable is DownPaymentAccountCopy)
                    DownPaymentAccountCopies.Add(storable as DownPaymentAccountCopy);
                else if (storable is DownPaymentAccountTaxCopy)
                    DownPaymentAccountTaxCopies.Add(storable as DownPaymentAccountTaxCopy);
                else if (storable is ProcessProjectTypeCopy)
                    ProcessProjectTypeCopies.Add(storable as ProcessProjectTypeCopy);
                else if (storable is CrewSkill)
                    _crewSkillsCollection.AddUnique(storable as CrewSkill);
                else if (storable is DriverLicence)
                    DriverLicenceCollection.AddUnique(storable as DriverLicence);
                else if (storable is HireStatus)
                    _hireStatusCollection.Add(storable as HireStatus);
                else if (storable is ISkill)
                    _skillsCollection.Add(storable as ISkill);
                else if (storable is Payment)
                    _paymentCollection.Add(storable as Payment);
                else if (storable is ProductionType)
                    _productionTypeCollection.Add(storable as ProductionType);
                else if (storable is Tax)
                    _taxCollection.Add(storable as Tax);
                else if (storable is Terms)
                    _termsCollection.Add(storable as Terms);
                else if (storable is Transport)
                    TransportCollection.Add(storable as Transport);
                else if (storable is TransportType)
                    TransportTypeCollection.Add(storable as TransportType);
                else if (storable is Account)
                    Accounts.Add(storable as Account);
                else if (storable is ArticleSummary)
                    ArticleSummaries.Add((ArticleSummary) storable);
                else if (storable is ArticleInstance)
                    ArticleInstances.Add((ArticleInstance) storable);
                else if (storable is ArticleCondition)
                    ArticleConditions.Add(storable as ArticleCondition);
                else if (storable is ArticleConditionBase)
                    ArticleConditionTemplates.Add(storable as ArticleConditionBase);
                else if (storable is ArticleConditionProperty)
                    ArticleConditionProperties.Add(storable as ArticleConditionProperty);
                else if (storable is ArticleGroup)
                    ArticleGroups.Add(storable as ArticleGroup);
                else if (storable is AvailabilityGroup)
                    AvailabilityGroups.Add(storable as AvailabilityGroup);
                else if (storable is WebShopGroup)
                    WebShopGroups.Add(storable as WebShopGroup);
                else if (storable is Assignment)
                    Assignments.Add(storable as Assignment);
                else if (storable is BankAccount)
                    BankAccounts.Add(storable as BankAccount);
                else if (storable is BookEntry)
                    BookEntries.Add(storable as BookEntry);
                else if (storable is BulkPrice)
                    BulkPrices.Add(storable as BulkPrice);
                else if (storable is County)
                    Counties.Add(storable as County);
                else if (storable is Crew)
                    PersonCrew.Add(storable as Crew);
                else if (storable is Customer)
                    PersonCustomer.Add(storable as Customer);
                else if (storable is Depreciation)
                    Depreciations.Add(storable as Depreciation);
                else if (storable is DeviceCheckProtocol)
                    DeviceCheckProtocols.Add(storable as DeviceCheckProtocol);
                else if (storable is DeviceCheckTemplate)
                    DeviceCheckTemplates.Add(storable as DeviceCheckTemplate);
                else if (storable is DeviceCheckTemplateProperty)
                    DeviceCheckTemplateProperties.Add(storable as DeviceCheckTemplateProperty);
                else if (storable is ArticleSummaryDeviceCheckTemplate)
                    ArticleSummaryDeviceCheckTemplates.Add(storable as ArticleSummaryDeviceCheckTemplate);
                else if (storable is Expenditure)
                    Expenditures.Add(storable as Expenditure);
                else if (storable is FileExportSettings)
                    FileExportSettings.Add(storable as FileExportSettings);
                else if (storable is History)
                    History.Add(storable as History);
                else if (storable is Holiday)
                    Holidays.Add(storable as Holiday);
                else if (storable is Utilization)
                    Utilizations.Add(storable as Utilization);
                else if (storable is Inventory)
                    Inventories.Add(storable as Inventory);
                else if (storable is InventoryArticle)
                    InventoryArticles.Add(storable as InventoryArticle);
                else if (storable is PersonGroup)
                    PersonGroups.Add(storable as PersonGroup);
                else if (storable is PersonSynchronizeRelation)
                    PersonSynchronizeRelations.Add(storable as PersonSynchronizeRelation);
                else if (storable is PersonAddressRelation)
                    PersonAddressRelations.Add((PersonAddressRelation) storable);
                else if (storable is PersonContactRelation)
                    PersonContactRelations.Add((PersonContactRelation) storable);
                else if (storable is PersonDefaultAddress)
                    PersonDefaultAddresses.Add((PersonDefaultAddress) storable);
                else if (storable is PersonUser)
                    PersonUser.Add((PersonUser) storable);
                else if (storable is ArticleGroupRequiredDocumentDefinitionGroup)
                    ArticleGroupRequiredDocumentDefinitionGroups.Add(
                        storable as ArticleGroupRequiredDocumentDefinitionGroup);
                else if (storable is ArticleReference)
                    ArticleReferences.Add(storable as ArticleReference);
                else if (storable is CashBook)
                    CashBooks.Add(storable as CashBook);
                else if (storable is Contract)
                    Contracts.Add(storable as Contract);
                else if (storable is CashRegisterEntry)
                    CashRegisterEntries.Add(storable as CashRegisterEntry);
                else if (storable is CostCenter)
                    CostCenters.Add(storable as CostCenter);
                else if (storable is ExchangeRate)
                    ExchangeRates.Add(storable as ExchangeRate);
                else if (storable is InstallationPropertyPositionValue)
                    InstallationPropertyPositionValues.Add(storable as InstallationPropertyPositionValue);
                else if (storable is PersonWarehouse)
                    PersonWarehouses.Add(storable as PersonWarehouse);
                else if (storable is ProcessSupplierTargetWarehouse)
                    ProcessSupplierTargetWarehouses.Add(storable as ProcessSupplierTargetWarehouse);
                else if (storable is ProcessWarehouseUser)
                    ProcessWarehouseUser.Add(storable as ProcessWarehouseUser);
                else if (storable is SiteOrderEntry)
                    SiteOrderEntries.Add(storable as SiteOrderEntry);
                else if (storable is ProcessRequiredDocumentDefinitionGroup)
                    ProcessRequiredDocumentDefinitionGroups.Add(storable as ProcessRequiredDocumentDefinitionGroup);
                else if (storable is PositionWorkUnit)
                    PositionWorkUnits.Add(storable as PositionWorkUnit);
                else if (storable is ProcessWarehouse)
                    ProcessWarehouses.Add(storable as ProcessWarehouse);
                else if (storable is ProcessUser)
                    ProcessUser.Add(storable as ProcessUser);
                else if (storable is ProcessTemplate)
                    ProcessTemplates.Add(storable as ProcessTemplate);
                else if (storable is LanguageItem)
                    LanguageItems.Add(storable as LanguageItem);
                else if (storable is ProcessExportConfiguration)
                    ProcessExportConfigurations.Add(storable as ProcessExportConfiguration);
                else if (storable is SettingsReminderSettings)
                    SettingsReminderSettings.Add(storable as SettingsReminderSettings);
                else if (storable is TimeRequest)
                    TimeRequests.Add(storable as TimeRequest);
                else if (storable is TimeTracking)
                    TimeTrackings.Add(storable as TimeTracking);
                else if (storable is Trade)
                    Trades.Add(storable as Trade);
                else if (storable is ObjectProperty)
                    ObjectProperties.Add(storable as ObjectProperty);
                else if (storable is RequiredDocumentDefinition)
                    RequiredDocumentDefinitions.Add(storable as RequiredDocumentDefinition);
                else if (storable is RequiredDocumentDefinitionGroup)
                    RequiredDocumentDefinitionGroups.Add(storable as RequiredDocumentDefinitionGroup);
                else if (storable is TransportExportSettingsTemplate)
                    TransportExportSettingsTemplates.Add(storable as TransportExportSettingsTemplate);
                else if (storable is TransportPackage)
                    TransportPackages.Add(storable as TransportPackage);
                else if (storable is SubGroupTemplate)
                    SubGroupTemplates.Add(storable as SubGroupTemplate);
                else if (storable is TransportPackageTemplate)
                    TransportPackageTemplates.Add(storable as TransportPackageTemplate);
                else if (storable is InstallationProperty)
                    InstallationProperties.Add(storable as InstallationProperty);
                else if (storable is ProjectFeeScale)
                    ProjectFeeScales.Add(storable as ProjectFeeScale);
                else if (storable is SecurityDepositRate)
                    SecurityDepositRates.Add(storable as SecurityDepositRate);
                else if (storable is TimeTableTemplate)
                    TimeTableTemplates.Add(storable as TimeTableTemplate);
                else if (storable is TimetableEntryTemplate)
                    TimetableEntryTemplates.Add(storable as TimetableEntryTemplate);
                else if (storable is TransportPosition)
                    TransportPositions.Add(storable as TransportPosition);
                else if (storable is TransportProcess)
                    TransportProcesses.Add(storable as TransportProcess);
                else if (storable is TransportShipmentDuration)
                    TransportShipmentDurations.Add(storable as TransportShipmentDuration);
                else if (storable is TransportShipment)
                    TransportShipments.Add(storable as TransportShipment);
                else if (storable is UserInterfacePersonUserGroupRestriction)
                    UserInterfacePersonUserGroupRestrictions.Add(storable as UserInterfacePersonUserGroupRestriction);
                else if (storable is PersonUserGroup)
                    PersonUserGroups.Add(storable as PersonUserGroup);
                else if (storable is NewsletterBlacklistEntry)
                    NewsletterBlacklist.Add(storable as NewsletterBlacklistEntry);
                else if (storable is NewsletterCampaign)
                    NewsletterCampaigns.Add(storable as NewsletterCampaign);
                else if (storable is ServiceModelErrorSolution)
                    ServiceModelErrorSolutions.Add(storable as ServiceModelErrorSolution);
                else if (storable is ServiceModelType)
                    ServiceModelTypes.Add(storable as ServiceModelType);
                else if (storable is PositionSubGroup)
                    PositionSubGroups.Add(storable as PositionSubGroup);
                else if (storable is ProcessTermsExportSettings)
                    ProcessTermsExportSettings.Add(storable as ProcessTermsExportSettings);
                else if (storable is SpecialPrice)
                    SpecialPrices.Add(storable as SpecialPrice);
                else if (storable is RentalScale)
                    RentalScales.Add(storable as RentalScale);
                else if (storable is Venue)
                    Venues.Add(storable as Venue);
                else if (storable is WarehouseArticle)
                    WarehouseArticles.Add(storable as WarehouseArticle);
                else if (storable is TextBlockGroup)
                    TextBlockGroups.Add(storable as TextBlockGroup);
                else if (storable is Report)
                    Reports.Add(storable as Report);
                else if (storable is Serial)
                    Serials.Add(storable as Serial);
                else if (storable is Shipping)
                    _shippingCollection.Add(storable as Shipping);
                else if (storable is RegularCost)
                    RegularCosts.Add(storable as RegularCost);
                else if (storable is ZipCode)
                    ZipCodes.Add(storable as ZipCode);
                else if (storable is Template)
                    Templates.Add(storable as Template);
                else if (storable is Position)
                    Positions.Add(storable as Position);
                else if (storable is Process)
                    Processes.Add(storable as Process);
                else if (storable is Project)
                    Projects.Add(storable as Project);
                else if (storable is Reminder)
                    Reminders.Add(storable as Reminder);
                else if (storable is Salutation)
                    Salutation.Add(storable as Salutation);
                else if (storable is Supply)
                    Supplies.Add(storable as Supply);
                else if (storable is Supplier)
                    PersonSupplier.Add(storable as Supplier);
                else if (storable is TextBlock)
                    TextBlocks.Add(storable as TextBlock);
                else if (storable is Title)
                    Titles.Add(storable as Title);
                else if (storable is Warehouse)
                    Warehouse.Add(storable as Warehouse);
                else if (storable is WarehouseStoragePlace)
                    WarehouseStoragePlaces.Add(storable as WarehouseStoragePlace);
                else if (storable is WarehouseStoragePlaceArticle)
                    WarehouseStoragePlaceArticles.Add(storable as WarehouseStoragePlaceArticle);
                else if (storable is PropertyGroup)
                    PropertyGroups.Add(storable as PropertyGroup);
                else if (storable is IxriNo.DataWarehouse.Models.Storable.Generic.Property)
                    Properties.Add(storable as IxriNo.DataWarehouse.Models.Storable.Generic.Property);
                else if (storable is IxriNo.DataWarehouse.Models.Storable.Property)
                    ExportableProperties.Add(storable as IxriNo.DataWarehouse.Models.Storable.Property);
                else if (storable is ProcessKickbackProfitShareResult)
                    ProcessKickbackProfitShareResults.Add(storable as ProcessKickbackProfitShareResult);
                else if (storable is RequiredObjectProperty)
                    RequiredObjectProperties.Add(storable as RequiredObjectProperty);
                else if (storable is PersonVehicle)
                    PersonVehicles.Add(storable as PersonVehicle);
                else if (storable is ArticleAlternative)
                    ArticleAlternatives.Add(storable as ArticleAlternative);
                else if (storable is ExaminationDate)
                    ExaminationDates.Add(storable as ExaminationDate);
                else if (storable is ExaminationDateGroup)
                    ExaminationDateGroups.Add(storable as ExaminationDateGroup);
                else if (storable is TextSettings)
                    TextSettings.Add(storable as TextSettings);
                else if (storable is CancellationReason)
                    CancellationReasons.Add(storable as CancellationReason);
                else if (storable is Competitor)
                    Competitors.Add(storable as Competitor);
                else if (storable is CycleProcess)
                    CycleProcesses.Add(storable as CycleProcess);
                else if (storable is DeviceMovement)
                    DeviceMovements.Add(storable as DeviceMovement);
                else if (storable is UNNumber)
                    UNNumbers.Add(storable as UNNumber);
                else if (storable is ReleaseGroup)
                    ReleaseGroups.Add(storable as ReleaseGroup);
                else if (storable is NoticeCategory)
                    NoticeCategories.Add(storable as NoticeCategory);
                else if (storable is UserTeam)
                    UserTeams.Add(storable as UserTeam);
                else if (storable is ProcessMail)
                    ProcessMails.Add(storable as ProcessMail);
                else if (storable is Mail)
                    Mails.Add(storable as Mail);
                else if (storable is MailAccount)
                    MailAccounts.Add(storable as MailAccount);
                else if (storable is Dunning)
                    DunningSettings.Add(storable as Dunning);
                else if (storable is Dashboard)
                    Dashboards.Add(storable as Dashboard);
                else if (storable is Client)
                    Clients.Add(storable as Client);
                else if (storable is PersonClient)
                    PersonClients.Add(storable as PersonClient);
                else if (storable is GenericNumber)
                    GenericNumbers.Add(storable as GenericNumber);
                else if (storable is GenericNumberAssignment)
                    GenericNumberAssignments.Add(storable as GenericNumberAssignment);
                else if (storable is Tour)
                    Tours.Add(storable as Tour);
                else if (storable is TourDestination)
                    TourDestinations.Add(storable as TourDestination);
                else if (storable is Smtp)
                    Smtps.Add(storable as Smtp);
                else if (storable is SmtpAssignment)
                    SmtpAssignments.Add(storable as SmtpAssignment);
                else if (storable is DocumentReference)
                    DocumentReferences.Add(storable as DocumentReference);
                else if (storable is ArticleSelectionGroup)
                    ArticleSelectionGroups.Add(storable as ArticleSelectionGroup);
                else if (storable is LegalForm)
                    LegalForms.Add(storable as LegalForm);
                else if (storable is Department)
                    Departments.Add(storable as Department);
                else if (storable is Priority)
                    Priorities.Add(storable as Priority);
                else if (storable is ProcessProject)
                    ProcessProjects.Add(storable as ProcessProject);
                else if (storable is ProcessProjectType)
                    ProcessProjectTypes.Add(storable as ProcessProjectType);
                else if (storable is TimetableEntry)
                    TimetableEntries.Add(storable as TimetableEntry);
                else if (storable is EventDetails)
                    EventDetails.Add(storable as EventDetails);
                else if (storable is ProductionTeam)
                    ProductionTeams.Add(storable as ProductionTeam);
                else if (storable is ReservedArticle)
                    ReservedArticles.Add(storable as ReservedArticle);
                else if (storable is TimeTableCategory)
                    TimeTableCategories.Add(storable as TimeTableCategory);
                else if (storable is Insurance)
                    Insurances.Add(storable as Insurance);
                else if (storable is ProcessProjectRequiredDocumentDefinitionGroup)
                    ProcessProjectRequiredDocumentDefinitionGroups.Add(
                        storable as ProcessProjectRequiredDocumentDefinitionGroup);
                else if (storable is PersonRequiredDocumentDefinitionGroup)
                    PersonRequiredDocumentDefinitionGroups.Add(storable as PersonRequiredDocumentDefinitionGroup);
                else if (storable is ArticleWebShopVariation)
                    ArticleWebShopVariations.Add(storable as ArticleWebShopVariation);
                else if (storable is ProcessProjectProcessesGroup)
                    ProcessProjectProcessesGroups.Add(storable as ProcessProjectProcessesGroup);
                else if (storable is IxriNo.DataWarehouse.Models.Storable.BillingBasket)
                    BillingBaskets.Add(storable as IxriNo.DataWarehouse.Models.Storable.BillingBasket);
                else if (storable is BillingBasketPosition)
                    BillingBasketPositions.Add(storable as BillingBasketPosition);
                else if (storable is ScanCode)
                    ScanCodes.Add(storable as ScanCode);
                else if (storable is ClientArticleGroup)
                    ClientArticleGroups.Add(storable as ClientArticleGroup);
                else if (storable is SqlStatement)
                    SqlStatements.Add(storable as SqlStatement);
                else if (storable is ContainerArticleChild)
                    ContainerArticleChildren.Add(storable as ContainerArticleChild);
                else if (storable is PositionText)
                    PositionTexts.Add(storable as PositionText);
                else if (storable is ArticleSummaryText)
                    ArticleSummaryTexts.Add(storable as ArticleSummaryText);
                else if (storable is PaymentText)
                    PaymentTexts.Add(storable as PaymentText);
                else if (storable is ShippingText)
                    ShippingTexts.Add(storable as ShippingText);
                else if (storable is TaxText)
                    TaxTexts.Add(storable as TaxText);
                else if (storable is TermsText)
                    TermsTexts.Add(storable as TermsText);
                else if (storable is TextBlockText)
                    TextBlockTexts.Add(storable as TextBlockText);
                else if (storable is ArticleUserSortingNumber)
                    ArticleSummarySortingNumbers.Add(storable as ArticleUserSortingNumber);
                else if (storable is ProcessProjectProcessesGroupProcess)
                    ProcessProjectProcessesGroupProcesses.Add(storable as ProcessProjectProcessesGroupProcess);
                else if (storable is TurnoverGroup)
                    TurnoverGroups.Add(storable as TurnoverGroup);
                else if (storable is ReminderCategory)
                    ReminderCategories.Add(storable as ReminderCategory);
                else if (storable is GenericTextVariable)
                    GenericTextVariables.Add(storable as GenericTextVariable);
                else if (storable is PrintServer)
                    PrintServer.Add(storable as PrintServer);
                else if (storable is PriceList)
                    PriceLists.Add(storable as PriceList);
                else if (storable is Remuneration)
                    Remunerations.Add(storable as Remuneration);
                else if (storable is TimeTrackingPreset)
                    TimeTrackingPresets.Add(storable as TimeTrackingPreset);
                else if (storable is SubGroupTemplateSubGroup)
                    SubGroupTemplateSubGroups.Add(storable as SubGroupTemplateSubGroup);
                else if (storable is TimeTrackingPresetTemplate)
                    TimeTrackingPresetTemplates.Add(storable as TimeTrackingPresetTemplate);
                else if (storable is TimeTrackingPresetTemplatePreset)
                    TimeTrackingPresetTemplatePresets.Add(storable as TimeTrackingPresetTemplatePreset);
                else if (storable is ArticleLocationProtocol)
                    ArticleLocationProtocols.Add(storable as ArticleLocationProtocol);
                else if (storable is BelvidorConnection)
                    BelvidorConnections.Add(storable as BelvidorConnection);
                else if (storable is BreakTimeTracking)
                    BreakTimeTrackings.Add(storable as BreakTimeTracking);
                else if (storable is WorkingTimeModelTemplate)
                    WorkingTimeModelTemplates.Add(storable as WorkingTimeModelTemplate);
                else if (storable is PositionArticle)
                    PositionArticles.Add(storable as PositionArticle);
                else
                    return false;
                // Reached only after a branch matched, because the final else returns false before
                // this line. An object of an unlisted type is therefore reported as not added and
                // touches no collection.
                return true;
            }
            catch (Exception e)
            {
                // The exception is passed to the Log extension before being swallowed, so the
                // failure leaves a trace even though the caller only sees false.
                e.Log();
                // A false from here looks the same to the caller as a false for an unmatched type.
                // Code that needs to tell a failed add from an unsupported type cannot rely on the
                // return value alone.
                return false;
            }
        }
        #endregion
    }
}
