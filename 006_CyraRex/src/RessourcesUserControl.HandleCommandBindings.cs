/*
 * Wires up every command of the resources tab. For each area it creates a WPF CommandBinding that
 * pairs a routed command with an Executed handler and, in most cases, a permission check. It adds
 * the binding to this control's CommandBindings and points the matching navigation or ribbon
 * button at the command. The navigation entries all share CommandChangeContentExecuted. The area
 * entries also store their command in _commandCollection under a string key, and the context menus
 * built at the end receive that collection, so the registration must come before them.
 * CommandController.EnableVisibilityCommandHandling runs last, on the fully wired control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using CyraRex.ContextMenu;

namespace CyraRex
{
    /// <summary>
    /// Class of resource user control
    /// </summary>
    public partial class RessourcesUserControl : ITabUserControl
    {

        #region Private Methods

        /// <summary>
        /// Private method HandleCommandBindings
        /// </summary>
        private void HandleCommandBindings()
        {
            //CommandChangeContent - Command to change content
            var commandBindingCrew = new CommandBinding(CommandChangeContentCrew, CommandChangeContentExecuted, CanReadCrew);
            // Adding the binding to this control's CommandBindings is what makes the command
            // usable. A routed command raised inside the control bubbles up to here. WPF then asks
            // CanReadCrew whether it may run and calls CommandChangeContentExecuted when it does.
            // Without this Add no handler would be found, RoutedCommand.CanExecute would report
            // false, and the button would stay disabled.
            CommandBindings.Add(commandBindingCrew);
            // Assigning Command makes the button's enabled state follow the CanExecute result. A
            // user for whom CanReadCrew says no sees the crew navigation button greyed out. WPF
            // re-evaluates the check whenever CommandManager suggests a requery, not on every
            // frame.
            ButtonCrew.Command = CommandChangeContentCrew;
            // Every navigation area repeats the crew steps: a binding with its own read check,
            // registration on the control, and assignment to its button. All of them share
            // CommandChangeContentExecuted, which learns which area was chosen from
            // ExecutedRoutedEventArgs.Command. A new area therefore also has to be recognised by
            // that shared handler, not only wired here.
            var commandBindingTransport = new CommandBinding(CommandChangeContentTransport, CommandChangeContentExecuted, CanReadTransport);
            CommandBindings.Add(commandBindingTransport);
            ButtonTransport.Command = CommandChangeContentTransport;
            // The agents area is guarded by CanReadPersonUser, not by a check named after agents.
            // The hierarchy binding just below uses the same handler, so for any given user the
            // agents and agents hierarchy buttons are enabled or disabled together.
            var commandBindingAgents = new CommandBinding(CommandChangeContentAgents, CommandChangeContentExecuted, CanReadPersonUser);
            CommandBindings.Add(commandBindingAgents);
            ButtonAgents.Command = CommandChangeContentAgents;
            // The local name has no space before the equals sign, but the binding is built exactly
            // like its neighbours. Only the command, handler and check arguments matter to WPF;
            // the variable is not read again after the Add.
            var commandBindingAgentsHierarchy= new CommandBinding(CommandChangeContentAgentsHierarchy, CommandChangeContentExecuted, CanReadPersonUser);
            CommandBindings.Add(commandBindingAgentsHierarchy);
            ButtonAgentsHierarchy.Command = CommandChangeContentAgentsHierarchy;
            // Crew status and crew skills have their own checks, CanReadCrewStatus and
            // CanReadCrewSkill. Their buttons' enabled state is decided separately from
            // CanReadCrew, so access to the crew list does not by itself unlock these two areas.
            var commandBindingCrewStatus = new CommandBinding(CommandChangeContentCrewStatus, CommandChangeContentExecuted, CanReadCrewStatus);
            CommandBindings.Add(commandBindingCrewStatus);
            ButtonCrewStatus.Command = CommandChangeContentCrewStatus;
            var commandBindingCrewSkill = new CommandBinding(CommandChangeContentCrewSkills, CommandChangeContentExecuted, CanReadCrewSkill);
            CommandBindings.Add(commandBindingCrewSkill);
            ButtonCrewSkills.Command = CommandChangeContentCrewSkills;
            // In each binding the third argument is the only place where this method decides who
            // may open an area. Changing access to a single area therefore means changing its
            // CanRead handler, not the wiring here, which stays the same for every entry.
            var commandBindingTransportLicence = new CommandBinding(CommandChangeContentTransportLicence, CommandChangeContentExecuted, CanReadTransportLicence);
            CommandBindings.Add(commandBindingTransportLicence);
            ButtonTransportLicences.Command = CommandChangeContentTransportLicence;
            // Transport types, like the licences above, are a separate area from transport with
            // their own read check. Opening them does not depend on CanReadTransport.
            var commandBindingTransportType = new CommandBinding(CommandChangeContentTransportType, CommandChangeContentExecuted, CanReadTransportType);
            CommandBindings.Add(commandBindingTransportType);
            ButtonTransportTypes.Command = CommandChangeContentTransportType;
            var commandBindingPersonGroup = new CommandBinding(CommandChangeContentPersonGroup, CommandChangeContentExecuted, CanReadPersonGroup);
            CommandBindings.Add(commandBindingPersonGroup);
            ButtonPersonGroups.Command = CommandChangeContentPersonGroup;
            // Titles, production types, article groups, availability groups, article selection
            // groups and webshop groups follow one after another. Each has its own check, so the
            // buttons in this run can differ in enabled state for one user.
            var commandBindingTitle = new CommandBinding(CommandChangeContentTitle, CommandChangeContentExecuted, CanReadTitle);
            CommandBindings.Add(commandBindingTitle);
            ButtonTitles.Command = CommandChangeContentTitle;
            var commandBindingProductionType = new CommandBinding(CommandChangeContentProductionType, CommandChangeContentExecuted, CanReadProductionType);
            CommandBindings.Add(commandBindingProductionType);
            ButtonProductionTypes.Command = CommandChangeContentProductionType;
            var commandBindingArticleGroup = new CommandBinding(CommandChangeContentArticleGroup, CommandChangeContentExecuted, CanReadArticleGroup);
            CommandBindings.Add(commandBindingArticleGroup);
            ButtonArticleGroups.Command = CommandChangeContentArticleGroup;
            // Availability groups and article selection groups appear only in this navigation
            // block. No create, edit or delete commands for them are bound further down in this
            // method, so their ribbons, if any, get their commands elsewhere.
            var commandBindingAvailabilityGroup = new CommandBinding(CommandChangeContentAvailabilityGroup, CommandChangeContentExecuted, CanReadAvailabilityGroup);
            CommandBindings.Add(commandBindingAvailabilityGroup);
            ButtonAvailabilityGroups.Command = CommandChangeContentAvailabilityGroup;
            var commandBindingArticleSelectionGroup = new CommandBinding(CommandChangeContentArticleSelectionGroup, CommandChangeContentExecuted, CanReadArticleSelectionGroup);
            CommandBindings.Add(commandBindingArticleSelectionGroup);
            ButtonArticleSelectionGroups.Command = CommandChangeContentArticleSelectionGroup;
            var commandBindingWebShopGroup = new CommandBinding(CommandChangeContentWebShopGroup, CommandChangeContentExecuted, CanReadWebShopGroup);
            CommandBindings.Add(commandBindingWebShopGroup);
            ButtonWebShopGroups.Command = CommandChangeContentWebShopGroup;
            var commandBindingTextBlock = new CommandBinding(CommandChangeContentTextBlock, CommandChangeContentExecuted, CanReadTextBlock);
            CommandBindings.Add(commandBindingTextBlock);
            ButtonTextBlocks.Command = CommandChangeContentTextBlock;
            // Taxes, payments, terms and shippings come next. Each of these areas also gets a full
            // set of ribbon commands later in this method, including a set-default command, which
            // the navigation entries here know nothing about.
            var commandBindingTax = new CommandBinding(CommandChangeContentTax, CommandChangeContentExecuted, CanReadTax);
            CommandBindings.Add(commandBindingTax);
            ButtonTaxes.Command = CommandChangeContentTax;
            var commandBindingPayment = new CommandBinding(CommandChangeContentPayment, CommandChangeContentExecuted, CanReadPayment);
            CommandBindings.Add(commandBindingPayment);
            ButtonPayments.Command = CommandChangeContentPayment;
            var commandBindingTerms = new CommandBinding(CommandChangeContentTerms, CommandChangeContentExecuted, CanReadTerms);
            CommandBindings.Add(commandBindingTerms);
            ButtonTerms.Command = CommandChangeContentTerms;
            var commandBindingShipping = new CommandBinding(CommandChangeContentShipping, CommandChangeContentExecuted, CanReadShipping);
            CommandBindings.Add(commandBindingShipping);
            ButtonShippings.Command = CommandChangeContentShipping;
            var commandBindingDeppreciation = new CommandBinding(CommandChangeContentDepreciation, CommandChangeContentExecuted, CanReadDepreciation);
            CommandBindings.Add(commandBindingDeppreciation);
            ButtonDepriciations.Command = CommandChangeContentDepreciation;
            // The account navigation binding only governs opening the area. Account create, edit,
            // copy, delete, search and import are bound separately further down with their own
            // checks, so read access and write access are decided apart.
            var commandBindingAccount = new CommandBinding(CommandChangeContentAccount, CommandChangeContentExecuted, CanReadAccount);
            CommandBindings.Add(commandBindingAccount);
            ButtonAccounts.Command = CommandChangeContentAccount;
            // The day factor button is guarded by CanReadRentalScale. Further down, the commands
            // for this area use RentalScale field and handler names and RibbonRentalScale, but
            // they are stored under DayFactor keys. Both names therefore point at one area, and
            // the mapping has to be kept when either side is renamed.
            var commandBindingDayFactor = new CommandBinding(CommandChangeContentDayFactor, CommandChangeContentExecuted, CanReadRentalScale);
            CommandBindings.Add(commandBindingDayFactor);
            ButtonDayFactors.Command = CommandChangeContentDayFactor;
            var commandBindingProject = new CommandBinding(CommandChangeContentProject, CommandChangeContentExecuted, CanReadProject);
            CommandBindings.Add(commandBindingProject);
            ButtonProjects.Command = CommandChangeContentProject;
            // Warehouses and storage places are two navigation entries with separate checks.
            // Storage places later get more ribbon commands than warehouses: a default, a PDF
            // export and a CSV import.
            var commandBindingWarehouse = new CommandBinding(CommandChangeContentWarehouse, CommandChangeContentExecuted, CanReadWarehouse);
            CommandBindings.Add(commandBindingWarehouse);
            ButtonWarehouse.Command = CommandChangeContentWarehouse;
            var commandBindingWarehouseStoragePlace = new CommandBinding(CommandChangeContentWarehouseStoragePlace, CommandChangeContentExecuted, CanReadWarehouseStoragePlace);
            CommandBindings.Add(commandBindingWarehouseStoragePlace);
            ButtonWarehouseStoragePlace.Command = CommandChangeContentWarehouseStoragePlace;
            var commandBindingSalutation = new CommandBinding(CommandChangeContentSalutation, CommandChangeContentExecuted, CanReadSalutation);
            CommandBindings.Add(commandBindingSalutation);
            ButtonSalutation.Command = CommandChangeContentSalutation;
            // The report entry closes the first uninterrupted run. The groups separated by blank
            // lines below have the same shape and differ only in which command, check and button
            // they pair.
            var commandBindingReport = new CommandBinding(CommandChangeContentReport, CommandChangeContentExecuted, CanReadReport);
            CommandBindings.Add(commandBindingReport);
            ButtonReports.Command = CommandChangeContentReport;

            var commandBindingAssignment = new CommandBinding(CommandChangeContentAssignment, CommandChangeContentExecuted, CanReadAssignment);
            CommandBindings.Add(commandBindingAssignment);
            ButtonAssignment.Command = CommandChangeContentAssignment;
            var commandBindingZipCode = new CommandBinding(CommandChangeContentZipCode, CommandChangeContentExecuted, CanReadZipCode);
            CommandBindings.Add(commandBindingZipCode);
            ButtonZipCode.Command = CommandChangeContentZipCode;
            // The text block group area has its own command and CanReadTextBlockGroup check. It is
            // independent of the text block button bound earlier with CanReadTextBlock.
            var commandBindingTextBlockGroup = new CommandBinding(CommandChangeContentTextBlockGroup, CommandChangeContentExecuted, CanReadTextBlockGroup);
            CommandBindings.Add(commandBindingTextBlockGroup);
            ButtonTextBlockGroup.Command = CommandChangeContentTextBlockGroup;

            // Article condition templates, property groups, properties, examination date groups
            // and device check templates form the next group. Each has its own CanRead handler,
            // and none of them is added to _commandCollection.
            var commandBindingArticleConditionTemplate = new CommandBinding(CommandChangeContentArticleConditionTemplate, CommandChangeContentExecuted, CanReadArticleConditionTemplate);
            CommandBindings.Add(commandBindingArticleConditionTemplate);
            ButtonArticleConditionTemplate.Command = CommandChangeContentArticleConditionTemplate;
            var commandBindingPropertyGroups = new CommandBinding(CommandChangeContentPropertyGroups, CommandChangeContentExecuted, CanReadPropertyGroups);
            CommandBindings.Add(commandBindingPropertyGroups);
            ButtonPropertyGroups.Command = CommandChangeContentPropertyGroups;
            var commandBindingProperties = new CommandBinding(CommandChangeContentProperties, CommandChangeContentExecuted, CanReadProperties);
            CommandBindings.Add(commandBindingProperties);
            // The properties command goes to ButtonProperty, singular, while the property groups
            // command goes to ButtonPropertyGroups. Across this method the names of command, check
            // and button do not always match, so each triple has to be checked against the actual
            // fields rather than guessed from one name.
            ButtonProperty.Command = CommandChangeContentProperties;
            var commandBindingExaminationDateGroup = new CommandBinding(CommandChangeContentExaminationDateGroup, CommandChangeContentExecuted, CanReadExaminationDateGroup);
            CommandBindings.Add(commandBindingExaminationDateGroup);
            ButtonExaminationDateGroup.Command = CommandChangeContentExaminationDateGroup;
            // This binding is stored in commandBindingDeviceCheckTemplates, but the command is
            // CommandChangeContentDeviceCheckTemplate, singular. Its check,
            // CanReadDeviceCheckTemplates, is plural and its button is ButtonDeviceCheckTemplate,
            // singular.
            var commandBindingDeviceCheckTemplates = new CommandBinding(CommandChangeContentDeviceCheckTemplate, CommandChangeContentExecuted, CanReadDeviceCheckTemplates);
            CommandBindings.Add(commandBindingDeviceCheckTemplates);
            ButtonDeviceCheckTemplate.Command = CommandChangeContentDeviceCheckTemplate;

            // Holidays, utilization and counties are paired with checks whose names differ in
            // number from the commands: CanReadHolidays for CommandChangeContentHoliday and
            // CanReadCounties for CommandChangeContentCounty. The binding only requires the
            // references to exist and have matching delegate types.
            var commandBindingHoliday = new CommandBinding(CommandChangeContentHoliday, CommandChangeContentExecuted, CanReadHolidays);
            CommandBindings.Add(commandBindingHoliday);
            ButtonHoliday.Command = CommandChangeContentHoliday;
            var commandBindingUtilization = new CommandBinding(CommandChangeContentUtilization, CommandChangeContentExecuted, CanReadUtilization);
            CommandBindings.Add(commandBindingUtilization);
            ButtonUtilization.Command = CommandChangeContentUtilization;
            var commandBindingCounties = new CommandBinding(CommandChangeContentCounty, CommandChangeContentExecuted, CanReadCounties);
            CommandBindings.Add(commandBindingCounties);
            ButtonCounty.Command = CommandChangeContentCounty;

            // Service model types and error solutions are two navigation entries with separate
            // checks. Each is a single-step binding, so opening one says nothing about the other.
            var commandBindingServiceModelType = new CommandBinding(CommandChangeContentServiceModelType, CommandChangeContentExecuted, CanReadServiceModelTypes);
            CommandBindings.Add(commandBindingServiceModelType);
            ButtonServiceModelType.Command = CommandChangeContentServiceModelType;
            var commandBindingServiceModelErrorSolution = new CommandBinding(CommandChangeContentServiceModelErrorSolution, CommandChangeContentExecuted, CanReadServiceModelErrorSolutions);
            CommandBindings.Add(commandBindingServiceModelErrorSolution);
            ButtonServiceModelErrorSolution.Command = CommandChangeContentServiceModelErrorSolution;

            // The user group and user interface restriction entries follow the same scheme.
            // CanReadUserInterfacePersonUserGroupRestrictions is a separate handler from
            // CanReadPersonUserGroups, so access to the restriction area is decided on its own.
            var commandBindingPersonUserGroup = new CommandBinding(CommandChangeContentPersonUserGroup, CommandChangeContentExecuted, CanReadPersonUserGroups);
            CommandBindings.Add(commandBindingPersonUserGroup);
            ButtonPersonUserGroup.Command = CommandChangeContentPersonUserGroup;
            var commandBindingUserInterfacePersonUserGroupRestriction = new CommandBinding(CommandChangeContentUserInterfacePersonUserGroupRestriction, CommandChangeContentExecuted, CanReadUserInterfacePersonUserGroupRestrictions);
            CommandBindings.Add(commandBindingUserInterfacePersonUserGroupRestriction);
            ButtonUserInterfacePersonUserGroupRestriction.Command = CommandChangeContentUserInterfacePersonUserGroupRestriction;

            // Required document definitions and their groups are likewise two entries with two
            // checks. Opening the groups does not depend on being able to open the definitions.
            var commandBindingRequiredDocumentDefinition = new CommandBinding(CommandChangeContentRequiredDocumentDefinition, CommandChangeContentExecuted, CanReadRequiredDocumentDefinition);
            CommandBindings.Add(commandBindingRequiredDocumentDefinition);
            ButtonRequiredDocumentDefinition.Command = CommandChangeContentRequiredDocumentDefinition;
            var commandBindingRequiredDocumentDefinitionGroup = new CommandBinding(CommandChangeContentRequiredDocumentDefinitionGroup, CommandChangeContentExecuted, CanReadRequiredDocumentDefinitionGroup);
            CommandBindings.Add(commandBindingRequiredDocumentDefinitionGroup);
            ButtonRequiredDocumentDefinitionGroup.Command = CommandChangeContentRequiredDocumentDefinitionGroup;

            // Language items, languages, trades and exchange rates form the next group. As with
            // every navigation binding, the same Executed handler serves them and only the check
            // differs.
            var commandBindingLanguageItem = new CommandBinding(CommandChangeContentLanguageItem, CommandChangeContentExecuted, CanReadLanguageItem);
            CommandBindings.Add(commandBindingLanguageItem);
            ButtonLanguageItem.Command = CommandChangeContentLanguageItem;
            var commandBindingLanguage = new CommandBinding(CommandChangeContentLanguage, CommandChangeContentExecuted, CanReadLanguage);
            CommandBindings.Add(commandBindingLanguage);
            ButtonLanguage.Command = CommandChangeContentLanguage;
            var commandBindingTrades = new CommandBinding(CommandChangeContentTrades, CommandChangeContentExecuted, CanReadTrades);
            CommandBindings.Add(commandBindingTrades);
            ButtonTrades.Command = CommandChangeContentTrades;
            var commandBindingExchangeRate = new CommandBinding(CommandChangeContentExchangeRate, CommandChangeContentExecuted, CanReadExchangeRate);
            CommandBindings.Add(commandBindingExchangeRate);
            ButtonExchangeRate.Command = CommandChangeContentExchangeRate;
           // Process export configuration and transport package templates continue the list. Like
           // every navigation binding in this method they are not added to _commandCollection, so
           // they are not among the entries passed to ResourcesContextMenu at the end.
           var commandBindingProcessExportConfiguration = new CommandBinding(CommandChangeContentProcessExportConfiguration, CommandChangeContentExecuted, CanReadProcessExportConfiguration);
            CommandBindings.Add(commandBindingProcessExportConfiguration);
            ButtonProcessExportConfiguration.Command = CommandChangeContentProcessExportConfiguration;
            var commandBindingTransportPackageTemplates = new CommandBinding(CommandChangeContentTransportPackageTemplates, CommandChangeContentExecuted, CanReadTransportPackageTemplates);
            CommandBindings.Add(commandBindingTransportPackageTemplates);
            ButtonTransportPackageTemplates.Command = CommandChangeContentTransportPackageTemplates;

            var commandBindingVenues = new CommandBinding(CommandChangeContentVenues, CommandChangeContentExecuted, CanReadVenues);
            CommandBindings.Add(commandBindingVenues);
            ButtonVenues.Command = CommandChangeContentVenues;
            // The variable is named for group templates, but it holds the sub-group templates
            // binding, with CommandChangeContentSubGroupTemplates and ButtonSubGroupTemplates. The
            // local name has no effect once the binding has been added.
            var commandBindingGroupTemplates = new CommandBinding(CommandChangeContentSubGroupTemplates, CommandChangeContentExecuted, CanReadSubGroupTemplates);
            CommandBindings.Add(commandBindingGroupTemplates);
            ButtonSubGroupTemplates.Command = CommandChangeContentSubGroupTemplates;
            var commandBindingTransportExportSettingsTemplate = new CommandBinding(CommandChangeContentTransportExportSettingsTemplate, CommandChangeContentExecuted, CanReadTransportExportSettingsTemplate);
            CommandBindings.Add(commandBindingTransportExportSettingsTemplate);
            ButtonTransportExportSettingsTemplate.Command = CommandChangeContentTransportExportSettingsTemplate;

            // The transport shipment duration binding pairs
            // CommandChangeContentTransportShipmentDuration, singular, with
            // CanReadTransportShipmentDurations and ButtonTransportShipmentDurations, both plural.
            var commandBindingTransportShipmentDuration = new CommandBinding(CommandChangeContentTransportShipmentDuration, CommandChangeContentExecuted, CanReadTransportShipmentDurations);
            CommandBindings.Add(commandBindingTransportShipmentDuration);
            ButtonTransportShipmentDurations.Command = CommandChangeContentTransportShipmentDuration;
            var commandBindingInstallationProperties = new CommandBinding(CommandChangeContentInstallationProperties, CommandChangeContentExecuted, CanReadInstallationProperties);
            CommandBindings.Add(commandBindingInstallationProperties);
            ButtonInstallationProperties.Command = CommandChangeContentInstallationProperties;
            // Cost centers, cash books and regular costs each get their own read check. The cost
            // center command is singular while its button, ButtonCostCenters, is plural.
            var commandBindingCostCenter = new CommandBinding(CommandChangeContentCostCenter, CommandChangeContentExecuted, CanReadCostCenter);
            CommandBindings.Add(commandBindingCostCenter);
            ButtonCostCenters.Command = CommandChangeContentCostCenter;
            var commandBindingCashBooks = new CommandBinding(CommandChangeContentCashBooks, CommandChangeContentExecuted, CanReadCashBooks);
            CommandBindings.Add(commandBindingCashBooks);
            ButtonCashBooks.Command = CommandChangeContentCashBooks;
            var commandBindingRegularCosts = new CommandBinding(CommandChangeContentRegularCosts, CommandChangeContentExecuted, CanReadRegularCosts);
            CommandBindings.Add(commandBindingRegularCosts);
            ButtonRegularCosts.Command = CommandChangeContentRegularCosts;

            // Project fee scales and security deposit rates are separate areas with separate
            // checks. They are unrelated to the rental scale checks used for the day factor entry
            // above.
            var commandBindingProjectFeeScales = new CommandBinding(CommandChangeContentProjectFeeScales, CommandChangeContentExecuted, CanReadProjectFeeScales);
            CommandBindings.Add(commandBindingProjectFeeScales);
            ButtonProjectFeeScales.Command = CommandChangeContentProjectFeeScales;
            var commandBindingSecurityDepositRates = new CommandBinding(CommandChangeContentSecurityDepositRates, CommandChangeContentExecuted, CanReadSecurityDepositRates);
            CommandBindings.Add(commandBindingSecurityDepositRates);
            ButtonSecurityDepositRates.Command = CommandChangeContentSecurityDepositRates;
           // Cancellation reasons, competitors, release groups, UN numbers and cycle processes
           // follow the same three-step pattern. The odd indentation of this line has no effect.
           var commandBindingCancellationReasons = new CommandBinding(CommandChangeContentCancellationReasons, CommandChangeContentExecuted, CanReadCancellationReasons);
            CommandBindings.Add(commandBindingCancellationReasons);
            ButtonCancellationReasons.Command = CommandChangeContentCancellationReasons;
            var commandBindingCompetitors = new CommandBinding(CommandChangeContentCompetitors, CommandChangeContentExecuted, CanReadCompetitors);
            CommandBindings.Add(commandBindingCompetitors);
            ButtonCompetitors.Command = CommandChangeContentCompetitors;
            var commandBindingReleaseGroups = new CommandBinding(CommandChangeContentReleaseGroups, CommandChangeContentExecuted, CanReadReleaseGroups);
            CommandBindings.Add(commandBindingReleaseGroups);
            ButtonReleaseGroups.Command = CommandChangeContentReleaseGroups;
            var commandBindingUNNumbers = new CommandBinding(CommandChangeContentUNNumbers, CommandChangeContentExecuted, CanReadUNNumbers);
            CommandBindings.Add(commandBindingUNNumbers);
            ButtonUNNumbers.Command = CommandChangeContentUNNumbers;
            var commandBindingCycleProcesses = new CommandBinding(CommandChangeContentCycleProcesses, CommandChangeContentExecuted, CanReadCycleProcesses);
            CommandBindings.Add(commandBindingCycleProcesses);
            ButtonCycleProcesses.Command = CommandChangeContentCycleProcesses;

            // Mail accounts, dunning, SMTP and legal forms are bound here only for navigation. No
            // ribbon commands for them appear later in this method.
            var commandBindingMailAccounts = new CommandBinding(CommandChangeContentMailAccounts, CommandChangeContentExecuted, CanReadMailAccounts);
            CommandBindings.Add(commandBindingMailAccounts);
            ButtonMailAccounts.Command = CommandChangeContentMailAccounts;
            var commandBindingDunning = new CommandBinding(CommandChangeContentDunning, CommandChangeContentExecuted, CanReadDunning);
            CommandBindings.Add(commandBindingDunning);
            ButtonDunning.Command = CommandChangeContentDunning;
            var commandBindingSmtp = new CommandBinding(CommandChangeContentSmtp, CommandChangeContentExecuted, CanReadSmtp);
            CommandBindings.Add(commandBindingSmtp);
            ButtonSmtp.Command = CommandChangeContentSmtp;
            var commandBindingLegalForm = new CommandBinding(CommandChangeContentLegalForm, CommandChangeContentExecuted, CanReadLegalForm);
            CommandBindings.Add(commandBindingLegalForm);
            ButtonLegalForm.Command = CommandChangeContentLegalForm;

            // Departments, priorities and process project types continue the list. The priorities
            // command is assigned to ButtonPriority, singular, though command and check use the
            // plural.
            var commandBindingDepartments = new CommandBinding(CommandChangeContentDepartments, CommandChangeContentExecuted, CanReadDepartments);
            CommandBindings.Add(commandBindingDepartments);
            ButtonDepartments.Command = CommandChangeContentDepartments;
            var commandBindingPriorities = new CommandBinding(CommandChangeContentPriorities, CommandChangeContentExecuted, CanReadPriorities);
            CommandBindings.Add(commandBindingPriorities);
            ButtonPriority.Command = CommandChangeContentPriorities;
            var commandBindingProcessProjectType = new CommandBinding(CommandChangeContentProcessProjectType, CommandChangeContentExecuted, CanReadProcessProjectType);
            CommandBindings.Add(commandBindingProcessProjectType);
            ButtonProcessProjectType.Command = CommandChangeContentProcessProjectType;
            // Time table categories, insurances, time table templates, time tracking preset
            // templates and turnover groups each pair a plural command with a plural check and a
            // plural button field.
            var commandBindingTimeTableCategories = new CommandBinding(CommandChangeContentTimeTableCategories, CommandChangeContentExecuted, CanReadTimeTableCategories);
            CommandBindings.Add(commandBindingTimeTableCategories);
            ButtonTimeTableCategories.Command = CommandChangeContentTimeTableCategories;
            var commandBindingInsurance = new CommandBinding(CommandChangeContentInsurances, CommandChangeContentExecuted, CanReadInsurances);
            CommandBindings.Add(commandBindingInsurance);
            ButtonInsurances.Command = CommandChangeContentInsurances;
            var commandBindingTimeTableTemplates = new CommandBinding(CommandChangeContentTimeTableTemplates, CommandChangeContentExecuted, CanReadTimeTableTemplates);
            CommandBindings.Add(commandBindingTimeTableTemplates);
            ButtonTimeTableTemplates.Command = CommandChangeContentTimeTableTemplates;
            var commandBindingTimeTrackingPresetTemplates = new CommandBinding(CommandChangeContentTimeTrackingPresetTemplates, CommandChangeContentExecuted, CanReadTimeTrackingPresetTemplates);
            CommandBindings.Add(commandBindingTimeTrackingPresetTemplates);
            ButtonTimeTrackingPresetTemplates.Command = CommandChangeContentTimeTrackingPresetTemplates;
            var commandBindingTurnoverGroups = new CommandBinding(CommandChangeContentTurnoverGroups, CommandChangeContentExecuted, CanReadTurnoverGroups);
            CommandBindings.Add(commandBindingTurnoverGroups);
            ButtonTurnoverGroups.Command = CommandChangeContentTurnoverGroups;
            // Notice categories and reminder categories are two separate areas with separate
            // checks, even though they share one Executed handler with every other navigation
            // entry.
            var commandBindingNoticeCategories = new CommandBinding(CommandChangeContentNoticeCategories, CommandChangeContentExecuted, CanReadNoticeCategories);
            CommandBindings.Add(commandBindingNoticeCategories);
            ButtonNoticeCategories.Command = CommandChangeContentNoticeCategories;
            var commandBindingReminderCategories = new CommandBinding(CommandChangeContentReminderCategories, CommandChangeContentExecuted, CanReadReminderCategories);
            CommandBindings.Add(commandBindingReminderCategories);
            ButtonReminderCategories.Command = CommandChangeContentReminderCategories;
            var commandBindingDefaultSupplierArticles = new CommandBinding(CommandChangeContentDefaultSupplierArticles, CommandChangeContentExecuted, CanReadDefaultSupplierArticles);
            CommandBindings.Add(commandBindingDefaultSupplierArticles);
            // The default supplier articles command is attached to ButtonDefaultSupplies. This is
            // another case where the button field's name differs from the command and its check.
            ButtonDefaultSupplies.Command = CommandChangeContentDefaultSupplierArticles;
            var commandBindingGenericTextVariables = new CommandBinding(CommandChangeContentGenericTextVariables, CommandChangeContentExecuted, CanReadGenericTextVariables);
            CommandBindings.Add(commandBindingGenericTextVariables);
            ButtonGenericTextVariables.Command = CommandChangeContentGenericTextVariables;
            // Generic text variables and the print server are navigation entries only. Their
            // CanRead handlers decide whether the buttons are enabled.
            var commandBindingPrintServer = new CommandBinding(CommandChangeContentPrintServer, CommandChangeContentExecuted, CanReadPrintServer);
            CommandBindings.Add(commandBindingPrintServer);
            ButtonPrintServer.Command = CommandChangeContentPrintServer;
            var commandBindingWorkingTimeModelTemplates = new CommandBinding(CommandChangeContentWorkingTimeModelTemplates, CommandChangeContentExecuted, CanReadWorkingTimeModelTemplates);
            CommandBindings.Add(commandBindingWorkingTimeModelTemplates);
            // Working time model templates is the last navigation entry. Its button,
            // ButtonWorkingTimeModelTemplate, is singular, while the command and check use the
            // plural.
            ButtonWorkingTimeModelTemplate.Command = CommandChangeContentWorkingTimeModelTemplates;




            //CommandNewCrew - Command create new crew
            var commandBinding0 = new CommandBinding(CommandNewCrew, CommandNewCrewExecuted, CanCreateCrew);
            // From here on, the area commands begin with the crew ribbon. Each command is bound
            // with its own permission check, stored in _commandCollection under a string key, and
            // attached to a ribbon button. Later lookups use the key, so it must be used exactly
            // as spelled here. In several blocks below the key differs from the field name.
            CommandBindings.Add(commandBinding0);
            _commandCollection.Add("CommandNewCrew", CommandNewCrew);
            RibbonCrew.NewButton.Command = CommandNewCrew;

            //CommandEditCrew - Command edit crew
            var commandBindingEditCrew = new CommandBinding(CommandEditCrew, CommandEditCrewExecuted, CanEditCrew);
            CommandBindings.Add(commandBindingEditCrew);
            // From Edit on, the ribbon assignment comes before the collection entry, while for New
            // it came after. The two steps do not depend on each other, so their order within a
            // block has no effect.
            RibbonCrew.EditButton.Command = CommandEditCrew;
            _commandCollection.Add("CommandEditCrew", CommandEditCrew);

            //CommandCopyCrew - Command copy crew
            var commandBindingCopyCrew = new CommandBinding(CommandCopyCrew, CommandCopyCrewExecuted, CanCopyCrew);
            CommandBindings.Add(commandBindingCopyCrew);
            // Copy has its own check, CanCopyCrew, separate from CanCreateCrew. The copy button
            // can therefore be disabled while New stays enabled, or the reverse, depending on what
            // those handlers return.
            RibbonCrew.CopyButton.Command = CommandCopyCrew;
            _commandCollection.Add("CommandCopyCrew", CommandCopyCrew);

            //CommandDeleteCrew - Command delete crew
            var commandBindingDeleteCrew = new CommandBinding(CommandDeleteCrew, CommandDeleteCrewExecuted, CanDeleteCrew);
            CommandBindings.Add(commandBindingDeleteCrew);
            // Delete is guarded by CanDeleteCrew. The same area's Delete key, bound further down
            // to CommandDeleteGeneric, passes through no check in its own binding.
            RibbonCrew.DeleteButton.Command = CommandDeleteCrew;
            _commandCollection.Add("CommandDeleteCrew", CommandDeleteCrew);

            //CommandShowEmploymentCrew - Command show employment crew
            var commandBindingShowEmploymentCrew = new CommandBinding(CommandShowEmploymentCrew, CommandShowEmploymentCrewExecuted, CanReadCrew);
            // Showing a crew member's employment only needs read access, so it reuses CanReadCrew,
            // the check that also governs the crew navigation button. Whenever that button is
            // disabled, so is the employment button.
            CommandBindings.Add(commandBindingShowEmploymentCrew);
            RibbonCrew.ButtonEmployment.Command = CommandShowEmploymentCrew;
            _commandCollection.Add("CommandShowEmploymentCrew", CommandShowEmploymentCrew);

            //CommandArchiveCrew - Command archive crew
            var commandArchiveCrew = new CommandBinding(CommandArchiveCrew, CommandArchiveExecuted, CanArchiveCrew);
            // Archiving crew runs CommandArchiveExecuted, a handler with no area in its name,
            // whereas transport uses CommandArchiveTransportExecuted. Archive and unarchive each
            // have their own check, separate from the edit check.
            CommandBindings.Add(commandArchiveCrew);
            RibbonCrew.ArchiveButton.Command = CommandArchiveCrew;
            _commandCollection.Add("CommandArchiveCrew", CommandArchiveCrew);

            //CommandUnarchiveCrew - Command unarchive crew
            var commandUnarchiveCrew = new CommandBinding(CommandUnarchiveCrew, CommandUnarchiveExecuted, CanUnarchiveCrew);
            CommandBindings.Add(commandUnarchiveCrew);
            RibbonCrew.UnarchiveButton.Command = CommandUnarchiveCrew;
            _commandCollection.Add("CommandUnarchiveCrew", CommandUnarchiveCrew);

            //CommandExportPrintCrew - Command export print crew
            var commandBinding27CrewPrint = new CommandBinding(CommandPrintCrew, CommandExportPrintCrewExecuted, CanExportCrew);
            // The print, PDF, CSV and Excel exports for crew all share CanExportCrew. That single
            // check enables or disables the whole group of ordinary crew exports.
            CommandBindings.Add(commandBinding27CrewPrint);
            RibbonCrew.ExportPrintButton.Command = CommandPrintCrew;
            _commandCollection.Add("CommandPrintCrew", CommandPrintCrew);

            // The short print command gets a binding but no ribbon button and no
            // _commandCollection entry in this method. Whatever raises it must reference
            // CommandPrintCrewShort directly. The binding still supplies its handler and the
            // CanExportCrew check.
            var commandBinding27CrewPrintShort = new CommandBinding(CommandPrintCrewShort, CommandPrintCrewShortExecuted, CanExportCrew);
            CommandBindings.Add(commandBinding27CrewPrintShort);

            //CommandExportPdfCrew - Command export pdf crew
            var commandBinding27 = new CommandBinding(CommandExportPdfCrew, CommandExportPdfCrewExecuted, CanExportCrew);
            CommandBindings.Add(commandBinding27);
            RibbonCrew.ExportPDFButton.Command = CommandExportPdfCrew;
            _commandCollection.Add("CommandExportPdfCrew", CommandExportPdfCrew);

            //CommandExportCsvCrew - Command export csv crew
            var commandBinding28 = new CommandBinding(CommandExportCsvCrew, CommandExportCsvCrewExecuted, CanExportCrew);
            CommandBindings.Add(commandBinding28);
            RibbonCrew.ExportCSVButton.Command = CommandExportCsvCrew;
            _commandCollection.Add("CommandExportCsvCrew", CommandExportCsvCrew);

            //CommandExportExcelCrew - Command export excel crew
            var commandBinding29 = new CommandBinding(CommandExportExcelCrew, CommandExportExcelCrewExecuted, CanExportCrew);
            CommandBindings.Add(commandBinding29);
            RibbonCrew.ExportExcelButton.Command = CommandExportExcelCrew;
            _commandCollection.Add("CommandExportExcelCrew", CommandExportExcelCrew);

            //CommandExportDeploymentExcelCrew - Command export deployment excel crew
            var commandBindingDeploymentExcel = new CommandBinding(CommandExportDeploymentExcelCrew, CommandExportDeploymentExcelCrewExecuted, CanExportCrewTechnician);
            // The deployment Excel export is guarded by CanExportCrewTechnician, not
            // CanExportCrew. Its enabled state is therefore decided separately from the other crew
            // exports.
            CommandBindings.Add(commandBindingDeploymentExcel);
            RibbonCrew.ExportDeploymentExcelButton.Command = CommandExportDeploymentExcelCrew;
            _commandCollection.Add("CommandExportDeploymentExcelCrew", CommandExportDeploymentExcelCrew);

            //CommandCallTel1Crew - Command call telephone 1 crew
            var commandBindingCallCrew1 = new CommandBinding(CommandCallTel1Crew, CallPhone1Crew_Executed, CanContactCrewPhone1);
            // The telephone, mobile and email commands are bound and stored, but no ribbon button
            // is attached. They are exposed through _commandCollection, which the context menu
            // builder receives at the end. Here the key is CommandCallPhone1Crew while the field
            // is CommandCallTel1Crew, so lookups by string must use the key.
            CommandBindings.Add(commandBindingCallCrew1);
            _commandCollection.Add("CommandCallPhone1Crew", CommandCallTel1Crew);

            //CommandCallTel2Crew - Command call telephone 2 crew
            var commandBindingCallCrew2 = new CommandBinding(CommandCallTel2Crew, CallPhone2Crew_Executed, CanContactCrewPhone2);
            CommandBindings.Add(commandBindingCallCrew2);
            _commandCollection.Add("CommandCallPhone2Crew", CommandCallTel2Crew);

            //CommandCallMobileCrew - Command call mobile crew
            var commandBindingCallCrewMobile = new CommandBinding(CommandCallMobileCrew, CallMobileCrew_Executed, CanContactCrewMobile);
            // Each contact channel has its own check: CanContactCrewPhone1, CanContactCrewPhone2,
            // CanContactCrewMobile and CanContactCrewEmail. The matching menu entries can
            // therefore be enabled one channel at a time.
            CommandBindings.Add(commandBindingCallCrewMobile);
            _commandCollection.Add("CommandCallMobileCrew", CommandCallMobileCrew);

            //CommandImportCsvCrew - Command import csv crew
            var commandImportCsvCrew = new CommandBinding(CommandImportCsvCrew, CommandImportCsvCrewExecuted, CanCreateCrew);
            // CSV import adds records, so it reuses CanCreateCrew. It is attached to the ribbon
            // but, unlike the transport and account imports below, it is not stored in
            // _commandCollection, so no lookup by key will find it.
            CommandBindings.Add(commandImportCsvCrew);
            RibbonCrew.ImportCSVButton.Command = CommandImportCsvCrew;

            //CommandWriteEmailCrew - Command write email crew
            var commandWriteEmailCrew = new CommandBinding(CommandWriteEmailCrew, WriteEmailCrew_Executed, CanContactCrewEmail);
            CommandBindings.Add(commandWriteEmailCrew);
            _commandCollection.Add("CommandWriteEmailCrew", CommandWriteEmailCrew);

            //CommandSearchCrew - Command search crew
            var commandBindingCrewSearch = new CommandBinding(CommandSearchCrew, SearchCrewExecuted);
            // Search bindings are created without a CanExecute handler. A WPF CommandBinding that
            // has an Executed handler but no CanExecute handler reports the command as executable,
            // so the search button is enabled regardless of the user's permissions.
            CommandBindings.Add(commandBindingCrewSearch);
            RibbonCrew.SearchButton.Command = CommandSearchCrew;
            _commandCollection.Add("CommandSearchCrew", CommandSearchCrew);


            //CommandNewDriverLicence - Command create new transport licence
            var commandBinding30 = new CommandBinding(CommandNewDriverLicence, CommandNewDriverLicenceExecuted, CanCreateTransportLicence);
            // The transport licence commands use DriverLicence field and handler names but
            // TransportLicence keys. The search entry below is the exception: its key,
            // CommandSearchDriverLicence, keeps the field name. Lookups by string have to follow
            // this mapping exactly.
            CommandBindings.Add(commandBinding30);
            RibbonTransportLicences.NewButton.Command = CommandNewDriverLicence;
            _commandCollection.Add("CommandNewTransportLicence", CommandNewDriverLicence);

            //CommandEditDriverLicence - Command edit transport licence
            var commandBinding31 = new CommandBinding(CommandEditDriverLicence, CommandEditDriverLicenceExecuted, CanEditTransportLicence);
            CommandBindings.Add(commandBinding31);
            RibbonTransportLicences.EditButton.Command = CommandEditDriverLicence;
            _commandCollection.Add("CommandEditTransportLicence", CommandEditDriverLicence);

            //CommandCopyDriverLicence - Command copy transport licence
            var commandBindingCopyTransportLicence = new CommandBinding(CommandCopyDriverLicence, CommandCopyDriverLicenceExecuted, CanCopyTransportLicence);
            // Copying a licence has its own CanCopyTransportLicence check. As in the crew block,
            // the copy button's enabled state is decided separately from create.
            CommandBindings.Add(commandBindingCopyTransportLicence);
            RibbonTransportLicences.CopyButton.Command = CommandCopyDriverLicence;
            _commandCollection.Add("CommandCopyTransportLicence", CommandCopyDriverLicence);

            //CommandDeleteDriverLicence - Command delete transport licence
            var commandBinding32 = new CommandBinding(CommandDeleteDriverLicence, CommandDeleteDriverLicenceExecuted, CanDeleteTransportLicence);
            CommandBindings.Add(commandBinding32);
            RibbonTransportLicences.DeleteButton.Command = CommandDeleteDriverLicence;
            _commandCollection.Add("CommandDeleteTransportLicence", CommandDeleteDriverLicence);

            //CommandSearchDriverLicence - Command search transport licence
            var commandBandingDriverLicenceSearch = new CommandBinding(CommandSearchDriverLicence, SearchDriverLicenceExecuted);
            CommandBindings.Add(commandBandingDriverLicenceSearch);
            RibbonTransportLicences.SearchButton.Command = CommandSearchDriverLicence;
            _commandCollection.Add("CommandSearchDriverLicence", CommandSearchDriverLicence);


            //CommandNewTransportType - Command create new transport type
            var commandBinding33 = new CommandBinding(CommandNewTransportType, CommandNewTransportTypeExecuted, CanCreateTransportType);
            // Transport types use the five-command layout of new, edit, copy, delete and search.
            // Each has its own Can check except search, which has none and is therefore always
            // executable.
            CommandBindings.Add(commandBinding33);
            RibbonTransportType.NewButton.Command = CommandNewTransportType;
            _commandCollection.Add("CommandNewTransportType", CommandNewTransportType);

            //CommandEditTransportType - Command edit transport type
            var commandBinding34 = new CommandBinding(CommandEditTransportType, CommandEditTransportTypeExecuted, CanEditTransportType);
            CommandBindings.Add(commandBinding34);
            RibbonTransportType.EditButton.Command = CommandEditTransportType;
            _commandCollection.Add("CommandEditTransportType", CommandEditTransportType);

            //CommandCopyTransportType - Command copy transport type
            var commandBindingCopyTransportType = new CommandBinding(CommandCopyTransportType, CommandCopyTransportTypeExecuted, CanCopyTransportType);
            CommandBindings.Add(commandBindingCopyTransportType);
            RibbonTransportType.CopyButton.Command = CommandCopyTransportType;
            _commandCollection.Add("CommandCopyTransportType", CommandCopyTransportType);

            //CommandDeleteTransportType - Command delete transport type
            var commandBinding35 = new CommandBinding(CommandDeleteTransportType, CommandDeleteTransportTypeExecuted, CanDeleteTransportType);
            CommandBindings.Add(commandBinding35);
            RibbonTransportType.DeleteButton.Command = CommandDeleteTransportType;
            _commandCollection.Add("CommandDeleteTransportType", CommandDeleteTransportType);

            //CommandSearchTransportType - Command search transport type
            var commandBindingTransportTypeSearch = new CommandBinding(CommandSearchTransportType, SearchTransportTypeExecuted);
            CommandBindings.Add(commandBindingTransportTypeSearch);
            RibbonTransportType.SearchButton.Command = CommandSearchTransportType;
            _commandCollection.Add("CommandSearchTransportType", CommandSearchTransportType);


            //CommandNewShipping - Command create new shipping
            var commandBinding36 = new CommandBinding(CommandNewShipping, CommandNewShippingExecuted, CanCreateShipping);
            // Shipping adds a set-default command to the usual five. The grid for this area later
            // also gets the Delete gesture and its own context menu.
            CommandBindings.Add(commandBinding36);
            RibbonShipping.NewButton.Command = CommandNewShipping;
            _commandCollection.Add("CommandNewShipping", CommandNewShipping);

            //CommandEditShipping - Command edit shipping
            var commandBinding37 = new CommandBinding(CommandEditShipping, CommandEditShippingExecuted, CanEditShipping);
            CommandBindings.Add(commandBinding37);
            RibbonShipping.EditButton.Command = CommandEditShipping;
            _commandCollection.Add("CommandEditShipping", CommandEditShipping);

            //CommandCopyShipping - Command copy shipping
            var commandBindingCopyShipping = new CommandBinding(CommandCopyShipping, CommandCopyShippingExecuted, CanCopyShipping);
            CommandBindings.Add(commandBindingCopyShipping);
            RibbonShipping.CopyButton.Command = CommandCopyShipping;
            _commandCollection.Add("CommandCopyShipping", CommandCopyShipping);

            //CommandSetDefaultShipping - Command set default shipping
            var commandBindingSetDefaultShipping = new CommandBinding(CommandSetDefaultShipping, CommandSetDefaultShippingExecuted);
            // Setting the default shipping has no CanExecute handler. Unlike the payment default
            // below, it is not tied to the edit permission and stays executable whatever
            // CanEditShipping returns.
            CommandBindings.Add(commandBindingSetDefaultShipping);
            RibbonShipping.DefaultButton.Command = CommandSetDefaultShipping;
            _commandCollection.Add("CommandSetDefaultShipping", CommandSetDefaultShipping);

            //CommandDeleteShipping - Command delete shipping
            var commandBinding38 = new CommandBinding(CommandDeleteShipping, CommandDeleteShippingExecuted, CanDeleteShipping);
            CommandBindings.Add(commandBinding38);
            RibbonShipping.DeleteButton.Command = CommandDeleteShipping;
            _commandCollection.Add("CommandDeleteShipping", CommandDeleteShipping);

            //CommandSearchShipping - Command search shipping
            var commandBindingShippingSearch = new CommandBinding(CommandSearchShipping, SearchShippingExecuted);
            CommandBindings.Add(commandBindingShippingSearch);
            RibbonShipping.SearchButton.Command = CommandSearchShipping;
            _commandCollection.Add("CommandSearchShipping", CommandSearchShipping);


            //CommandNewPayment - Command create new payment
            var commandBinding39 = new CommandBinding(CommandNewPayment, CommandNewPaymentExecuted, CanCreatePayment);
            // Payments use the same layout as shipping: new, edit, copy, default, delete and
            // search. Each permission check is named after payments.
            CommandBindings.Add(commandBinding39);
            RibbonPayment.NewButton.Command = CommandNewPayment;
            _commandCollection.Add("CommandNewPayment", CommandNewPayment);

            //CommandEditPayment - Command edit payment
            var commandBinding40 = new CommandBinding(CommandEditPayment, CommandEditPaymentExecuted, CanEditPayment);
            CommandBindings.Add(commandBinding40);
            RibbonPayment.EditButton.Command = CommandEditPayment;
            _commandCollection.Add("CommandEditPayment", CommandEditPayment);

            //CommandCopyPayment - Command copy payment
            var commandBindingCopyPayment = new CommandBinding(CommandCopyPayment, CommandCopyPaymentExecuted, CanCopyPayment);
            CommandBindings.Add(commandBindingCopyPayment);
            RibbonPayment.CopyButton.Command = CommandCopyPayment;
            _commandCollection.Add("CommandCopyPayment", CommandCopyPayment);

            //CommandSetDefaultPayment - Command set default
            var commandBindingSetDefaultPayment = new CommandBinding(CommandSetDefaultPayment, CommandSetDefaultPaymentExecuted, CanEditPayment);
            // The payment default is guarded by CanEditPayment, so the default and edit buttons
            // share one enabled state. Shipping, terms and tax set their defaults with no check at
            // all.
            CommandBindings.Add(commandBindingSetDefaultPayment);
            RibbonPayment.DefaultButton.Command = CommandSetDefaultPayment;
            _commandCollection.Add("CommandSetDefaultPayment", CommandSetDefaultPayment);

            //CommandDeletePayment - Command delete payment
            var commandBinding41 = new CommandBinding(CommandDeletePayment, CommandDeletePaymentExecuted, CanDeletePayment);
            CommandBindings.Add(commandBinding41);
            RibbonPayment.DeleteButton.Command = CommandDeletePayment;
            _commandCollection.Add("CommandDeletePayment", CommandDeletePayment);

            //CommandSearchPayment - Command search payment
            var commandBindingPaymentSearch = new CommandBinding(CommandSearchPayment, SearchPaymentExecuted);
            CommandBindings.Add(commandBindingPaymentSearch);
            RibbonPayment.SearchButton.Command = CommandSearchPayment;
            _commandCollection.Add("CommandSearchPayment", CommandSearchPayment);


            //CommandNewTerm - Command create new terms
            var commandBinding42 = new CommandBinding(CommandNewTerm, CommandNewTermExecuted, CanCreateTerms);
            // The terms commands are held in singular fields such as CommandNewTerm but stored
            // under plural keys such as CommandNewTerms. The handlers, CommandEditTermsExecuted
            // and the rest, use the plural too.
            CommandBindings.Add(commandBinding42);
            RibbonTerms.NewButton.Command = CommandNewTerm;
            _commandCollection.Add("CommandNewTerms", CommandNewTerm);

            //CommandEditTerm - Command edit terms
            var commandBinding43 = new CommandBinding(CommandEditTerm, CommandEditTermsExecuted, CanEditTerms);
            CommandBindings.Add(commandBinding43);
            RibbonTerms.EditButton.Command = CommandEditTerm;
            _commandCollection.Add("CommandEditTerms", CommandEditTerm);

            //CommandCopyTerm
            var commandBindingCopyTerms = new CommandBinding(CommandCopyTerm, CommandCopyTermsExecuted, CanCopyTerms);
            CommandBindings.Add(commandBindingCopyTerms);
            RibbonTerms.CopyButton.Command = CommandCopyTerm;
            _commandCollection.Add("CommandCopyTerms", CommandCopyTerm);

            //CommandSetDefaultTerm - Command set default terms
            var commandBindingSetDefaultTerms = new CommandBinding(CommandSetDefaultTerm, CommandSetDefaultTermsExecuted);
            // Like shipping and tax, the terms default is bound without a permission check, so it
            // is always executable.
            CommandBindings.Add(commandBindingSetDefaultTerms);
            RibbonTerms.DefaultButton.Command = CommandSetDefaultTerm;
            _commandCollection.Add("CommandSetDefaultTerms", CommandSetDefaultTerm);

            //CommandDeleteTerm - Command delete terms
            var commandBinding44 = new CommandBinding(CommandDeleteTerm, CommandDeleteTermsExecuted, CanDeleteTerms);
            CommandBindings.Add(commandBinding44);
            RibbonTerms.DeleteButton.Command = CommandDeleteTerm;
            _commandCollection.Add("CommandDeleteTerms", CommandDeleteTerm);

            //CommandSearchTerm - Command search terms
            var commandBindingTermSearch = new CommandBinding(CommandSearchTerm, SearchTermsExecuted);
            CommandBindings.Add(commandBindingTermSearch);
            RibbonTerms.SearchButton.Command = CommandSearchTerm;
            // The search entry breaks the plural pattern. Its key is CommandSearchTerm, singular,
            // while its siblings are CommandNewTerms, CommandEditTerms, CommandCopyTerms,
            // CommandSetDefaultTerms and CommandDeleteTerms.
            _commandCollection.Add("CommandSearchTerm", CommandSearchTerm);


            //CommandNewTax - Command create new tax
            var commandBinding45 = new CommandBinding(CommandNewTax, CommandNewTaxExecuted, CanCreateTax);
            // Taxes repeat the payment layout, including a set-default command. Their fields,
            // handlers and keys all use the same singular spelling, so key and field names match.
            CommandBindings.Add(commandBinding45);
            RibbonTax.NewButton.Command = CommandNewTax;
            _commandCollection.Add("CommandNewTax", CommandNewTax);

            //CommandEditTax - Command edit tax
            var commandBinding46 = new CommandBinding(CommandEditTax, CommandEditTaxExecuted, CanEditTax);
            CommandBindings.Add(commandBinding46);
            RibbonTax.EditButton.Command = CommandEditTax;
            _commandCollection.Add("CommandEditTax", CommandEditTax);

            //CommandCopyTax
            var commandBindingCopyTax = new CommandBinding(CommandCopyTax, CommandCopyTaxExecuted, CanCopyTax);
            CommandBindings.Add(commandBindingCopyTax);
            RibbonTax.CopyButton.Command = CommandCopyTax;
            _commandCollection.Add("CommandCopyTax", CommandCopyTax);

            //CommandSetDefaultTax
            var commandBindingSetDefaultTax = new CommandBinding(CommandSetDefaultTax, CommandSetDefaultTaxExecuted);
            // The tax default has no CanExecute handler, so it does not depend on CanEditTax.
            CommandBindings.Add(commandBindingSetDefaultTax);
            RibbonTax.DefaultButton.Command = CommandSetDefaultTax;
            _commandCollection.Add("CommandSetDefaultTax", CommandSetDefaultTax);

            //CommandDeleteTax - Command delete tax
            var commandBinding47 = new CommandBinding(CommandDeleteTax, CommandDeleteTaxExecuted, CanDeleteTax);
            CommandBindings.Add(commandBinding47);
            RibbonTax.DeleteButton.Command = CommandDeleteTax;
            _commandCollection.Add("CommandDeleteTax", CommandDeleteTax);

            //CommandSearchTax - Command search tax
            var commandBindingTaxSearch = new CommandBinding(CommandSearchTax, SearchTaxExecuted);
            CommandBindings.Add(commandBindingTaxSearch);
            RibbonTax.SearchButton.Command = CommandSearchTax;
            _commandCollection.Add("CommandSearchTax", CommandSearchTax);

            //CommandNewTitle - Command create new title
            var commandBinding48 = new CommandBinding(CommandNewTitle, CommandNewTitleExecuted, CanCreateTitle);
            // Titles have no set-default command. Their block is new, edit, copy, delete and
            // search, with keys that match the field names.
            CommandBindings.Add(commandBinding48);
            RibbonTitles.NewButton.Command = CommandNewTitle;
            _commandCollection.Add("CommandNewTitle", CommandNewTitle);

            //CommandEditTitle - Command edit title
            var commandBinding49 = new CommandBinding(CommandEditTitle, CommandEditTitleExecuted, CanEditTitle);
            CommandBindings.Add(commandBinding49);
            RibbonTitles.EditButton.Command = CommandEditTitle;
            _commandCollection.Add("CommandEditTitle", CommandEditTitle);

            //CommandCopyTitle
            var commandBindingCopyTitle = new CommandBinding(CommandCopyTitle, CommandCopyTitleExecuted, CanCopyTitle);
            CommandBindings.Add(commandBindingCopyTitle);
            RibbonTitles.CopyButton.Command = CommandCopyTitle;
            _commandCollection.Add("CommandCopyTitle", CommandCopyTitle);

            //CommandDeleteTitle - Command delete title
            var commandBinding50 = new CommandBinding(CommandDeleteTitle, CommandDeleteTitleExecuted, CanDeleteTitle);
            CommandBindings.Add(commandBinding50);
            RibbonTitles.DeleteButton.Command = CommandDeleteTitle;
            _commandCollection.Add("CommandDeleteTitle", CommandDeleteTitle);

            //CommandSearchTitle - Command search title
            var commandBindingTitleSearch = new CommandBinding(CommandSearchTitle, SearchTitleExecuted);
            CommandBindings.Add(commandBindingTitleSearch);
            RibbonTitles.SearchButton.Command = CommandSearchTitle;
            _commandCollection.Add("CommandSearchTitle", CommandSearchTitle);


            //CommandNewTextBlock - Command create new textblock
            var commandBinding51 = new CommandBinding(CommandNewTextBlock, CommandNewTextBlockExecuted, CanCreateTextBlock);
            // Text blocks use the five-command layout. Their context menu at the end is the only
            // one requested with an extra argument.
            CommandBindings.Add(commandBinding51);
            RibbonTextBlock.NewButton.Command = CommandNewTextBlock;
            _commandCollection.Add("CommandNewTextBlock", CommandNewTextBlock);

            //CommandEditTextBlock - Command edit textblock
            var commandBinding52 = new CommandBinding(CommandEditTextBlock, CommandEditTextBlockExecuted, CanEditTextBlock);
            CommandBindings.Add(commandBinding52);
            RibbonTextBlock.EditButton.Command = CommandEditTextBlock;
            _commandCollection.Add("CommandEditTextBlock", CommandEditTextBlock);

            //CommandCopyTextBlock - Command copy textblock
            var commandBindingCopyTextBlock = new CommandBinding(CommandCopyTextBlock, CommandCopyTextBlockExecuted, CanCopyTextBlock);
            CommandBindings.Add(commandBindingCopyTextBlock);
            RibbonTextBlock.CopyButton.Command = CommandCopyTextBlock;
            _commandCollection.Add("CommandCopyTextBlock", CommandCopyTextBlock);

            //CommandDeleteTextBlock - Command delete textblock
            var commandBinding53 = new CommandBinding(CommandDeleteTextBlock, CommandDeleteTextBlockExecuted, CanDeleteTextBlock);
            CommandBindings.Add(commandBinding53);
            RibbonTextBlock.DeleteButton.Command = CommandDeleteTextBlock;
            _commandCollection.Add("CommandDeleteTextBlock", CommandDeleteTextBlock);

            //CommandSearchTextBlock - Command search textblock
            var commandBindingTextBlockSearch = new CommandBinding(CommandSearchTextBlock, SearchTextBlockExecuted);
            CommandBindings.Add(commandBindingTextBlockSearch);
            RibbonTextBlock.SearchButton.Command = CommandSearchTextBlock;
            _commandCollection.Add("CommandSearchTextBlock", CommandSearchTextBlock);


            //CommandNewArticleGroup - Command create new article group
            var commandBinding54 = new CommandBinding(CommandNewArticleGroup, CommandNewArticleGroupExecuted, CanCreateArticleGroup);
            // Article groups get new, edit, delete and search but no copy command in this method.
            // Their view is a tree, TreeViewArticleGroup, rather than a grid, and it receives the
            // Delete gesture and context menu further down.
            CommandBindings.Add(commandBinding54);
            RibbonArticleGroup.NewButton.Command = CommandNewArticleGroup;
            _commandCollection.Add("CommandNewArticleGroup", CommandNewArticleGroup);

            //CommandEditArticleGroup - Command edit article group
            var commandBinding55 = new CommandBinding(CommandEditArticleGroup, CommandEditArticleGroupExecuted, CanEditArticleGroup);
            CommandBindings.Add(commandBinding55);
            RibbonArticleGroup.EditButton.Command = CommandEditArticleGroup;
            _commandCollection.Add("CommandEditArticleGroup", CommandEditArticleGroup);

            //CommandDeleteArticleGroup - Command delete article group
            var commandBinding56 = new CommandBinding(CommandDeleteArticleGroup, CommandDeleteArticleGroupExecuted, CanDeleteArticleGroup);
            CommandBindings.Add(commandBinding56);
            RibbonArticleGroup.DeleteButton.Command = CommandDeleteArticleGroup;
            _commandCollection.Add("CommandDeleteArticleGroup", CommandDeleteArticleGroup);

            //CommandSearchArticleGroup - Command search article group
            var commandBindingTextArticleGroupSearch = new CommandBinding(CommandSearchArticleGroup, SearchArticleGroupExecuted);
            CommandBindings.Add(commandBindingTextArticleGroupSearch);
            RibbonArticleGroup.SearchButton.Command = CommandSearchArticleGroup;
            _commandCollection.Add("CommandSearchArticleGroup", CommandSearchArticleGroup);


            //CommandNewTransport - Command create new transport
            var commandBinding57 = new CommandBinding(CommandNewTransport, CommandNewTransportExecuted, CanCreateTransport);
            // Transport mirrors the crew block, with CRUD, an employment view, archive, exports
            // and import, but it has no contact commands.
            CommandBindings.Add(commandBinding57);
            RibbonTransport.NewButton.Command = CommandNewTransport;
            _commandCollection.Add("CommandNewTransport", CommandNewTransport);

            //CommandEditTransport - Command edit transport
            var commandBinding58 = new CommandBinding(CommandEditTransport, CommandEditTransportExecuted, CanEditTransport);
            CommandBindings.Add(commandBinding58);
            RibbonTransport.EditButton.Command = CommandEditTransport;
            _commandCollection.Add("CommandEditTransport", CommandEditTransport);

            //CommandCopyTransport - Command copy transport
            var commandBindingCopyTransport = new CommandBinding(CommandCopyTransport, CommandCopyTransportExecuted, CanCopyTransport);
            CommandBindings.Add(commandBindingCopyTransport);
            RibbonTransport.CopyButton.Command = CommandCopyTransport;
            _commandCollection.Add("CommandCopyTransport", CommandCopyTransport);

            //CommandDeleteTransport - Command delete transport
            var commandBinding59 = new CommandBinding(CommandDeleteTransport, CommandDeleteTransportExecuted, CanDeleteTransport);
            CommandBindings.Add(commandBinding59);
            RibbonTransport.DeleteButton.Command = CommandDeleteTransport;
            _commandCollection.Add("CommandDeleteTransport", CommandDeleteTransport);

            //CommandShowEmploymentTransport - Command show employment transport
            var commandBindingShowEmploymentTransport = new CommandBinding(CommandShowEmploymentTransport, CommandShowEmploymentTransportExecuted, CanReadTransport);
            // The transport employment view reuses CanReadTransport, the same check as the
            // transport navigation button, just as crew does with CanReadCrew.
            CommandBindings.Add(commandBindingShowEmploymentTransport);
            RibbonTransport.ButtonEmployment.Command = CommandShowEmploymentTransport;
            _commandCollection.Add("CommandShowEmploymentTransport", CommandShowEmploymentTransport);

            //CommandArchiveTransport - Command archive transport
            var commandArchiveTransport = new CommandBinding(CommandArchiveTransport, CommandArchiveTransportExecuted, CanArchiveTransport);
            // Transport archiving has its own handler, CommandArchiveTransportExecuted. Its
            // checks, CanArchiveTransport and CanUnarchiveTransport, are separate from the crew
            // ones.
            CommandBindings.Add(commandArchiveTransport);
            RibbonTransport.ArchiveButton.Command = CommandArchiveTransport;
            _commandCollection.Add("CommandArchiveTransport", CommandArchiveTransport);

            //CommandUnarchiveTransport - Command unarchive transport
            var commandUnarchiveTransport = new CommandBinding(CommandUnarchiveTransport, CommandUnarchiveTransportExecuted, CanUnarchiveTransport);
            CommandBindings.Add(commandUnarchiveTransport);
            RibbonTransport.UnarchiveButton.Command = CommandUnarchiveTransport;
            _commandCollection.Add("CommandUnarchiveTransport", CommandUnarchiveTransport);

            //CommandExportPrintTransport - Command export print transport
            var commandBinding67 = new CommandBinding(CommandPrintTransport, CommandExportPrintTransportExecuted, CanExportTransport);
            CommandBindings.Add(commandBinding67);
            RibbonTransport.ExportPrintButton.Command = CommandPrintTransport;
            _commandCollection.Add("CommandPrintTransport", CommandPrintTransport);
            // The transport print also gets a keyboard gesture for Key.O on this control, through
            // the three-argument AddKeyGesture overload. Key.O is registered again on the same
            // element near the end, for CommandPrintGeneric.
            Auxiliaries.AddKeyGesture(this, Key.O, CommandPrintTransport);

            // As with crew, the short transport print is bound with CanExportTransport but
            // attached to no button and no collection key here.
            var commandBinding67TransportPrintShort = new CommandBinding(CommandPrintTransportShort, CommandPrintTransportShortExecuted, CanExportTransport);
            CommandBindings.Add(commandBinding67TransportPrintShort);

            //CommandExportPdfTransport - Command export pdf transport
            var commandBinding68 = new CommandBinding(CommandExportPdfTransport, CommandExportPdfTransportExecuted, CanExportTransport);
            CommandBindings.Add(commandBinding68);
            RibbonTransport.ExportPDFButton.Command = CommandExportPdfTransport;
            _commandCollection.Add("CommandExportPdfTransport", CommandExportPdfTransport);
            // Key.P is attached here to the transport PDF export and later, on the same element,
            // to CommandExportPdfGeneric, in the same way as the Key.O pair above.
            Auxiliaries.AddKeyGesture(this, Key.P, CommandExportPdfTransport);

            //CommandExportCsvTransport - Command export csv transport
            var commandBinding69 = new CommandBinding(CommandExportCsvTransport, CommandExportCsvTransportExecuted, CanExportTransport);
            CommandBindings.Add(commandBinding69);
            RibbonTransport.ExportCSVButton.Command = CommandExportCsvTransport;
            _commandCollection.Add("CommandExportCsvTransport", CommandExportCsvTransport);

            //CommandExportExcelTransport - Command export excel transport
            var commandBinding70 = new CommandBinding(CommandExportExcelTransport, CommandExportExcelTransportExecuted, CanExportTransport);
            CommandBindings.Add(commandBinding70);
            RibbonTransport.ExportExcelButton.Command = CommandExportExcelTransport;
            _commandCollection.Add("CommandExportExcelTransport", CommandExportExcelTransport);

            //CommandImportCsvTransport - Command import csv transport
            var commandImportCsvTransport = new CommandBinding(CommandImportCsvTransport, CommandImportCsvTransportExecuted, CanCreateTransport);
            // The transport CSV import reuses CanCreateTransport. Unlike the crew import, it is
            // stored in _commandCollection, so context menus can reach it by key.
            CommandBindings.Add(commandImportCsvTransport);
            RibbonTransport.ImportCSVButton.Command = CommandImportCsvTransport;
            _commandCollection.Add("CommandImportCsvTransport", CommandImportCsvTransport);

            //CommandSearchTransport - Command search transport
            var commandBindingTransportSearch = new CommandBinding(CommandSearchTransport, SearchTransportExecuted);
            CommandBindings.Add(commandBindingTransportSearch);
            RibbonTransport.SearchButton.Command = CommandSearchTransport;
            _commandCollection.Add("CommandSearchTransport", CommandSearchTransport);


            //CommandNewAgent - Command create new agent
            var commandBinding71 = new CommandBinding(CommandNewAgent, CommandNewAgentExecuted, CanCreatePersonUser);
            // Agents are guarded by the PersonUser checks: CanCreatePersonUser, CanEditPersonUser,
            // CanCopyPersonUser and CanDeletePersonUser. These belong to the same family as
            // CanReadPersonUser, which governs the agents navigation button.
            CommandBindings.Add(commandBinding71);
            RibbonAgent.NewButton.Command = CommandNewAgent;
            _commandCollection.Add("CommandNewAgent", CommandNewAgent);

            //CommandEditAgent - Command edit agent
            var commandBinding72 = new CommandBinding(CommandEditAgent, CommandEditAgentExecuted, CanEditPersonUser);
            CommandBindings.Add(commandBinding72);
            RibbonAgent.EditButton.Command = CommandEditAgent;
            _commandCollection.Add("CommandEditAgent", CommandEditAgent);

            //CommandCopyAgent - Command copy agent
            var commandBindingCopyAgent = new CommandBinding(CommandCopyAgent, CommandCopyAgentExecuted, CanCopyPersonUser);
            CommandBindings.Add(commandBindingCopyAgent);
            RibbonAgent.CopyButton.Command = CommandCopyAgent;
            _commandCollection.Add("CommandCopyAgent", CommandCopyAgent);

            //CommandDeleteAgent - Command delete agent
            var commandBinding73 = new CommandBinding(CommandDeleteAgent, CommandDeleteAgentExecuted, CanDeletePersonUser);
            CommandBindings.Add(commandBinding73);
            RibbonAgent.DeleteButton.Command = CommandDeleteAgent;
            _commandCollection.Add("CommandDeleteAgent", CommandDeleteAgent);

            //CommandCallPhone1Agent - Command call telpehone 1 agent
            var commandBindingCallAgent1 = new CommandBinding(CommandCallPhone1Agent, CallPhone1Agent_Executed, CanContactPersonUserPhone1);
            // The agent contact commands use Phone in both field and key, unlike the crew ones,
            // whose fields use Tel. Each has its own CanContactPersonUser check, and none has a
            // ribbon button.
            CommandBindings.Add(commandBindingCallAgent1);
            _commandCollection.Add("CommandCallPhone1Agent", CommandCallPhone1Agent);

            //CommandCallPhone2Agent - Command call telephone 2 agent
            var commandBindingCallAgent2 = new CommandBinding(CommandCallPhone2Agent, CallPhone2Agent_Executed, CanContactPersonUserPhone2);
            CommandBindings.Add(commandBindingCallAgent2);
            _commandCollection.Add("CommandCallPhone2Agent", CommandCallPhone2Agent);

            //CommandCallMobileAgent - Command call mobile agent
            var commandBindingCallAgentMobile = new CommandBinding(CommandCallMobileAgent, CallMobileAgent_Executed, CanContactPersonUserMobile);
            CommandBindings.Add(commandBindingCallAgentMobile);
            _commandCollection.Add("CommandCallMobileAgent", CommandCallMobileAgent);

            //CommandWriteEmailAgent - Command write email agent
            var commandWriteEmailAgent = new CommandBinding(CommandWriteEmailAgent, WriteEmailAgent_Executed, CanContactPersonUserEmail);
            CommandBindings.Add(commandWriteEmailAgent);
            _commandCollection.Add("CommandWriteEmailAgent", CommandWriteEmailAgent);

            //CommandSearchAgent - Command search agent
            var commandBindingAgentSearch = new CommandBinding(CommandSearchAgent, SearchAgentExecuted);
            CommandBindings.Add(commandBindingAgentSearch);
            RibbonAgent.SearchButton.Command = CommandSearchAgent;
            _commandCollection.Add("CommandSearchAgent", CommandSearchAgent);

            //CommandSendColumnsToUser - Command send grid layout to user
            var commandBindingSendColumnsToUser = new CommandBinding(CommandSendColumnsToUser, CommandSendColumnsToUser_Executed, CanEditPersonUser);
            // Sending grid columns or the tab layout to a user requires CanEditPersonUser, the
            // same check as editing an agent. Neither command gets a ribbon button in this method;
            // both are exposed through _commandCollection.
            CommandBindings.Add(commandBindingSendColumnsToUser);
            _commandCollection.Add("CommandSendColumnsToUser", CommandSendColumnsToUser);

            //CommandSendTabLayoutToUser - Command send tab layout to user
            var commandBindingSendTabLayoutToUser = new CommandBinding(CommandSendTabLayoutToUser, CommandSendTabLayoutToUser_Executed, CanEditPersonUser);
            CommandBindings.Add(commandBindingSendTabLayoutToUser);
            _commandCollection.Add("CommandSendTabLayoutToUser", CommandSendTabLayoutToUser);


            //CommandEditAgentsHierarchy - Command edit agents hierarchy
            var commandBinding74 = new CommandBinding(CommandEditAgentsHierarchy, CommandEditAgentsHierarchyExecuted, CanEditAgentsHierarchy);
            // The agents hierarchy has only edit and search. Its edit check,
            // CanEditAgentsHierarchy, is separate from CanEditPersonUser, while its navigation
            // button uses CanReadPersonUser.
            CommandBindings.Add(commandBinding74);
            RibbonAgentsHierarchy.EditButton.Command = CommandEditAgentsHierarchy;
            _commandCollection.Add("CommandEditAgentsHierarchy", CommandEditAgentsHierarchy);

            //CommandSearchAgentsHierarchy - Command search agents hierarchy
            var commandBindingAgentsHierarchySearch = new CommandBinding(CommandSearchAgentsHierarchy, SearchAgentsHierarchyExecuted);
            CommandBindings.Add(commandBindingAgentsHierarchySearch);
            RibbonAgentsHierarchy.SearchButton.Command = CommandSearchAgentsHierarchy;
            _commandCollection.Add("CommandSearchAgentsHierarchy", CommandSearchAgentsHierarchy);


            //CommandNewProductionType - Command create new production type
            var commandBinding75 = new CommandBinding(CommandNewProductionType, CommandNewProductionTypeExecuted, CanCreateProductionType);
            // Production types use the five-command layout. Their keys match the field names one
            // to one.
            CommandBindings.Add(commandBinding75);
            RibbonProductionType.NewButton.Command = CommandNewProductionType;
            _commandCollection.Add("CommandNewProductionType", CommandNewProductionType);

            //CommandEditProductionType - Command edit production type
            var commandBinding76 = new CommandBinding(CommandEditProductionType, CommandEditProductionTypeExecuted, CanEditProductionType);
            CommandBindings.Add(commandBinding76);
            RibbonProductionType.EditButton.Command = CommandEditProductionType;
            _commandCollection.Add("CommandEditProductionType", CommandEditProductionType);

            //CommandCopyProductionType - Command copy production type
            var commandBindingCopyProductionType = new CommandBinding(CommandCopyProductionType, CommandCopyProductionTypeExecuted, CanCopyProductionType);
            CommandBindings.Add(commandBindingCopyProductionType);
            RibbonProductionType.CopyButton.Command = CommandCopyProductionType;
            _commandCollection.Add("CommandCopyProductionType", CommandCopyProductionType);

            //CommandDeleteProductionType - Command delete production type
            var commandBinding77 = new CommandBinding(CommandDeleteProductionType, CommandDeleteProductionTypeExecuted, CanDeleteProductionType);
            CommandBindings.Add(commandBinding77);
            RibbonProductionType.DeleteButton.Command = CommandDeleteProductionType;
            _commandCollection.Add("CommandDeleteProductionType", CommandDeleteProductionType);

            //CommandSearchProductionType - Command search production type
            var commandBindingProductionTypeSearch = new CommandBinding(CommandSearchProductionType, SearchProductionTypeExecuted);
            CommandBindings.Add(commandBindingProductionTypeSearch);
            RibbonProductionType.SearchButton.Command = CommandSearchProductionType;
            _commandCollection.Add("CommandSearchProductionType", CommandSearchProductionType);


            //CommandNewDepreciation - Command create new depreciation
            var commandBinding78 = new CommandBinding(CommandNewDepreciation, CommandNewDepreciationExecuted, CanCreateDepreciation);
            // Depreciations use the five-command layout, with their own create, edit, copy and
            // delete checks.
            CommandBindings.Add(commandBinding78);
            RibbonDepreciation.NewButton.Command = CommandNewDepreciation;
            _commandCollection.Add("CommandNewDepreciation", CommandNewDepreciation);

            //CommandEditDepreciation - Command edit depreciation
            var commandBinding79 = new CommandBinding(CommandEditDepreciation, CommandEditDepreciationExecuted, CanEditDepreciation);
            CommandBindings.Add(commandBinding79);
            RibbonDepreciation.EditButton.Command = CommandEditDepreciation;
            _commandCollection.Add("CommandEditDepreciation", CommandEditDepreciation);

            //CommandCopyDepreciation - Command copy depreciation
            var commandBindingCopyDepreciation = new CommandBinding(CommandCopyDepreciation, CommandCopyDepreciationExecuted, CanCopyDepreciation);
            CommandBindings.Add(commandBindingCopyDepreciation);
            RibbonDepreciation.CopyButton.Command = CommandCopyDepreciation;
            _commandCollection.Add("CommandCopyDepreciation", CommandCopyDepreciation);

            //CommandDeleteDepreciation - Command delete depreciation
            var commandBinding80 = new CommandBinding(CommandDeleteDepreciation, CommandDeleteDepreciationExecuted, CanDeleteDepreciation);
            CommandBindings.Add(commandBinding80);
            RibbonDepreciation.DeleteButton.Command = CommandDeleteDepreciation;
            _commandCollection.Add("CommandDeleteDepreciation", CommandDeleteDepreciation);

            //CommandSearchDepreciation - Command search depreciation
            var commandBindingDepreciationSearch = new CommandBinding(CommandSearchDepreciation, SearchDepreciationExecuted);
            CommandBindings.Add(commandBindingDepreciationSearch);
            RibbonDepreciation.SearchButton.Command = CommandSearchDepreciation;
            _commandCollection.Add("CommandSearchDepreciation", CommandSearchDepreciation);


            //CommandNewAccount - Command create new account
            var commandBinding81 = new CommandBinding(CommandNewAccount, CommandNewAccountExecuted, CanCreateAccount);
            // Accounts use the five-command layout and add a CSV import, bound further down.
            CommandBindings.Add(commandBinding81);
            RibbonAccount.NewButton.Command = CommandNewAccount;
            _commandCollection.Add("CommandNewAccount", CommandNewAccount);

            //CommandEditAccount - Command edit account
            var commandBinding82 = new CommandBinding(CommandEditAccount, CommandEditAccountExecuted, CanEditAccount);
            CommandBindings.Add(commandBinding82);
            RibbonAccount.EditButton.Command = CommandEditAccount;
            _commandCollection.Add("CommandEditAccount", CommandEditAccount);

            //CommandCopyAccount - Command copy account
            var commandBindingCopyAccount = new CommandBinding(CommandCopyAccount, CommandCopyAccountExecuted, CanCopyAccount);
            CommandBindings.Add(commandBindingCopyAccount);
            RibbonAccount.CopyButton.Command = CommandCopyAccount;
            _commandCollection.Add("CommandCopyAccount", CommandCopyAccount);

            //CommandDeleteAccount - Command delete account
            var commandBinding83 = new CommandBinding(CommandDeleteAccount, CommandDeleteAccountExecuted, CanDeleteAccount);
            CommandBindings.Add(commandBinding83);
            RibbonAccount.DeleteButton.Command = CommandDeleteAccount;
            _commandCollection.Add("CommandDeleteAccount", CommandDeleteAccount);

            //CommandSearchAccount - Command search account
            var commandBindingAccountSearch = new CommandBinding(CommandSearchAccount, SearchAccountExecuted);
            CommandBindings.Add(commandBindingAccountSearch);
            RibbonAccount.SearchButton.Command = CommandSearchAccount;
            _commandCollection.Add("CommandSearchAccount", CommandSearchAccount);

            // The account import is attached to the ribbon's ImportCSVButton and guarded by
            // CanCreateAccount, because importing adds records. It is also stored in
            // _commandCollection, like the transport import.
            var commandBindingImportAccounts = new CommandBinding(CommandImportAccounts, CommandImportAccountsExecuted, CanCreateAccount);
            CommandBindings.Add(commandBindingImportAccounts);
            RibbonAccount.ImportCSVButton.Command = CommandImportAccounts;
            _commandCollection.Add("CommandImportAccounts", CommandImportAccounts);


            //CommandNewDayFactor - Command create new day factor
            var commandBinding84 = new CommandBinding(CommandNewRentalScale, CommandNewRentalScaleExecuted, CanCreateRentalScale);
            // The day factor block uses RentalScale fields, handlers, checks and
            // RibbonRentalScale, but DayFactor keys. CommandNewDayFactor in the collection
            // therefore resolves to CommandNewRentalScale.
            CommandBindings.Add(commandBinding84);
            RibbonRentalScale.NewButton.Command = CommandNewRentalScale;
            _commandCollection.Add("CommandNewDayFactor", CommandNewRentalScale);

            //CommandEditDayFactor - Command edit rental scale
            var commandBinding85 = new CommandBinding(CommandEditRentalScale, CommandEditRentalScaleExecuted, CanEditRentalScale);
            CommandBindings.Add(commandBinding85);
            RibbonRentalScale.EditButton.Command = CommandEditRentalScale;
            _commandCollection.Add("CommandEditDayFactor", CommandEditRentalScale);

            //CommandCopyDayFactor
            var commandBindingCopyRentalScale = new CommandBinding(CommandCopyRentalScale, CommandCopyRentalScaleExecuted, CanCopyRentalScale);
            CommandBindings.Add(commandBindingCopyRentalScale);
            RibbonRentalScale.CopyButton.Command = CommandCopyRentalScale;
            _commandCollection.Add("CommandCopyDayFactor", CommandCopyRentalScale);

            //CommandDeleteDayFactor - Command delete day factor
            var commandBinding86 = new CommandBinding(CommandDeleteRentalScale, CommandDeleteRentalScaleExecuted, CanDeleteRentalScale);
            CommandBindings.Add(commandBinding86);
            RibbonRentalScale.DeleteButton.Command = CommandDeleteRentalScale;
            _commandCollection.Add("CommandDeleteDayFactor", CommandDeleteRentalScale);
            
            //CommandSetDefaultRentalScale
            var commandBindingSetDefaultRentalScale = new CommandBinding(CommandSetDefaultRentalScale, CommandSetDefaultRentalScaleExecuted, CanEditRentalScale);
            // The rental scale default is guarded by CanEditRentalScale. Unlike the other entries
            // of this block, its key is spelled with RentalScale instead of DayFactor.
            CommandBindings.Add(commandBindingSetDefaultRentalScale);
            RibbonRentalScale.DefaultButton.Command = CommandSetDefaultRentalScale;
            _commandCollection.Add("CommandSetDefaultRentalScale", CommandSetDefaultRentalScale);

            //CommandNewProject - Command create new project
            var commandBinding87 = new CommandBinding(CommandNewProject, CommandNewProjectExecuted, CanCreateProject);
            // Projects use the five-command layout. Their grid, DataGridProjects, later gets the
            // Delete gesture and its own context menu.
            CommandBindings.Add(commandBinding87);
            RibbonProject.NewButton.Command = CommandNewProject;
            _commandCollection.Add("CommandNewProject", CommandNewProject);

            //CommandEditProject - Command edit project
            var commandBinding88 = new CommandBinding(CommandEditProject, CommandEditProjectExecuted, CanEditProject);
            CommandBindings.Add(commandBinding88);
            RibbonProject.EditButton.Command = CommandEditProject;
            _commandCollection.Add("CommandEditProject", CommandEditProject);

            //CommandCopyProject
            var commandBindingCopyProject = new CommandBinding(CommandCopyProject, CommandCopyProjectExecuted, CanCopyProject);
            CommandBindings.Add(commandBindingCopyProject);
            RibbonProject.CopyButton.Command = CommandCopyProject;
            _commandCollection.Add("CommandCopyProject", CommandCopyProject);

            //CommandDeleteProject - Command delete project
            var commandBinding89 = new CommandBinding(CommandDeleteProject, CommandDeleteProjectExecuted, CanDeleteProject);
            CommandBindings.Add(commandBinding89);
            RibbonProject.DeleteButton.Command = CommandDeleteProject;
            _commandCollection.Add("CommandDeleteProject", CommandDeleteProject);

            //CommandSearchProject - Command search project
            var commandBindingProjectSearch = new CommandBinding(CommandSearchProject, SearchProjectExecuted);
            CommandBindings.Add(commandBindingProjectSearch);
            RibbonProject.SearchButton.Command = CommandSearchProject;
            _commandCollection.Add("CommandSearchProject", CommandSearchProject);


            //CommandNewWarehouse - Command create new warehouse
            var commandBinding90 = new CommandBinding(CommandNewWarehouse, CommandNewWarehouseExecuted, CanCreateWarehouse);
            // Warehouses use the five-command layout. Their storage places follow as a separate
            // block with separate checks.
            CommandBindings.Add(commandBinding90);
            RibbonWarehouse.NewButton.Command = CommandNewWarehouse;
            _commandCollection.Add("CommandNewWarehouse", CommandNewWarehouse);

            //CommandEditWarehouse - Command edit warehouse
            var commandBinding91 = new CommandBinding(CommandEditWarehouse, CommandEditWarehouseExecuted, CanEditWarehouse);
            CommandBindings.Add(commandBinding91);
            RibbonWarehouse.EditButton.Command = CommandEditWarehouse;
            _commandCollection.Add("CommandEditWarehouse", CommandEditWarehouse);

            //CommandCopyWarehouse - Command copy warehouse
            var commandBindingCopyWarehouse = new CommandBinding(CommandCopyWarehouse, CommandCopyWarehouseExecuted, CanCopyWarehouse);
            CommandBindings.Add(commandBindingCopyWarehouse);
            RibbonWarehouse.CopyButton.Command = CommandCopyWarehouse;
            _commandCollection.Add("CommandCopyWarehouse", CommandCopyWarehouse);

            //CommandDeleteWarehouse - Command delete warehouse
            var commandBinding92 = new CommandBinding(CommandDeleteWarehouse, CommandDeleteWarehouseExecuted, CanDeleteWarehouse);
            CommandBindings.Add(commandBinding92);
            RibbonWarehouse.DeleteButton.Command = CommandDeleteWarehouse;
            _commandCollection.Add("CommandDeleteWarehouse", CommandDeleteWarehouse);

            //CommandSearchWarehouse - Command search warehouse
            var commandBindingWarehouseSearch = new CommandBinding(CommandSearchWarehouse, SearchWarehouseExecuted);
            CommandBindings.Add(commandBindingWarehouseSearch);
            RibbonWarehouse.SearchButton.Command = CommandSearchWarehouse;
            _commandCollection.Add("CommandSearchWarehouse", CommandSearchWarehouse);


            //CommandNewWarehouseStoragePlace - Command create new warehouse place
            var commandBinding93 = new CommandBinding(CommandNewWarehouseStoragePlace, CommandNewWarehouseStoragePlaceExecuted, CanCreateWarehouseStoragePlace);
            // Besides the usual set, storage places get a default, a PDF export and a CSV import.
            // Each of these is stored in _commandCollection.
            CommandBindings.Add(commandBinding93);
            RibbonWarehouseStoragePlace.NewButton.Command = CommandNewWarehouseStoragePlace;
            _commandCollection.Add("CommandNewWarehouseStoragePlace", CommandNewWarehouseStoragePlace);

            //CommandEditWarehouseStoragePlace - Command edit warehouse place
            var commandBinding94 = new CommandBinding(CommandEditWarehouseStoragePlace, CommandEditWarehouseStoragePlaceExecuted, CanEditWarehouseStoragePlace);
            CommandBindings.Add(commandBinding94);
            RibbonWarehouseStoragePlace.EditButton.Command = CommandEditWarehouseStoragePlace;
            _commandCollection.Add("CommandEditWarehouseStoragePlace", CommandEditWarehouseStoragePlace);
            
            //CommandCopyWarehouseStoragePlace
            var commandBindingCopyWarehouseStoragePlace = new CommandBinding(CommandCopyWarehouseStoragePlace, CommandCopyWarehouseStoragePlaceExecuted, CanCopyWarehouseStoragePlace);
            CommandBindings.Add(commandBindingCopyWarehouseStoragePlace);
            RibbonWarehouseStoragePlace.CopyButton.Command = CommandCopyWarehouseStoragePlace;
            _commandCollection.Add("CommandCopyWarehouseStoragePlace", CommandCopyWarehouseStoragePlace);

            //CommandDeleteWarehouseStoragePlace - Command delete warehouse place
            var commandBinding95 = new CommandBinding(CommandDeleteWarehouseStoragePlace, CommandDeleteWarehouseStoragePlaceExecuted, CanDeleteWarehouseStoragePlace);
            CommandBindings.Add(commandBinding95);
            RibbonWarehouseStoragePlace.DeleteButton.Command = CommandDeleteWarehouseStoragePlace;
            _commandCollection.Add("CommandDeleteWarehouseStoragePlace", CommandDeleteWarehouseStoragePlace);

            //CommandSetDefaultWarehouseStoragePlace
            var commandBindingSetDefaultWarehouseStoragePlace = new CommandBinding(CommandSetDefaultWarehouseStoragePlace, CommandSetDefaulWarehouseStoragePlaceExecuted, CanEditWarehouseStoragePlace);
            // The storage place default is guarded by CanEditWarehouseStoragePlace, so it is
            // enabled exactly when editing is, as with payments and rental scales.
            CommandBindings.Add(commandBindingSetDefaultWarehouseStoragePlace);
            RibbonWarehouseStoragePlace.DefaultButton.Command = CommandSetDefaultWarehouseStoragePlace;
            _commandCollection.Add("CommandSetDefaultWarehouseStoragePlace", CommandSetDefaultWarehouseStoragePlace);
            
            // The storage place PDF export has its own check, CanExportPdfWarehouseStoragePlace.
            // It sits on the ribbon's PdfButton, a different button property from the
            // ExportPDFButton used by crew and transport.
            var commandBindingDisplayerWarehouseStoragePlace = new CommandBinding(CommandExportPdfWarehouseStoragePlace, CommandExportPdfWarehouseStoragePlaceExecuted, CanExportPdfWarehouseStoragePlace);
            CommandBindings.Add(commandBindingDisplayerWarehouseStoragePlace);
            RibbonWarehouseStoragePlace.PdfButton.Command = CommandExportPdfWarehouseStoragePlace;
            _commandCollection.Add("CommandExportPdfWarehouseStoragePlace", CommandExportPdfWarehouseStoragePlace);

            // The storage place import has a dedicated CanImportCsvWarehouseStoragePlace check
            // instead of reusing the create check, as crew, transport and accounts do. It is
            // attached to ButtonImportCsv.
            var commandBindingImportCsvWarehouseStoragePlace = new CommandBinding(CommandImportCsvWarehouseStoragePlace, CommandImportCsvWarehouseStoragePlaceExecuted, CanImportCsvWarehouseStoragePlace);
            CommandBindings.Add(commandBindingImportCsvWarehouseStoragePlace);
            RibbonWarehouseStoragePlace.ButtonImportCsv.Command = CommandImportCsvWarehouseStoragePlace;
            _commandCollection.Add("CommandImportCsvWarehouseStoragePlace", CommandImportCsvWarehouseStoragePlace);

            //CommandSearchWarehouseStoragePlace - Command search warehouse place
            var commandBindingWarehouseStoragePlaceSearch = new CommandBinding(CommandSearchWarehouseStoragePlace, SearchWarehouseStoragePlaceExecuted);
            CommandBindings.Add(commandBindingWarehouseStoragePlaceSearch);
            RibbonWarehouseStoragePlace.SearchButton.Command = CommandSearchWarehouseStoragePlace;
            _commandCollection.Add("CommandSearchWarehouseStoragePlace", CommandSearchWarehouseStoragePlace);

            //CommandNewSalutation - Command create new salutation
            var commandBinding170 = new CommandBinding(CommandNewSalutation, CommandNewSalutationExecuted, CanCreateSalutation);
            // Salutations use the five-command layout. This is the last area-specific block before
            // the generic commands.
            CommandBindings.Add(commandBinding170);
            RibbonSalutation.NewButton.Command = CommandNewSalutation;
            _commandCollection.Add("CommandNewSalutation", CommandNewSalutation);

            //CommandEditSalutation - Command edit salutation
            var commandBinding171 = new CommandBinding(CommandEditSalutation, CommandEditSalutationExecuted, CanEditSalutation);
            CommandBindings.Add(commandBinding171);
            RibbonSalutation.EditButton.Command = CommandEditSalutation;
            _commandCollection.Add("CommandEditSalutation", CommandEditSalutation);

            //CommandCopySalutation - Command copy salutation
            var commandBindingCopySalutation = new CommandBinding(CommandCopySalutation, CommandCopySalutationExecuted, CanCopySalutation);
            CommandBindings.Add(commandBindingCopySalutation);
            RibbonSalutation.CopyButton.Command = CommandCopySalutation;
            _commandCollection.Add("CommandCopySalutation", CommandCopySalutation);

            //CommandDeleteSalutation - Command delete salutation
            var commandBinding172 = new CommandBinding(CommandDeleteSalutation, CommandDeleteSalutationExecuted, CanDeleteSalutation);
            CommandBindings.Add(commandBinding172);
            RibbonSalutation.DeleteButton.Command = CommandDeleteSalutation;
            _commandCollection.Add("CommandDeleteSalutation", CommandDeleteSalutation);

            //CommandSearchSalutation - Command search salutation
            var commandBindingSalutationSearch = new CommandBinding(CommandSearchSalutation, SearchSalutationExecuted);
            CommandBindings.Add(commandBindingSalutationSearch);
            RibbonSalutation.SearchButton.Command = CommandSearchSalutation;
            _commandCollection.Add("CommandSearchSalutation", CommandSearchSalutation);


            //CommandNewGeneric
            var commandBindingNewGeneric = new CommandBinding(CommandNewGeneric, CommandNewGenericExecuted);
            // The generic commands have no permission check in their bindings and no ribbon button
            // or collection key. They are reached through keyboard gestures on this control, and
            // their Executed handlers decide what each one acts on.
            CommandBindings.Add(commandBindingNewGeneric);
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNewGeneric);

            //CommandEditGeneric
            var commandBindingEditGeneric = new CommandBinding(CommandEditGeneric, CommandEditGenericExecuted);
            CommandBindings.Add(commandBindingEditGeneric);
            // Edit is bound to Key.E and copy below to Key.D, both through the same three-argument
            // overload as New.
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEditGeneric);

            //CommandCopyGeneric
            var commandBindingCopyGeneric = new CommandBinding(CommandCopyGeneric, CommandCopyGenericExecuted);
            CommandBindings.Add(commandBindingCopyGeneric);
            Auxiliaries.AddKeyGesture(this, Key.D, CommandCopyGeneric);

            //CommandDeleteGeneric
            var commandBindingDeleteGeneric = new CommandBinding(CommandDeleteGeneric, CommandDeleteGenericExecuted);
            CommandBindings.Add(commandBindingDeleteGeneric);
            // Delete is bound once on the control and then on each list view. The per-view calls
            // pass ModifierKeys.None, so the bare Delete key with no modifier triggers the generic
            // delete there.
            Auxiliaries.AddKeyGesture(this, Key.Delete, CommandDeleteGeneric);
            // The twenty views given the Delete gesture here are the same twenty that receive
            // context menus below. Every other area is reached only through its navigation button.
            Auxiliaries.AddKeyGesture(DataGridCrew, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridTransport, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridAgents, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridTransportLicences, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridTransportType, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridShipping, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridPayment, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridTerms, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridTax, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridTitles, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridTextBlocks, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            // The article group view is a tree, so it receives the gesture through the same helper
            // as the grids.
            Auxiliaries.AddKeyGesture(TreeViewArticleGroup, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridProductionTypes, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridDepreciation, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridAccount, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridRentalScale, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridProjects, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridWarehouse, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridWarehouseStoragePlace, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);
            Auxiliaries.AddKeyGesture(DataGridSalutation, Key.Delete, ModifierKeys.None, CommandDeleteGeneric);

            //CommandPrintGeneric
            var commandBindingPrintGeneric = new CommandBinding(CommandPrintGeneric, CommandPrintGenericExecuted);
            CommandBindings.Add(commandBindingPrintGeneric);
            Auxiliaries.AddKeyGesture(this, Key.O, CommandPrintGeneric);

            //CommandExportPdfGeneric
            var commandBindingExportPdfGeneric = new CommandBinding(CommandExportPdfGeneric, CommandExportPdfGenericExecuted);
            CommandBindings.Add(commandBindingExportPdfGeneric);
            Auxiliaries.AddKeyGesture(this, Key.P, CommandExportPdfGeneric);

            //CommandImportCsvGeneric
            var commandBindingImportCsvGeneric = new CommandBinding(CommandImportCsvGeneric, CommandImportCsvGenericExecuted);
            CommandBindings.Add(commandBindingImportCsvGeneric);
            // Import uses Key.I and CSV export uses Key.U. Neither key is registered for any
            // area-specific command earlier in this method.
            Auxiliaries.AddKeyGesture(this, Key.I, CommandImportCsvGeneric);

            //CommandExportCsvGeneric
            var commandBindingExportCsvGeneric = new CommandBinding(CommandExportCsvGeneric, CommandExportCsvGenericExecuted);
            CommandBindings.Add(commandBindingExportCsvGeneric);
            Auxiliaries.AddKeyGesture(this, Key.U, CommandExportCsvGeneric);

            //Context menus
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // Each view gets its own menu from the builder, with this control passed in. Menus are
            // assigned to the same twenty views that received the Delete gesture.
            DataGridCrew.ContextMenu = _contextMenu.GetContextMenuCrew(this);
            DataGridTransportLicences.ContextMenu = _contextMenu.GetContextMenuTransportLicence(this);
            DataGridTransportType.ContextMenu = _contextMenu.GetContextMenuTransportType(this);
            DataGridShipping.ContextMenu = _contextMenu.GetContextMenuShipping(this);
            DataGridPayment.ContextMenu = _contextMenu.GetContextMenuPayment(this);
            DataGridTerms.ContextMenu = _contextMenu.GetContextMenuTerms(this);
            DataGridTax.ContextMenu = _contextMenu.GetContextMenuTax(this);
            DataGridTitles.ContextMenu = _contextMenu.GetContextMenuTitle(this);
            // The text block menu is the only one requested with an extra argument, true, which is
            // passed on to GetContextMenuTextBlock.
            DataGridTextBlocks.ContextMenu = _contextMenu.GetContextMenuTextBlock(this, true);
            TreeViewArticleGroup.ContextMenu = _contextMenu.GetContextMenuArticleGroup(this);
            DataGridTransport.ContextMenu = _contextMenu.GetContextMenuTransport(this);
            DataGridAgents.ContextMenu = _contextMenu.GetContextMenuAgent(this);
            DataGridProductionTypes.ContextMenu = _contextMenu.GetContextMenuProductionType(this);
            DataGridDepreciation.ContextMenu = _contextMenu.GetContextMenuDepreciation(this);
            DataGridAccount.ContextMenu = _contextMenu.GetContextMenuAccount(this);
            // The rental scale grid gets the menu from GetContextMenuDayFactor, matching the
            // DayFactor keys under which its commands were stored.
            DataGridRentalScale.ContextMenu = _contextMenu.GetContextMenuDayFactor(this);
            DataGridProjects.ContextMenu = _contextMenu.GetContextMenuProject(this);
            DataGridWarehouse.ContextMenu = _contextMenu.GetContextMenuWarehouse(this);
            DataGridWarehouseStoragePlace.ContextMenu = _contextMenu.GetContextMenuWarehouseStoragePlace(this);
            DataGridSalutation.ContextMenu = _contextMenu.GetContextMenuSalutation(this);

            // This call comes last, after every binding, button assignment, gesture and context
            // menu, so CommandController receives the control fully wired.
            CommandController.EnableVisibilityCommandHandling(this);
        }
        #endregion

    }
}
