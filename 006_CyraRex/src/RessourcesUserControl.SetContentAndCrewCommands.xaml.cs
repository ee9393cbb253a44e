/*
 * Switches the page shown in the resources control and handles the commands for the crew list.
 * SetContent takes a button name and clears the highlight on all navigation buttons. It then
 * highlights the matching button and shows only its grid, tracking the shown grid in
 * _currentShownGrid between calls. The remaining handlers act on the rows selected in
 * DataGridCrew: they dial numbers through CallingHandler, open e-mail with an optional history
 * entry, and create, edit, copy, delete or show employment through PersonHandler and
 * EmploymentOverviewHandler. The create, edit, copy, delete and employment handlers first check
 * that the matching RibbonCrew button is enabled, every handler catches and logs its exceptions,
 * and the create, edit, copy and delete handlers call RefreshDataGridAll after changing data.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using IxriNo.Visuals.Resources;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using CyraRex.Handler;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controls;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals.Controller;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Xml.Linq;
using System.Windows.Threading;
using IxriNo.Visuals;
using System.Windows.Shell;
using Traysoft.AddTapi;
using IxriNo.DataWarehouse.Interfaces;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl
    {
        /// <summary>
        /// Shows the grid that belongs to the navigation button whose Name equals name, and marks
        /// that button as the current one. It works in three steps: it clears every button's
        /// Background, picks the grid and highlights the button in the if/else chain, then
        /// collapses the previous grid and shows the new one. Callers must pass a name that matches
        /// a button in the chain, and _currentShownGrid must already hold a grid, because both are
        /// dereferenced at the end.
        /// </summary>
        private void SetContent(string name)
        {
            // Stays null unless a branch below matches. With no match, the Visibility assignment
            // at the end throws NullReferenceException after the old grid has already been
            // collapsed.
            Grid currentGrid = null;
            // Resetting every button to a null Background removes the highlight left by the
            // previous call, so at most one button is highlighted once the chain below runs. A
            // button left out of this list would keep its highlight when another page is chosen.
            ButtonCrew.Background = null;
            ButtonTransport.Background = null;
            ButtonAgents.Background = null;
            ButtonAgentsHierarchy.Background = null;
            ButtonCrewStatus.Background = null;
            ButtonCrewSkills.Background = null;
            ButtonTransportLicences.Background = null;
            ButtonTransportTypes.Background = null;
            ButtonPersonGroups.Background = null;
            ButtonDepartments.Background = null;
            ButtonTitles.Background = null;
            ButtonProductionTypes.Background = null;
            ButtonArticleGroups.Background = null;
            ButtonAvailabilityGroups.Background = null;
            ButtonArticleSelectionGroups.Background = null;
            ButtonWebShopGroups.Background = null;
            ButtonTextBlocks.Background = null;
            ButtonTaxes.Background = null;
            ButtonPayments.Background = null;
            ButtonTerms.Background = null;
            ButtonShippings.Background = null;
            ButtonDepriciations.Background = null;
            ButtonAccounts.Background = null;
            ButtonDayFactors.Background = null;
            ButtonProjects.Background = null;
            ButtonWarehouse.Background = null;
            ButtonWarehouseStoragePlace.Background = null;
            ButtonSalutation.Background = null;
            ButtonReports.Background = null;
            ButtonZipCode.Background = null;
            ButtonAssignment.Background = null;
            ButtonTextBlockGroup.Background = null;
            ButtonArticleConditionTemplate.Background = null;
            ButtonPropertyGroups.Background = null;
            ButtonProperty.Background = null;
            ButtonExaminationDateGroup.Background = null;
            ButtonDeviceCheckTemplate.Background = null;
            ButtonCounty.Background = null;
            ButtonHoliday.Background = null;
            ButtonUtilization.Background = null;
            ButtonServiceModelType.Background = null;
            ButtonServiceModelErrorSolution.Background = null;
            ButtonPersonUserGroup.Background = null;
            ButtonUserInterfacePersonUserGroupRestriction.Background = null;
            ButtonRequiredDocumentDefinition.Background = null;
            ButtonRequiredDocumentDefinitionGroup.Background = null;
            ButtonLanguageItem.Background = null;
            ButtonLanguage.Background = null;
            ButtonTrades.Background = null;
            ButtonRequiredDocumentDefinition.Background = null;
            ButtonRequiredDocumentDefinitionGroup.Background = null;
            ButtonExchangeRate.Background = null;
            ButtonProcessExportConfiguration.Background = null;
            ButtonTransportPackageTemplates.Background = null;
            ButtonTransportExportSettingsTemplate.Background = null;
            ButtonTransportShipmentDurations.Background = null;
            ButtonInstallationProperties.Background = null;
            ButtonCostCenters.Background = null;
            ButtonCashBooks.Background = null;
            ButtonRegularCosts.Background = null;
            ButtonVenues.Background = null;
            ButtonSubGroupTemplates.Background = null;
            ButtonProjectFeeScales.Background = null;
            ButtonSecurityDepositRates.Background = null;
            ButtonCancellationReasons.Background = null;
            ButtonCompetitors.Background = null;
            ButtonReleaseGroups.Background = null;
            ButtonUNNumbers.Background = null;
            ButtonCycleProcesses.Background = null;
            ButtonMailAccounts.Background = null;
            ButtonDunning.Background = null;
            ButtonSmtp.Background = null;
            ButtonLegalForm.Background = null;
            ButtonPriority.Background = null;
            ButtonTimeTableCategories.Background = null;
            ButtonInsurances.Background = null;
            ButtonTimeTableTemplates.Background = null;
            ButtonTimeTrackingPresetTemplates.Background = null;
            ButtonDefaultSupplies.Background = null;
            ButtonProcessProjectType.Background = null;
            ButtonTurnoverGroups.Background = null;
            ButtonNoticeCategories.Background = null;
            ButtonReminderCategories.Background = null;
            ButtonGenericTextVariables.Background = null;
            ButtonPrintServer.Background = null;
            ButtonWorkingTimeModelTemplate.Background = null;

            // The converter parses the hex color string into the highlight brush. The cast to
            // SolidColorBrush holds because a plain #RRGGBB string converts to a solid color
            // brush.
            var bc = new BrushConverter();
            SolidColorBrush res;

            res = (SolidColorBrush)bc.ConvertFrom("#83D0E4");

            // Each branch compares name with a button's Name using ordinary case-sensitive string
            // equality, and the first match wins. For example, passing ButtonTaxes.Name selects
            // GridTax and gives ButtonTaxes the highlight brush.
            if (name == ButtonCrew.Name)
            {
                currentGrid = GridCrew;
                ButtonCrew.Background = res;
            }
            else if (name == ButtonTransport.Name)
            {
                currentGrid = GridTransport;
                ButtonTransport.Background = res;

            }
            else if (name == ButtonAgents.Name)
            {
                currentGrid = GridAgents;
                ButtonAgents.Background = res;

            }
            else if (name == ButtonAgentsHierarchy.Name)
            {
                currentGrid = GridAgentsHierarchy;
                ButtonAgentsHierarchy.Background = res;

            }
            else if (name == ButtonCrewStatus.Name)
            {
                // Button and grid names don't always line up, as here where the crew status button
                // opens GridHireStatusUserControl. Check the pairing in each branch when adding a
                // page rather than deriving one name from the other.
                currentGrid = GridHireStatusUserControl;
                ButtonCrewStatus.Background = res;

            }
            else if (name == ButtonCrewSkills.Name)
            {
                currentGrid = GridSkillsUserControl;
                ButtonCrewSkills.Background = res;

            }
            else if (name == ButtonTransportLicences.Name)
            {
                currentGrid = GridTransportLicence;
                ButtonTransportLicences.Background = res;

            }
            else if (name == ButtonTransportTypes.Name)
            {
                currentGrid = GridTransportType;
                ButtonTransportTypes.Background = res;

            }
            else if (name == ButtonPersonGroups.Name)
            {
                currentGrid = GridPersonGroupsUserControl;
                ButtonPersonGroups.Background = res;
            }
            else if (name == ButtonTitles.Name)
            {
                currentGrid = GridTitle;
                ButtonTitles.Background = res;

            }

            else if (name == ButtonProductionTypes.Name)
            {
                currentGrid = GridProductionType;
                ButtonProductionTypes.Background = res;

            }
            else if (name == ButtonArticleGroups.Name)
            {
                currentGrid = GridArticleGroup;
                ButtonArticleGroups.Background = res;
            }
            else if (name == ButtonAvailabilityGroups.Name)
            {
                currentGrid = GridAvailabilityGroup;
                ButtonAvailabilityGroups.Background = res;

            }
            else if (name == ButtonArticleSelectionGroups.Name)
            {
                currentGrid = GridArticleSelectionGroup;
                ButtonArticleSelectionGroups.Background = res;

            }
            else if (name == ButtonWebShopGroups.Name)
            {
                currentGrid = GridWebShopGroup;
                ButtonWebShopGroups.Background = res;

            }
            else if (name == ButtonTextBlocks.Name)
            {
                currentGrid = GridTextBlock;
                ButtonTextBlocks.Background = res;

            }
            else if (name == ButtonTaxes.Name)
            {
                currentGrid = GridTax;
                ButtonTaxes.Background = res;

            }
            else if (name == ButtonPayments.Name)
            {
                currentGrid = GridPayment;
                ButtonPayments.Background = res;

            }
            else if (name == ButtonTerms.Name)
            {
                currentGrid = GridTerms;
                ButtonTerms.Background = res;

            }
            else if (name == ButtonShippings.Name)
            {
                currentGrid = GridShipping;
                ButtonShippings.Background = res;

            }
            else if (name == ButtonDepriciations.Name)
            {
                currentGrid = GridDepreciation;
                ButtonDepriciations.Background = res;

            }
            else if (name == ButtonAccounts.Name)
            {
                currentGrid = GridAccount;
                ButtonAccounts.Background = res;

            }
            else if (name == ButtonDayFactors.Name)
            {
                // Another pair whose names differ: the day factor button shows GridRentalScale.
                currentGrid = GridRentalScale;
                ButtonDayFactors.Background = res;

            }
            else if (name == ButtonProjects.Name)
            {
                currentGrid = GridProjects;
                ButtonProjects.Background = res;
            }
            else if (name == ButtonWarehouse.Name)
            {
                currentGrid = GridWarehouse;
                ButtonWarehouse.Background = res;
            }
            else if (name == ButtonWarehouseStoragePlace.Name)
            {
                currentGrid = GridWarehouseStoragePlace;
                ButtonWarehouseStoragePlace.Background = res;
            }
            else if (name == ButtonSalutation.Name)
            {
                currentGrid = GridSalutation;
                ButtonSalutation.Background = res;

            }
            else if (name == ButtonReports.Name)
            {
                currentGrid = GridReportsUserControl;
                ButtonReports.Background = res;

            }
            else if (name == ButtonAssignment.Name)
            {
                currentGrid = GridAssignmentUserControl;
                ButtonAssignment.Background = res;

            }
            else if (name == ButtonZipCode.Name)
            {
                currentGrid = GridZipCodeUserControl;
                ButtonZipCode.Background = res;
            }
            else if (name == ButtonTextBlockGroup.Name)
            {
                currentGrid = GridTextBlockGroup;
                ButtonTextBlockGroup.Background = res;
            }
            else if (name == ButtonArticleConditionTemplate.Name)
            {
                currentGrid = GridArticleConditionTemplateUserControl;
                ButtonArticleConditionTemplate.Background = res;
            }
            else if (name == ButtonPropertyGroups.Name)
            {
                currentGrid = GridPropertyGroupUserControl;
                ButtonPropertyGroups.Background = res;
            }
            else if (name == ButtonProperty.Name)
            {
                currentGrid = GridPropertyUserControl;
                ButtonProperty.Background = res;
            }
            else if (name == ButtonExaminationDateGroup.Name)
            {
                currentGrid = GridExaminationDateGroupUserControl;
                ButtonExaminationDateGroup.Background = res;
            }
            else if (name == ButtonDeviceCheckTemplate.Name)
            {
                currentGrid = GridDeviceCheckTemplateUserControl;
                ButtonDeviceCheckTemplate.Background = res;
            }
            else if (name == ButtonCounty.Name)
            {
                currentGrid = GridCountyUserControl;
                ButtonCounty.Background = res;
            }
            else if (name == ButtonHoliday.Name)
            {
                currentGrid = GridHolidayUserControl;
                ButtonHoliday.Background = res;
            }
            else if (name == ButtonUtilization.Name)
            {
                currentGrid = GridUtilizationUserControl;
                ButtonUtilization.Background = res;
            }
            else if (name == ButtonServiceModelType.Name)
            {
                currentGrid = GridServiceModelTypeUserControl;
                ButtonServiceModelType.Background = res;
            }
            else if (name == ButtonServiceModelErrorSolution.Name)
            {
                currentGrid = GridServiceModelErrorSolutionUserControl;
                ButtonServiceModelErrorSolution.Background = res;
            }
            else if (name == ButtonPersonUserGroup.Name)
            {
                currentGrid = GridPersonUserGroupUserControl;
                ButtonPersonUserGroup.Background = res;
            }
            else if (name == ButtonUserInterfacePersonUserGroupRestriction.Name)
            {
                currentGrid = GridUserInterfacePersonUserGroupRestrictionUserControl;
                ButtonUserInterfacePersonUserGroupRestriction.Background = res;
            }
            else if (name == ButtonRequiredDocumentDefinition.Name)
            {
                currentGrid = GridRequiredDocumentDefinitionUserControl;
                ButtonRequiredDocumentDefinition.Background = res;
            }
            else if (name == ButtonRequiredDocumentDefinitionGroup.Name)
            {
                currentGrid = GridRequiredDocumentDefinitionGroupUserControl;
                ButtonRequiredDocumentDefinitionGroup.Background = res;
            }
            else if (name == ButtonLanguageItem.Name)
            {
                currentGrid = GridLanguageItemUserControl;
                ButtonLanguageItem.Background = res;
            }
            else if (name == ButtonLanguage.Name)
            {
                currentGrid = GridLanguageUserControl;
                ButtonLanguage.Background = res;
            }
            else if (name == ButtonTrades.Name)
            {
                currentGrid = GridTrades;
                ButtonTrades.Background = res;
            }
            else if (name == ButtonExchangeRate.Name)
            {
                currentGrid = GridExchangeRateUserControl;
                ButtonExchangeRate.Background = res;
            }
            else if (name == ButtonProcessExportConfiguration.Name)
            {
                // The process export configuration button shows GridJsonProcessExport, another
                // pairing that can't be guessed from the button name.
                currentGrid = GridJsonProcessExport;
                ButtonProcessExportConfiguration.Background = res;
            }
            else if (name == ButtonTransportPackageTemplates.Name)
            {
                currentGrid = GridTransportPackageTemplateUserControl;
                ButtonTransportPackageTemplates.Background = res;
            }
            else if (name == ButtonVenues.Name)
            {
                currentGrid = GridVenueUserControl;
                ButtonVenues.Background = res;
            }
            else if (name == ButtonSubGroupTemplates.Name)
            {
                currentGrid = GridSubGroupTemplateUserControl;
                ButtonSubGroupTemplates.Background = res;
            }
            else if (name == ButtonTransportExportSettingsTemplate.Name)
            {
                currentGrid = GridTransportExportSettingsTemplate;
                ButtonTransportExportSettingsTemplate.Background = res;
            }
            else if (name == ButtonTransportShipmentDurations.Name)
            {
                currentGrid = GridTransportShipmentDuration;
                ButtonTransportShipmentDurations.Background = res;
            }
            else if (name == ButtonInstallationProperties.Name)
            {
                currentGrid = GridInstallationPropertyUserControl;
                ButtonInstallationProperties.Background = res;
            }
            else if (name == ButtonCostCenters.Name)
            {
                currentGrid = GridCostCenterUserControl;
                ButtonCostCenters.Background = res;
            }
            else if (name == ButtonCashBooks.Name)
            {
                currentGrid = GridCashBookUserControl;
                ButtonCashBooks.Background = res;
            }
            else if (name == ButtonRegularCosts.Name)
            {
                currentGrid = GridRegularCostsUserControl;
                ButtonRegularCosts.Background = res;
            }
            else if (name == ButtonProjectFeeScales.Name)
            {
                currentGrid = GridProjectFeeScales;
                ButtonProjectFeeScales.Background = res;

            }
            else if (name == ButtonSecurityDepositRates.Name)
            {
                currentGrid = GridSecurityDepositRates;
                ButtonSecurityDepositRates.Background = res;

            }
            else if (name == ButtonCancellationReasons.Name)
            {
                currentGrid = GridCancellationReasons;
                ButtonCancellationReasons.Background = res;

            }
            else if (name == ButtonCompetitors.Name)
            {
                currentGrid = GridCompetitors;
                ButtonCompetitors.Background = res;
            }
            else if (name == ButtonReleaseGroups.Name)
            {
                currentGrid = GridReleaseGroupsUserControl;
                ButtonReleaseGroups.Background = res;

            }
            else if (name == ButtonUNNumbers.Name)
            {
                currentGrid = GridUNNumbersUserControl;
                ButtonUNNumbers.Background = res;
            }
            else if (name == ButtonCycleProcesses.Name)
            {
                currentGrid = GridCycleProcessesUserControl;
                ButtonCycleProcesses.Background = res;
            }
            else if (name == ButtonMailAccounts.Name)
            {
                currentGrid = GridMailAccountUserControl;
                ButtonMailAccounts.Background = res;
            }
            else if (name == ButtonDunning.Name)
            {
                currentGrid = GridDunningUserControl;
                ButtonDunning.Background = res;
            }
            else if (name == ButtonSmtp.Name)
            {
                currentGrid = GridSmtpUserControl;
                ButtonSmtp.Background = res;
            }
            else if (name == ButtonLegalForm.Name)
            {
                currentGrid = GridLegalFormUserControl;
                ButtonLegalForm.Background = res;
            }
            else if (name == ButtonDepartments.Name)
            {
                currentGrid = GridDepartmentUserControl;
                ButtonDepartments.Background = res;
            }
            else if (name == ButtonPriority.Name)
            {
                currentGrid = GridPriorityUserControl;
                ButtonPriority.Background = res;
            }
            else if (name == ButtonProcessProjectType.Name)
            {
                currentGrid = GridProcessProjectTypeUserControl;
                ButtonProcessProjectType.Background = res;
            }
            else if (name == ButtonTimeTableCategories.Name)
            {
                currentGrid = GridTimeTableCategoriesUserControl;
                ButtonTimeTableCategories.Background = res;
            }
            else if (name == ButtonInsurances.Name)
            {
                currentGrid = GridInsurancesUserControl;
                ButtonInsurances.Background = res;
            }
            else if (name == ButtonTimeTableTemplates.Name)
            {
                currentGrid = GridTimeTableTemplatesUserControl;
                ButtonTimeTableTemplates.Background = res;
            }
            else if (name == ButtonTimeTrackingPresetTemplates.Name)
            {
                currentGrid = GridTimeTrackingPresetTemplatesUserControl;
                ButtonTimeTrackingPresetTemplates.Background = res;
            }
            else if (name == ButtonTurnoverGroups.Name)
            {
                currentGrid = GridTurnoverGroups;
                ButtonTurnoverGroups.Background = res;
            }
            else if (name == ButtonNoticeCategories.Name)
            {
                currentGrid = GridNoticeCategoriesUserControl;
                ButtonNoticeCategories.Background = res;
            }
            else if (name == ButtonReminderCategories.Name)
            {
                currentGrid = GridReminderCategoriesUserControl;
                ButtonReminderCategories.Background = res;
            }
            else if (name == ButtonDefaultSupplies.Name)
            {
                currentGrid = GridDefaultSuppliesUserControl;
                ButtonDefaultSupplies.Background = res;
            }
            else if (name == ButtonGenericTextVariables.Name)
            {
                currentGrid = GridGenericTextVariablesUserControl;
                ButtonGenericTextVariables.Background = res;
            }
            else if (name == ButtonPrintServer.Name)
            {
                currentGrid = GridPrintServerUserControl;
                ButtonPrintServer.Background = res;
            }
            else if (name == ButtonWorkingTimeModelTemplate.Name)
            {
                currentGrid = GridWorkingTimeModelTemplateUserControl;
                ButtonWorkingTimeModelTemplate.Background = res;
            }
            // Order matters: the old grid is collapsed before the new one is made visible. When
            // name selects the page already shown, that grid is collapsed and then made visible
            // again, so it stays shown.
            _currentShownGrid.Visibility = Visibility.Collapsed;
            currentGrid.Visibility = Visibility.Visible;
            // Storing the grid here is what lets the next call collapse it. Without this
            // assignment, every page opened would stay visible.
            _currentShownGrid = currentGrid;
        }
        /// <summary>
        /// Dials the first phone number of the selected crew member through CallingHandler, passing
        /// _owner. With no row selected, the cast yields null and reading Tel throws
        /// NullReferenceException; the catch only logs it, so nothing is dialled and no message is
        /// shown.
        /// </summary>
        private void CallPhone1Crew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CallingHandler.CallPhoneNumber(_owner, ((Person)DataGridCrew.SelectedItem).Tel);
            }
            catch (Exception exc)
            {
                // Logging is the only reaction to any failure here, whether it comes from the
                // selection or from CallingHandler itself.
                exc.Log();
            }
        }

        /// <summary>
        /// Same as the first call handler but uses the second phone number, Tel2; the same
        /// behaviour applies when nothing is selected.
        /// </summary>
        private void CallPhone2Crew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CallingHandler.CallPhoneNumber(_owner, ((Person)DataGridCrew.SelectedItem).Tel2);
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Uses the Mobile number and is otherwise identical to the two phone handlers above.
        /// </summary>
        private void CallMobileCrew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CallingHandler.CallPhoneNumber(_owner, ((Person)DataGridCrew.SelectedItem).Mobile);
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Opens the selected person's e-mail address. When that person has HistoryEnabled set, it
        /// first records an e-mail history entry through HistoryHandlerController.
        /// </summary>
        private void WriteEmailCrew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Unlike the call handlers, this one checks the selection before casting, so an
                // empty selection simply does nothing.
                if (DataGridCrew.SelectedItem != null)
                {
                    if (((Person)DataGridCrew.SelectedItem).HistoryEnabled)
                    {
                        // The history entry is written before the address is opened, so it exists
                        // even if opening the address throws; that exception is then logged by the
                        // catch below.
                        HistoryHandlerController.CreateEmailHistoryForPerson(_dataCollection, (Person)DataGridCrew.SelectedItem, ((Person)DataGridCrew.SelectedItem).Email);
                    }
                    WebAddressController.OpenEmailAddress(((Person)DataGridCrew.SelectedItem).Email);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Opens a modal PersonHandler for a new crew member and reloads all grids afterwards.
        /// </summary>
        private void CommandNewCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Checking the ribbon button means a disabled New button also blocks this command
                // when it is reached by a route other than the button.
                if (RibbonCrew.NewButton.IsEnabled)
                {
                    // PersonType.Crew fixes the kind of person being created. Owner = _owner ties
                    // the dialog to the same owner used by the other dialogs in this file.
                    var personHandler = new PersonHandler(_dataCollection, PersonType.Crew)
                    {
                        Owner = _owner
                    };

                    // ShowDialog blocks until the dialog closes, so the refresh below runs only
                    // after the user is done.
                    personHandler.ShowDialog();

                    // Unlike the edit handler, this refresh runs whether or not anything was
                    // saved, because no Saved flag is checked here.
                    RefreshDataGridAll();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Opens the selected crew member in a modal PersonHandler and refreshes the grids only if
        /// the dialog reports Saved.
        /// </summary>
        private void CommandEditCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash screen starts before the selection is read. The finally block below stops
            // it on every path through the try, including a disabled button, an empty selection or
            // an exception.
            SplashScreenFactory.ShowSplashScreen();
            var person = (Person)DataGridCrew.SelectedItem;

            try
            {
                if (RibbonCrew.EditButton.IsEnabled && person != null)
                {
                    // Passing person as the third argument is what separates this call from the
                    // create handler's two-argument constructor.
                    var editPersonHandler = new PersonHandler(_dataCollection, PersonType.Crew, person)
                    {
                        Owner = _owner
                    };

                    editPersonHandler.ShowDialog();

                    // Saved is read after the dialog closes; cancelling leaves the data untouched
                    // and skips the reload.
                    if (editPersonHandler.Saved)
                    {
                        RefreshDataGridAll();
                    }

                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Duplicates the selected crew member without opening a dialog, waits on the copy, then
        /// reloads the grids.
        /// </summary>
        private void CommandCopyCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonCrew.CopyButton.IsEnabled && DataGridCrew.SelectedItem != null)
                {

                    // The row is cast to Crew rather than Person, so rows in DataGridCrew must be
                    // Crew instances for copy and delete to work.
                    var person = (Crew)DataGridCrew.SelectedItem;

                    // Only one row is copied, because SelectedItem returns a single item even when
                    // several rows are selected.
                    var personHandler = new PersonHandler(_dataCollection, PersonType.Crew);
                    // Copy is called without ShowDialog, so no Owner is assigned to this handler.
                    personHandler.Copy(_dataCollection, person);

                    SplashScreenFactory.ShowSplashScreen();
                    // The splash screen covers the wait on the handler's CurrentPerson. The
                    // refresh runs only after WaitForQueue returns, so the reload comes after the
                    // copy has been processed.
                    _dataCollection.WaitForQueue(personHandler.CurrentPerson);

                    RefreshDataGridAll();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                // This also runs when the guard above was false and the splash screen was never
                // shown. The delete and employment handlers pass the same false argument.
                SplashScreenFactory.StopSplashScreen(false);
            }

        }

        /// <summary>
        /// Deletes every selected crew row after the user confirms. Each row is removed from the
        /// in-memory list, flagged as deleted and queued as a storable.
        /// </summary>
        private void CommandDeleteCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonCrew.DeleteButton.IsEnabled && DataGridCrew.SelectedItem != null)
                {
                    // The confirmation dialog receives the display name of OwnerType.Crew. Any
                    // result other than OK leaves all rows in place.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Crew.DisplayName) ==
                        MessageBoxResult.OK)
                    {
                        // The splash screen appears only after confirmation, so it never covers
                        // the dialog. The finally block stops it whatever happens in the loop.
                        SplashScreenFactory.ShowSplashScreen();
                        // The loop walks SelectedItems, not SelectedItem, so a multi-row selection
                        // deletes all of those rows. The guard above only ensures that at least
                        // one row is selected.
                        for (var i = 0; i < DataGridCrew.SelectedItems.Count; i++)
                        {
                            var person = (Crew)DataGridCrew.SelectedItems[i];
                            // Removing the person from PersonCrew takes it out of the in-memory
                            // list. The next two steps keep the same object reachable through the
                            // Storables queue with IsDeleted set.
                            _dataCollection.PersonCrew.Remove(person);
                            // IsDeleted is set before Enqueue, so the object is already flagged
                            // when it enters the queue.
                            person.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(person);
                            // A deletion history entry is written only for people with
                            // HistoryEnabled, the same condition the e-mail handler uses.
                            if (person.HistoryEnabled)
                            {
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Crew, person);
                            }
                        }

                        // The refresh happens once, after the whole loop, not once per deleted
                        // row.
                        RefreshDataGridAll();
                    }

                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Opens a non-modal employment overview for all selected crew members.
        /// </summary>
        private void CommandShowEmploymentCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Requires the Employment ribbon button to be enabled and SelectedItems to be
                // non-null with at least one entry.
                if (RibbonCrew.ButtonEmployment.IsEnabled && DataGridCrew.SelectedItems != null && DataGridCrew.SelectedItems.Count > 0)
                {
                    // Declared outside the inner try so the window can be shown after the splash
                    // screen has been stopped.
                    EmploymentOverviewHandler employmentOverviewHandler = null;
                    // The inner try/finally stops the splash screen even if building the overview
                    // throws. That exception then reaches the outer catch and is logged, and the
                    // window is not shown.
                    try
                    {
                        SplashScreenFactory.ShowSplashScreen();
                        // The status text is looked up in the translation collection under the key
                        // InfoMessageLoad.
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        // Cast<Person> converts every selected row and throws InvalidCastException
                        // if any of them is not a Person. The resulting list goes to the overview
                        // constructor, which runs while the splash screen is shown.
                        employmentOverviewHandler = new EmploymentOverviewHandler(_dataCollection,
                            DataGridCrew.SelectedItems.Cast<Person>().ToList());
                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen(false);
                    }

                    if (employmentOverviewHandler != null)
                    {
                        // Owner is set before Show, so the overview opens with the same owner as
                        // the other dialogs.
                        employmentOverviewHandler.Owner = _owner;
                        // Show, unlike ShowDialog, returns at once, so the handler ends while the
                        // overview stays open, and no grid refresh follows.
                        employmentOverviewHandler.Show();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
    }
}
