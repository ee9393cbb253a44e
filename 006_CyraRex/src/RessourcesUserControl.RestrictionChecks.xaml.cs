/*
 * Registers the resources tab's buttons with RestrictionController and then hides one button
 * according to a setting. HandleRestrictionChecks makes one
 * RestrictionController.EnableRestrictionChecks call per button, passing the button,
 * OwnerType.Resources and a string key. It then reads _dataCollection.IxriNoSettings: when
 * AllowDeliveryNotesWithoutAssigningDevices is false, ButtonReleaseGroups is collapsed. That read
 * needs _dataCollection to be assigned before the method runs. The CommandCollection property
 * hands out the control's command dictionary by reference, so callers work on the control's own
 * instance.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Holds the data collection whose IxriNoSettings decides ButtonReleaseGroups' visibility.
        /// It is read without a null check, so it must be set before HandleRestrictionChecks is
        /// called. If it is still null, the settings read throws a NullReferenceException, and that
        /// happens only after every EnableRestrictionChecks call has already run.
        /// </summary>
        DataCollection _dataCollection;

        /// <summary>
        /// Does its work in two phases. First it makes one EnableRestrictionChecks call per button,
        /// each with OwnerType.Resources and a string key. Then it reads the delivery-note setting
        /// and may collapse ButtonReleaseGroups. The collapse comes after all registrations, so
        /// ButtonReleaseGroups is always registered, whether it ends up visible or not. Adding a
        /// button to this tab means adding its own call here with its key.
        /// </summary>
        private void HandleRestrictionChecks()
        {
            // Every call has the same shape: the control field, the owner type Resources and a key
            // string. In most calls the key is the control's field name, for example ButtonCrew
            // with "ButtonCrew". That is not always the case, so copy the key exactly as written
            // rather than deriving it from the field.
            RestrictionController.EnableRestrictionChecks(ButtonCrew, OwnerType.Resources, "ButtonCrew");
            RestrictionController.EnableRestrictionChecks(ButtonTransport, OwnerType.Resources, "ButtonTransport");
            RestrictionController.EnableRestrictionChecks(ButtonPersonUserGroup, OwnerType.Resources, "ButtonPersonUserGroup");
            RestrictionController.EnableRestrictionChecks(ButtonUserInterfacePersonUserGroupRestriction, OwnerType.Resources, "ButtonUserInterfacePersonUserGroupRestriction");
            RestrictionController.EnableRestrictionChecks(ButtonAgents, OwnerType.Resources, "ButtonAgents");
            RestrictionController.EnableRestrictionChecks(ButtonAgentsHierarchy, OwnerType.Resources, "ButtonAgentsHierarchy");
            RestrictionController.EnableRestrictionChecks(ButtonCrewStatus, OwnerType.Resources, "ButtonCrewStatus");
            RestrictionController.EnableRestrictionChecks(ButtonCrewSkills, OwnerType.Resources, "ButtonCrewSkills");
            RestrictionController.EnableRestrictionChecks(ButtonTransportLicences, OwnerType.Resources, "ButtonTransportLicences");
            RestrictionController.EnableRestrictionChecks(ButtonTransportTypes, OwnerType.Resources, "ButtonTransportTypes");
            RestrictionController.EnableRestrictionChecks(ButtonPersonGroups, OwnerType.Resources, "ButtonPersonGroups");
            RestrictionController.EnableRestrictionChecks(ButtonDepartments, OwnerType.Resources, "ButtonDepartments");
            RestrictionController.EnableRestrictionChecks(ButtonSalutation, OwnerType.Resources, "ButtonSalutation");
            RestrictionController.EnableRestrictionChecks(ButtonTitles, OwnerType.Resources, "ButtonTitles");
            RestrictionController.EnableRestrictionChecks(ButtonProductionTypes, OwnerType.Resources, "ButtonProductionTypes");
            RestrictionController.EnableRestrictionChecks(ButtonArticleGroups, OwnerType.Resources, "ButtonArticleGroups");
            RestrictionController.EnableRestrictionChecks(ButtonAvailabilityGroups, OwnerType.Resources, "ButtonAvailabilityGroups");
            RestrictionController.EnableRestrictionChecks(ButtonArticleSelectionGroups, OwnerType.Resources, "ButtonArticleSelectionGroups");
            // Here the key drops the "Button" prefix: the control is ButtonWebShopGroups, but the
            // string passed is "WebShopGroups". Changing the string changes the key that
            // RestrictionController receives for this button.
            RestrictionController.EnableRestrictionChecks(ButtonWebShopGroups, OwnerType.Resources, "WebShopGroups");
            RestrictionController.EnableRestrictionChecks(ButtonTextBlocks, OwnerType.Resources, "ButtonTextBlocks");
            RestrictionController.EnableRestrictionChecks(ButtonTextBlockGroup, OwnerType.Resources, "ButtonTextBlockGroup");
            RestrictionController.EnableRestrictionChecks(ButtonTaxes, OwnerType.Resources, "ButtonTaxes");
            RestrictionController.EnableRestrictionChecks(ButtonPayments, OwnerType.Resources, "ButtonPayments");
            RestrictionController.EnableRestrictionChecks(ButtonShippings, OwnerType.Resources, "ButtonShippings");
            RestrictionController.EnableRestrictionChecks(ButtonDepriciations, OwnerType.Resources, "ButtonDepriciations");
            RestrictionController.EnableRestrictionChecks(ButtonAccounts, OwnerType.Resources, "ButtonAccounts");
            RestrictionController.EnableRestrictionChecks(ButtonDayFactors, OwnerType.Resources, "ButtonDayFactors");
            RestrictionController.EnableRestrictionChecks(ButtonProjects, OwnerType.Resources, "ButtonProjects");
            RestrictionController.EnableRestrictionChecks(ButtonProcessProjectType, OwnerType.Resources, "ButtonProcessProjectType");
            RestrictionController.EnableRestrictionChecks(ButtonWarehouse, OwnerType.Resources, "ButtonWarehouse");
            RestrictionController.EnableRestrictionChecks(ButtonReports, OwnerType.Resources, "ButtonReports");
            RestrictionController.EnableRestrictionChecks(ButtonAssignment, OwnerType.Resources, "ButtonAssignment");
            RestrictionController.EnableRestrictionChecks(ButtonZipCode, OwnerType.Resources, "ButtonZipCode");
            RestrictionController.EnableRestrictionChecks(ButtonArticleConditionTemplate, OwnerType.Resources, "ButtonArticleConditionTemplate");
            RestrictionController.EnableRestrictionChecks(ButtonPropertyGroups, OwnerType.Resources, "ButtonPropertyGroups");
            RestrictionController.EnableRestrictionChecks(ButtonProperty, OwnerType.Resources, "ButtonProperty");
            RestrictionController.EnableRestrictionChecks(ButtonExaminationDateGroup, OwnerType.Resources, "ButtonExaminationDateGroup");
            RestrictionController.EnableRestrictionChecks(ButtonDeviceCheckTemplate, OwnerType.Resources, "ButtonDeviceCheckTemplate");
            RestrictionController.EnableRestrictionChecks(ButtonCounty, OwnerType.Resources, "ButtonCounty");
            RestrictionController.EnableRestrictionChecks(ButtonHoliday, OwnerType.Resources, "ButtonHoliday");
            RestrictionController.EnableRestrictionChecks(ButtonUtilization, OwnerType.Resources, "ButtonUtilization");
            RestrictionController.EnableRestrictionChecks(ButtonServiceModelType, OwnerType.Resources, "ButtonServiceModelType");
            RestrictionController.EnableRestrictionChecks(ButtonServiceModelErrorSolution, OwnerType.Resources, "ButtonServiceModelErrorSolution");
            RestrictionController.EnableRestrictionChecks(ButtonLanguage, OwnerType.Resources, "ButtonLanguage");
            RestrictionController.EnableRestrictionChecks(ButtonLanguageItem, OwnerType.Resources, "ButtonLanguageItem");
            RestrictionController.EnableRestrictionChecks(ButtonTrades, OwnerType.Resources, "ButtonTrades");
            RestrictionController.EnableRestrictionChecks(ButtonExchangeRate, OwnerType.Resources, "ButtonExchangeRate");
            RestrictionController.EnableRestrictionChecks(ButtonProcessExportConfiguration, OwnerType.Resources, "ButtonProcessExportConfiguration");
            RestrictionController.EnableRestrictionChecks(ButtonTransportExportSettingsTemplate, OwnerType.Resources, "ButtonTransportExportSettingsTemplate");
            RestrictionController.EnableRestrictionChecks(ButtonInstallationProperties, OwnerType.Resources, "ButtonInstallationProperties");
            RestrictionController.EnableRestrictionChecks(ButtonTransportPackageTemplates, OwnerType.Resources, "ButtonTransportPackageTemplates");
            RestrictionController.EnableRestrictionChecks(ButtonVenues, OwnerType.Resources, "ButtonVenues");
            RestrictionController.EnableRestrictionChecks(ButtonProjectFeeScales, OwnerType.Resources, "ButtonProjectFeeScales");
            RestrictionController.EnableRestrictionChecks(ButtonSecurityDepositRates, OwnerType.Resources, "ButtonSecurityDepositRates");
            RestrictionController.EnableRestrictionChecks(ButtonSubGroupTemplates, OwnerType.Resources, "ButtonSubGroupTemplates");
            RestrictionController.EnableRestrictionChecks(ButtonTransportShipmentDurations, OwnerType.Resources, "ButtonTransportShipmentDurations");
            RestrictionController.EnableRestrictionChecks(ButtonCostCenters, OwnerType.Resources, "ButtonCostCenters");
            RestrictionController.EnableRestrictionChecks(ButtonCashBooks, OwnerType.Resources, "ButtonCashBooks");
            RestrictionController.EnableRestrictionChecks(ButtonRegularCosts, OwnerType.Resources, "ButtonRegularCosts");
            RestrictionController.EnableRestrictionChecks(ButtonTerms, OwnerType.Resources, "ButtonTerms");
            RestrictionController.EnableRestrictionChecks(ButtonWarehouseStoragePlace, OwnerType.Resources, "ButtonWarehouseStoragePlace");
            RestrictionController.EnableRestrictionChecks(ButtonCancellationReasons, OwnerType.Resources, "ButtonCancellationReasons");
            RestrictionController.EnableRestrictionChecks(ButtonCompetitors, OwnerType.Resources, "ButtonCompetitors");
            RestrictionController.EnableRestrictionChecks(ButtonInsurances, OwnerType.Resources, "ButtonInsurances");
            RestrictionController.EnableRestrictionChecks(ButtonTimeTableTemplates, OwnerType.Resources, "ButtonTimeTableTemplates");
            RestrictionController.EnableRestrictionChecks(ButtonTimeTrackingPresetTemplates, OwnerType.Resources, "ButtonTimeTrackingPresetTemplates");
            RestrictionController.EnableRestrictionChecks(ButtonDunning, OwnerType.Resources, "ButtonDunning");
            RestrictionController.EnableRestrictionChecks(ButtonUNNumbers, OwnerType.Resources, "ButtonUNNumbers");
            RestrictionController.EnableRestrictionChecks(ButtonRequiredDocumentDefinition, OwnerType.Resources, "ButtonRequiredDocumentDefinition");
            RestrictionController.EnableRestrictionChecks(ButtonRequiredDocumentDefinitionGroup, OwnerType.Resources, "ButtonRequiredDocumentDefinitionGroup");
            RestrictionController.EnableRestrictionChecks(ButtonSmtp, OwnerType.Resources, "ButtonSmtp");
            RestrictionController.EnableRestrictionChecks(ButtonPriority, OwnerType.Resources, "ButtonPriority");
            RestrictionController.EnableRestrictionChecks(ButtonLegalForm, OwnerType.Resources, "ButtonLegalForm");
            // ButtonReleaseGroups is registered here like every other button. The setting check
            // after this list can still collapse it. That step only ever sets Collapsed, so when
            // the setting allows delivery notes without devices, the button keeps whatever
            // visibility it already had.
            RestrictionController.EnableRestrictionChecks(ButtonReleaseGroups, OwnerType.Resources, "ButtonReleaseGroups");
            RestrictionController.EnableRestrictionChecks(ButtonCycleProcesses, OwnerType.Resources, "ButtonCycleProcesses");
            // The key is singular, "ButtonTimeTableCategory", while the control field is plural,
            // ButtonTimeTableCategories. The string is passed exactly as written.
            RestrictionController.EnableRestrictionChecks(ButtonTimeTableCategories, OwnerType.Resources, "ButtonTimeTableCategory");
            RestrictionController.EnableRestrictionChecks(ButtonMailAccounts, OwnerType.Resources, "ButtonMailAccounts");
            RestrictionController.EnableRestrictionChecks(ButtonTurnoverGroups, OwnerType.Resources, "ButtonTurnoverGroups");
            // This key and the next one use names without the "Button" prefix: "NoticeCategories"
            // for ButtonNoticeCategories and "ReminderCategories" for ButtonReminderCategories.
            RestrictionController.EnableRestrictionChecks(ButtonNoticeCategories, OwnerType.Resources, "NoticeCategories");
            RestrictionController.EnableRestrictionChecks(ButtonReminderCategories, OwnerType.Resources, "ReminderCategories");
            RestrictionController.EnableRestrictionChecks(ButtonInsurances, OwnerType.Resources, "ButtonInsurances");
            RestrictionController.EnableRestrictionChecks(ButtonDefaultSupplies, OwnerType.Resources, "ButtonDefaultSupplies");
            // The key is "GenericTextVariables", without the prefix used by its control field
            // ButtonGenericTextVariables.
            RestrictionController.EnableRestrictionChecks(ButtonGenericTextVariables, OwnerType.Resources, "GenericTextVariables");
            RestrictionController.EnableRestrictionChecks(ButtonPrintServer, OwnerType.Resources, "ButtonPrintServer");
            // This is the last registration. After it, the method reads
            // _dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices. When that
            // is false, ButtonReleaseGroups is set to Collapsed, which also removes it from
            // layout. No branch sets it back to Visible.
            RestrictionController.EnableRestrictionChecks(ButtonWorkingTimeModelTemplate, OwnerType.Resources, "ButtonWorkingTimeModelTemplate");

            // Liefenscheine
            if (!_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                // Liefenscheine
                ButtonReleaseGroups.Visibility = Visibility.Collapsed;
            }
        }

        #region CommandHiding

        /// <summary>
        /// Exposes the command dictionary keyed by string. The property is read-only, so the
        /// dictionary reference cannot be replaced through it. The dictionary's contents can still
        /// be changed by whoever holds the reference.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            // Only a getter is defined, with no setter and no lazy creation. The result is
            // whatever _commandCollection holds at the time of the call, including null if it was
            // never assigned.
            get
            {
                // Returns the field itself, not a copy, because Dictionary is a reference type.
                // Entries a caller adds or removes show up in this control's own collection.
                return _commandCollection;
            }
        }

        #endregion CommandHiding
    }
}
