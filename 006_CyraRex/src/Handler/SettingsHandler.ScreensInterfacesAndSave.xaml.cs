/*
 * Moves settings between the settings window's controls and two shared objects: the configuration
 * and the settings record. It covers the STM mail, cash register, process screen, office screen,
 * screen automation and interface sections. For most sections a RenderForm or Initialize method
 * fills the controls from the stored values, and a matching Save method copies the controls back.
 * ButtonSave_Click validates first, then runs the Save methods, persists both objects and shows a
 * restart notice when a timer interval changed. The WindowLock region locks the settings record
 * while the window is open, or makes the form read-only when another holder has it.
 */
using Hardcodet.Wpf.TaskbarNotification;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using IxriNo;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für SettingsHandler.xaml
    /// </summary>
    public partial class SettingsHandler
    {
        /// <summary>
        /// Copies the STM controls into the two targets: the run flag goes to the configuration,
        /// while the SMTP reference and error address go to the settings record.
        /// </summary>
        private void SaveSTMSettings(Settings settings, IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            configuration.StmBackgroundActivityIsEnabled = CheckBoxRunSTM.IsChecked.Value;

            // With nothing selected, or a selection that is not an Smtp, the cast yields null and
            // the stored hashcode becomes null.
            settings.StmSmtpHashcode = (ComboBoxStmSmtp.SelectedItem as Smtp)?.Hashcode;
            settings.StmErrorMail = TextBoxStmErrorMail.Text;
        }

        /// <summary>
        /// Fills the cash register fields from the settings record. The key and counter boxes are
        /// filled only when the register is activated and at least one stored entry exists for its
        /// id.
        /// </summary>
        private void RenderFormCashRegisterSettings(Settings settings, IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            CheckBoxCashRegisterActivate.IsChecked = settings.CashRegisterActivated;
            TextBoxCashRegisterId.Text = settings.CashRegisterId;
            TextBoxCashRegisterURL.Text = settings.CashRegisterUrl;
            TextBoxCashRegisterUsername.Text = settings.CashRegisterUsername;
            if (settings.CashRegisterActivated)
            {
                // Reloads the entry list before reading CashRegisterEntries, so the query below
                // uses fresh data.
                _dataCollection.GetAllCashRegisterEntries();
                // Picks the newest entry for this register. For example, entries stamped 10:00 and
                // 11:00 with a matching id give the 11:00 one. Entries for other ids are ignored.
                var lastCashRegisterEntry = _dataCollection.CashRegisterEntries
                    .Where(c => c.CashRegisterId == settings.CashRegisterId)
                    .ToList()
                    .OrderByDescending(t => t.Timestamp)
                    .FirstOrDefault();

                // When no entry matches, the key and counter boxes keep whatever text they already
                // had.
                if (lastCashRegisterEntry != null)
                {
                    TextBoxCashRegisterAesKey.Text = lastCashRegisterEntry.AesKey;
                    TextBoxCashRegisterTurnoverCounter.Text = lastCashRegisterEntry.TurnoverCounter.ToString();
                    TextBoxCashRegisterInvoiceCounter.Text = lastCashRegisterEntry.VoucherNumber.ToString();
                }
            }
        }

        /// <summary>
        /// Writes the cash register controls back into the settings record. Id, URL and username
        /// are always overwritten with the current text.
        /// </summary>
        private void SaveCashRegisterSettings(Settings settings, IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            settings.CashRegisterActivated = CheckBoxCashRegisterActivate.IsChecked.Value;
            settings.CashRegisterId = TextBoxCashRegisterId.Text;
            settings.CashRegisterUrl = TextBoxCashRegisterURL.Text;
            settings.CashRegisterUsername = TextBoxCashRegisterUsername.Text;
            // An empty password box keeps the stored password. Only a newly typed password
            // replaces it, and it goes through EncryptPassword before being stored.
            if (!string.IsNullOrEmpty(PasswordBoxCashRegisterPassword.Password))
            {
                settings.CashRegisterPassword = PasswordBoxCashRegisterPassword.Password.EncryptPassword();
            }
        }
        #region ProcessScreensSettings

        /// <summary>
        /// Restricts the installation cost center choices to cost centers whose Warehouse is null.
        /// Items.Refresh redraws the list after the new source is assigned.
        /// </summary>
        private void InitializeProcessScreensSettings()
        {
            ComboBoxProcessScreensInstallationCostCenter.ItemsSource = _dataCollection.CostCenters.Where(c => c.Warehouse == null).ToList();
            ComboBoxProcessScreensInstallationCostCenter.Items.Refresh();
        }

        /// <summary>
        /// Loads each process screen's item count and timer interval from the configuration into
        /// the numeric controls, plus the installation cost center.
        /// </summary>
        private void RenderFormProcessScreensSettings(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            NumericUpDownProcessScreensRentalAmountItems.Value = configuration.ProcessScreenRentalItemsToShow;
            NumericUpDownProcessScreensRentalSecondsTick.Value = configuration.ProcessScreenRentalTimerTickSeconds;
            CheckboxProcessScreensDisplayNextWorkingDay.IsChecked = configuration.ProcessScreensDisplayNextWorkingDay;
            NumericUpDownProcessScreensRentalArticleReturnAmountItems.Value = configuration.ProcessScreenRentalArticleReturnItemsToShow;
            NumericUpDownProcessScreensRentalArticleReturnSecondsTick.Value = configuration.ProcessScreenRentalArticleReturnTimerTickSeconds;
            NumericUpDownProcessScreensSellingAmountItems.Value = configuration.ProcessScreenSellingItemsToShow;
            NumericUpDownProcessScreensSellingSecondsTick.Value = configuration.ProcessScreenSellingTimerTickSeconds;
            NumericUpDownProcessScreensServiceAmountItems.Value = configuration.ProcessScreenServiceItemsToShow;
            NumericUpDownProcessScreensServiceSecondsTick.Value = configuration.ProcessScreenServiceTimerTickSeconds;
            NumericUpDownProcessScreensServiceToDoDays.Value = configuration.ProcessScreenServiceToDoDays;
            NumericUpDownProcessScreensServiceOfferNoChangeDays.Value = configuration.ProcessScreenServiceOfferNoChangeDays;
            NumericUpDownProcessScreensDeviceCheckAmountItems.Value = configuration.ProcessScreenDeviceCheckItemsToShow;
            NumericUpDownProcessScreensDeviceCheckSecondsTick.Value = configuration.ProcessScreenDeviceCheckTimerTickSeconds;
            NumericUpDownProcessScreensProductionAmountItems.Value = configuration.ProcessScreenProductionItemsToShow;
            NumericUpDownProcessScreensProductionSecondsTick.Value = configuration.ProcessScreenProductionTimerTickSeconds;
            NumericUpDownProcessScreensEmploymentSecondsTick.Value = configuration.ProcessScreenEmploymentTimerTickSeconds;
            NumericUpDownProcessScreensInstallationAmountItems.Value = configuration.ProcessScreenInstallationItemsToShow;
            NumericUpDownProcessScreensInstallationSecondsTick.Value = configuration.ProcessScreenInstallationTimerTickSeconds;

            // The selection is set only when a non-blank hashcode is stored and the lookup by that
            // hashcode yields an item. Otherwise the combo box keeps its current selection.
            if (!string.IsNullOrWhiteSpace(configuration.ProcessScreenInstallationCostCenterHashcode)
                && _dataCollection.CostCenters[configuration.ProcessScreenInstallationCostCenterHashcode] != null)
            {
                ComboBoxProcessScreensInstallationCostCenter.SelectedItem = _dataCollection.CostCenters[configuration.ProcessScreenInstallationCostCenterHashcode];
            }
            NumericUpDownProcessScreensTransportSecondsTick.Value = configuration.ProcessScreenTransportTimerTickSeconds;
        }

        /// <summary>
        /// Writes the process screen controls into the configuration and sets
        /// _processScreensRestartRequired when any timer interval differs from the stored one.
        /// Changes to item counts or day values never set the flag.
        /// </summary>
        private void SaveProcessScreensSettings(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            configuration.ProcessScreenRentalItemsToShow = NumericUpDownProcessScreensRentalAmountItems.Value;
            // Each interval is compared before it is overwritten. If the assignment came first,
            // the comparison would always see equal values and the restart flag would never be
            // set.
            if (configuration.ProcessScreenRentalTimerTickSeconds != NumericUpDownProcessScreensRentalSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenRentalTimerTickSeconds = NumericUpDownProcessScreensRentalSecondsTick.Value;
            configuration.ProcessScreensDisplayNextWorkingDay = CheckboxProcessScreensDisplayNextWorkingDay.IsChecked.Value;
            configuration.ProcessScreenRentalArticleReturnItemsToShow = NumericUpDownProcessScreensRentalArticleReturnAmountItems.Value;
            if (configuration.ProcessScreenRentalArticleReturnTimerTickSeconds != NumericUpDownProcessScreensRentalArticleReturnSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenRentalArticleReturnTimerTickSeconds = NumericUpDownProcessScreensRentalArticleReturnSecondsTick.Value;
            configuration.ProcessScreenSellingItemsToShow = NumericUpDownProcessScreensSellingAmountItems.Value;
            if (configuration.ProcessScreenSellingTimerTickSeconds != NumericUpDownProcessScreensSellingSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenSellingTimerTickSeconds = NumericUpDownProcessScreensSellingSecondsTick.Value;
            if (configuration.ProcessScreenTransportTimerTickSeconds != NumericUpDownProcessScreensTransportSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenTransportTimerTickSeconds = NumericUpDownProcessScreensTransportSecondsTick.Value;
            configuration.ProcessScreenServiceItemsToShow = NumericUpDownProcessScreensServiceAmountItems.Value;
            if (configuration.ProcessScreenServiceTimerTickSeconds != NumericUpDownProcessScreensServiceSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenServiceTimerTickSeconds = NumericUpDownProcessScreensServiceSecondsTick.Value;
            configuration.ProcessScreenServiceOfferNoChangeDays = NumericUpDownProcessScreensServiceOfferNoChangeDays.Value;
            configuration.ProcessScreenServiceToDoDays = NumericUpDownProcessScreensServiceToDoDays.Value;
            configuration.ProcessScreenDeviceCheckItemsToShow = NumericUpDownProcessScreensDeviceCheckAmountItems.Value;
            if (configuration.ProcessScreenDeviceCheckTimerTickSeconds != NumericUpDownProcessScreensDeviceCheckSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenDeviceCheckTimerTickSeconds = NumericUpDownProcessScreensDeviceCheckSecondsTick.Value;
            configuration.ProcessScreenProductionItemsToShow = NumericUpDownProcessScreensProductionAmountItems.Value;
            if (configuration.ProcessScreenProductionTimerTickSeconds != NumericUpDownProcessScreensProductionSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenProductionTimerTickSeconds = NumericUpDownProcessScreensProductionSecondsTick.Value;
            if (configuration.ProcessScreenEmploymentTimerTickSeconds != NumericUpDownProcessScreensEmploymentSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenEmploymentTimerTickSeconds = NumericUpDownProcessScreensEmploymentSecondsTick.Value;
            configuration.ProcessScreenInstallationItemsToShow = NumericUpDownProcessScreensInstallationAmountItems.Value;
            if (configuration.ProcessScreenInstallationTimerTickSeconds != NumericUpDownProcessScreensInstallationSecondsTick.Value)
            {
                _processScreensRestartRequired = true;
            }
            configuration.ProcessScreenInstallationTimerTickSeconds = NumericUpDownProcessScreensInstallationSecondsTick.Value;
            // With no selection, the stored cost center hashcode becomes null, so the next render
            // leaves the combo box unselected.
            configuration.ProcessScreenInstallationCostCenterHashcode = (ComboBoxProcessScreensInstallationCostCenter.SelectedItem as CostCenter)?.Hashcode;
        }
        #endregion

        #region Office Screens Settings

        private void InitializeOfficeScreensSettings()
        {

        }

        /// <summary>
        /// Loads the controlling and browser office screen values from the configuration into their
        /// controls.
        /// </summary>
        private void RenderFormOfficeScreensSettings(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            NumericUpDownOfficeScreensControllingSecondsTick.Value = configuration.OfficeScreenControllingTimerTickSeconds;
            NumericUpDownOfficeScreensControllingOfferProbability.Value = configuration.OfficeScreenControllingOfferProbability;
            TextBoxOfficeScreensBrowserPath.Text = configuration.OfficeScreenBrowserPath;
            NumericUpDownOfficeScreensBrowserSecondsTick.Value = configuration.OfficeScreenBrowserTimerTickSeconds;
        }

        /// <summary>
        /// Copies the office screen controls into the configuration and flags a restart when either
        /// timer interval changed.
        /// </summary>
        private void SaveOfficeScreensSettings(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            // Only the two intervals take part. Changing the offer probability or the browser path
            // alone does not set _officeScreensRestartRequired.
            if (configuration.OfficeScreenControllingTimerTickSeconds != NumericUpDownOfficeScreensControllingSecondsTick.Value
                || configuration.OfficeScreenBrowserTimerTickSeconds != NumericUpDownOfficeScreensBrowserSecondsTick.Value)
            {
                _officeScreensRestartRequired = true;
            }
            configuration.OfficeScreenControllingTimerTickSeconds = NumericUpDownOfficeScreensControllingSecondsTick.Value;
            configuration.OfficeScreenControllingOfferProbability = NumericUpDownOfficeScreensControllingOfferProbability.Value;
            configuration.OfficeScreenBrowserPath = TextBoxOfficeScreensBrowserPath.Text;
            configuration.OfficeScreenBrowserTimerTickSeconds = NumericUpDownOfficeScreensBrowserSecondsTick.Value;
        }
        #endregion

        #region Screen Automation Settings

        private void InitializeScreenAutomationSettings()
        {

        }

        private void RenderFormScreenAutomationSettings(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            NumericUpDownScreenAutomationSecondsTick.Value = configuration.ScreenAutomationTimerTickSeconds;
            CheckBoxScreenAutomationProcessScreensSelling.IsChecked = configuration.ScreenAutomationProcessScreenSelling;
            CheckBoxScreenAutomationProcessScreensRentalShort.IsChecked = configuration.ScreenAutomationProcessScreenRental;
            CheckBoxScreenAutomationProcessScreensRental.IsChecked = configuration.ScreenAutomationProcessScreenRentalShort;
            CheckBoxScreenAutomationProcessScreensService.IsChecked = configuration.ScreenAutomationProcessScreenService;
            CheckBoxScreenAutomationProcessScreensDeviceCheck.IsChecked = configuration.ScreenAutomationProcessScreenDeviceCheck;
            CheckBoxScreenAutomationProcessScreensProduction.IsChecked = configuration.ScreenAutomationProcessScreenProduction;
            CheckBoxScreenAutomationOfficeScreensControlling.IsChecked = configuration.ScreenAutomationOfficeScreenControlling;
            CheckBoxScreenAutomationOfficeScreensBrowser.IsChecked = configuration.ScreenAutomationOfficeScreenBrowser;
        }

        /// <summary>
        /// Copies the automation interval and the per-screen inclusion checkboxes into the
        /// configuration.
        /// </summary>
        private void SaveScreenAutomationSettings(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            // As with the other sections, the interval is compared before it is assigned, so
            // _screenAutomationRestartRequired reflects an actual change.
            if (configuration.ScreenAutomationTimerTickSeconds != NumericUpDownScreenAutomationSecondsTick.Value)
            {
                _screenAutomationRestartRequired = true;
            }
            configuration.ScreenAutomationTimerTickSeconds = NumericUpDownScreenAutomationSecondsTick.Value;
            configuration.ScreenAutomationProcessScreenSelling = CheckBoxScreenAutomationProcessScreensSelling.IsChecked.Value;
            configuration.ScreenAutomationProcessScreenRental = CheckBoxScreenAutomationProcessScreensRentalShort.IsChecked.Value;
            configuration.ScreenAutomationProcessScreenRentalShort = CheckBoxScreenAutomationProcessScreensRental.IsChecked.Value;
            configuration.ScreenAutomationProcessScreenService = CheckBoxScreenAutomationProcessScreensService.IsChecked.Value;
            configuration.ScreenAutomationProcessScreenDeviceCheck = CheckBoxScreenAutomationProcessScreensDeviceCheck.IsChecked.Value;
            configuration.ScreenAutomationProcessScreenProduction = CheckBoxScreenAutomationProcessScreensProduction.IsChecked.Value;
            configuration.ScreenAutomationOfficeScreenControlling = CheckBoxScreenAutomationOfficeScreensControlling.IsChecked.Value;
            configuration.ScreenAutomationOfficeScreenBrowser = CheckBoxScreenAutomationOfficeScreensBrowser.IsChecked.Value;
        }
        #endregion

        #region Interfaces

        /// <summary>
        /// Fills the interface controls directly from _dataCollection.IxriNoSettings rather than
        /// from a passed-in object.
        /// </summary>
        private void InitializeInterfacesSettings()
        {
            TextBoxGoogleMapsApiKey.Text = _dataCollection.IxriNoSettings.GoogleMapsApiKey;
            CheckBoxCrewBrainActive.IsChecked = _dataCollection.IxriNoSettings.CrewBrainActivated;
            TextBoxCrewBrainUrl.Text = _dataCollection.IxriNoSettings.CrewBrainUrl;
            // Calls the lost-focus handler by hand so that an empty stored URL shows the gray
            // placeholder text, and a stored URL is shown in black, as soon as the form opens.
            TextBoxCrewBrainUrlLostFocus(TextBoxCrewBrainUrl, null);
            TextBoxCrewBrainUsername.Text = _dataCollection.IxriNoSettings.CrewBrainUsername;
            TextBoxCrewBrainProjectTypeId.Text = _dataCollection.IxriNoSettings.CrewBrainProjectTypeId;
        }

        /// <summary>
        /// Copies the interface controls back into the given settings object.
        /// </summary>
        private void SaveInterfacesSettings(Settings settings)
        {
            settings.GoogleMapsApiKey = TextBoxGoogleMapsApiKey.Text;
            _dataCollection.IxriNoSettings.CrewBrainActivated = CheckBoxCrewBrainActive.IsChecked.GetValueOrDefault();
            // Any text containing the placeholder marker, including the untouched placeholder
            // itself, is saved as an empty URL, so the placeholder text never reaches the stored
            // settings.
            if (!TextBoxCrewBrainUrl.Text.Contains("your-name"))
                settings.CrewBrainUrl = TextBoxCrewBrainUrl.Text;
            else
                settings.CrewBrainUrl = "";
            settings.CrewBrainUsername = TextBoxCrewBrainUsername.Text;
            // As with the cash register, an empty password box keeps the stored password. Typed
            // text is passed through Encrypter.EncryptString before being stored.
            if (!string.IsNullOrEmpty(PasswordBoxCrewBrainPassword.Password))
            {
                settings.CrewBrainPassword = Encrypter.EncryptString(PasswordBoxCrewBrainPassword.Password);
            }
            settings.CrewBrainProjectTypeId = TextBoxCrewBrainProjectTypeId.Text;
        }
        #endregion

        /// <summary>
        /// Validates, saves every section, persists the configuration and settings, and then closes
        /// the window unless _skipClose is set.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string validationError = string.Empty;
                // The checks run in order and && stops at the first one that fails. Only that
                // failing check's message ends up in validationError, and nothing is saved in that
                // case.
                if (ValidateLocalizationSettings(ref validationError)
                    && ValidateTelephonySettings(ref validationError)
                    && ValidateGenericNumberSettings(ref validationError)
                    && TimeRequestsSettingsUserControl.Validate(ref validationError)
                    && NetworkPathSettingsUserControl.Validate(ref validationError))
                {
                    // The loading splash is shown before any saving starts. The finally block
                    // below takes it down again.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DisplayLoading);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    // Telephony, process screens, office screens and screen automation are saved
                    // for every user, before the rights check below.
                    SaveUserConfiguration();
                    // The remaining sections are written only when the current user's rights
                    // bitmask grants READ on UserRightContainer.Self. Without it, their values
                    // stay as stored.
                    if (_dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Self, "READ"))
                    {
                        SaveLocalizationSettings(_dataCollection.Configuration, _dataCollection.IxriNoSettings);
                        SaveGenericNumberSettings(_dataCollection.IxriNoSettings);
                        NetworkPathSettingsUserControl.Save(_dataCollection.IxriNoSettings);
                        TimeRequestsSettingsUserControl.Save(_dataCollection.IxriNoSettings);
                        WebServiceSettingsUserControl.Save(_dataCollection.IxriNoSettings);
                        SaveExportValidationSettings(_dataCollection.Configuration, _dataCollection.IxriNoSettings);
                        SaveCostCenterStandards(_dataCollection.Configuration, _dataCollection.IxriNoSettings);
                        SaveAccountStandards(_dataCollection.Configuration, _dataCollection.IxriNoSettings);
                        SaveRemindersSettings(_dataCollection.Configuration);
                        SaveSharepointSettings(_dataCollection.IxriNoSettings);
                        SaveTemplateSettings(_dataCollection.IxriNoSettings);
                        SaveSTMSettings(_dataCollection.IxriNoSettings, _dataCollection.Configuration);
                        SaveCashRegisterSettings(_dataCollection.IxriNoSettings, _dataCollection.Configuration);
                        SaveInterfacesSettings(_dataCollection.IxriNoSettings);
                        SaveRequiredFields();
                    }
                    // Persists the configuration file, updates the settings record and records an
                    // edit history entry, in that order.
                    try
                    {
                        PopupGateway.SaveConfiguration(this, _dataCollection.Configuration, _dataCollection.Configuration.FileName, _dataCollection.Client, _dataCollection.CurrentUser);
                        _dataCollection.IxriNoSettings.Update();
                        _dataCollection.CreateHistoryEdited(HistoryParticipatorType.Settings, _dataCollection.IxriNoSettings);
                    }
                    finally
                    {
                        // Runs even when persisting throws, so the splash never stays open. The
                        // exception then reaches the outer catch, and the window is not closed.
                        SplashScreenFactory.StopSplashScreen();
                    }
                    // Shows the restart notice when any of these three flags was set by the Save
                    // methods above.
                    if (_localizationRestartRequired || _processScreensRestartRequired || _officeScreensRestartRequired)
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageRestartApplication"), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptureRestartApplication"));
                    }
                    // _skipClose keeps the window open after a successful save.
                    if (!_skipClose)
                    {
                        Close();
                    }
                }
                else
                {
                    // Shows the message from the validation check that failed.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationError);
                }
            }
            catch (Exception ex)
            {
                // Any exception from validation, saving or closing is logged here and is not
                // rethrown.
                ex.Log();
            }
        }

        /// <summary>
        /// Groups the configuration sections that ButtonSave_Click saves without a rights check.
        /// These calls are also where the process screen, office screen and screen automation
        /// restart flags get set.
        /// </summary>
        private void SaveUserConfiguration()
        {
            SaveTelephonySettings(_dataCollection.Configuration);
            SaveProcessScreensSettings(_dataCollection.Configuration);
            SaveOfficeScreensSettings(_dataCollection.Configuration);
            SaveScreenAutomationSettings(_dataCollection.Configuration);
        }

        #region Tabs
        /// <summary>
        /// Closes without saving. Control values changed so far are not written to either settings
        /// object.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Makes the telephony fields editable when TAPI is switched on. The handler below reverses
        /// exactly these nine controls.
        /// </summary>
        private void CheckboxUseTapi_Checked(object sender, RoutedEventArgs e)
        {
            TextBoxInternationalDialingCode.IsReadOnly = false;
            CheckBoxAheadInternationalDialingCode.IsEnabled = true;
            TextBoxPhoneSystemIpAddress.IsReadOnly = false;
            TextBoxPrefixIncomingNumbers.IsReadOnly = false;
            TextBoxPrefixOutgoingNumbers.IsReadOnly = false;
            TextBoxExtensionNumber.IsReadOnly = false;
            CheckBoxPauseCallManager.IsEnabled = true;
            ComboBoxCloseCallingHandler.IsEnabled = true;
            ComboBoxTapiLines.IsEnabled = true;
        }

        /// <summary>
        /// Mirror of the checked handler: the same nine telephony controls become read-only or
        /// disabled.
        /// </summary>
        private void CheckboxUseTapi_Unchecked(object sender, RoutedEventArgs e)
        {
            TextBoxInternationalDialingCode.IsReadOnly = true;
            CheckBoxAheadInternationalDialingCode.IsEnabled = false;
            TextBoxPhoneSystemIpAddress.IsReadOnly = true;
            TextBoxPrefixIncomingNumbers.IsReadOnly = true;
            TextBoxPrefixOutgoingNumbers.IsReadOnly = true;
            TextBoxExtensionNumber.IsReadOnly = true;
            CheckBoxPauseCallManager.IsEnabled = false;
            ComboBoxCloseCallingHandler.IsEnabled = false;
            ComboBoxTapiLines.IsEnabled = false;
        }
        #endregion
        /// <summary>
        /// Shows a notice and disables saving, or hides the notice and re-enables saving.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // A read-only request without a message falls into the else branch, which leaves the
            // form editable with the save button enabled.
            if (isReadOnly == true && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;

                GridInfoNotice.Visibility = Visibility.Visible;
                ButtonSave.IsEnabled = false;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
                ButtonSave.IsEnabled = true;
            }
        }

        /// <summary>
        /// Keeps CheckBoxCalculateTemporaryWarehouseAvailability in step with this checkbox. The
        /// Unchecked handler below clears it again.
        /// </summary>
        private void CheckBoxEnableTemporaryWarehouseAvailabilityCalculation_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxCalculateTemporaryWarehouseAvailability.IsChecked = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxEnableTemporaryWarehouseAvailabilityCalculation_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxCalculateTemporaryWarehouseAvailability.IsChecked = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles both check and uncheck. Checking enables the dependent checkbox; unchecking
        /// clears its check mark but leaves its IsEnabled state as it was.
        /// </summary>
        private void CheckBoxPartialRuntimeInvoices_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.CheckBoxPartialRuntimeInvoices.IsChecked.GetValueOrDefault())
                {
                    this.CheckBoxWorkingDayReductionEarlyAcceptedArticles.IsEnabled = true;
                }
                else
                {
                    this.CheckBoxWorkingDayReductionEarlyAcceptedArticles.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// On focus, clears the gray placeholder URL so the user can type. A real URL is left
        /// untouched.
        /// </summary>
        private void TextBoxCrewBrainUrlFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textbox = (TextBox)sender;
                if (textbox.Text == "https://your-name.crewbrain.com")
                {
                    textbox.Text = "";
                    textbox.Foreground = Brushes.Black;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// On losing focus, a blank box gets the placeholder back in gray, and any other text is
        /// shown in black.
        /// </summary>
        private void TextBoxCrewBrainUrlLostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textbox = (TextBox)sender;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    textbox.Text = "https://your-name.crewbrain.com";
                    textbox.Foreground = Brushes.Gray;
                }
                else textbox.Foreground = Brushes.Black;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Requests an access token using the URL, username and password as currently entered, and
        /// shows the response.
        /// </summary>
        private void ButtonCrewBrainTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var jc = new JsonController();
                var password = PasswordBoxCrewBrainPassword.Password;
                // When the password box is empty, the stored password is run through
                // Encrypter.DecryptString and used instead, so a test works without retyping it.
                if (string.IsNullOrEmpty(password))
                {
                    password = _dataCollection.IxriNoSettings.CrewBrainPassword;
                    password = Encrypter.DecryptString(password);
                }
                // Trims slashes from both ends of the URL, so "host/" and "host" both become
                // "host/api/accesstoken".
                var urlBase = TextBoxCrewBrainUrl.Text.Trim('/');
                var url = urlBase + "/api/accesstoken";
                string v = jc.GetJson(url, TextBoxCrewBrainUsername.Text, password);
                // A response containing "Accesstoken" counts as success. Any other non-empty text
                // is shown as is, and an empty response shows nothing.
                if (v.Contains("Accesstoken")) MessageBox.Show("Success");
                else if (!string.IsNullOrEmpty(v)) MessageBox.Show(v);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region WindowLock
        /// <summary>
        /// Must run before LockWindow, which uses _syncLogDao. Registers the clear-lock command on
        /// the window, so that CanClearLock and CommandClearLock_Executed are routed for
        /// ButtonClearLock.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            var commandBindingClearLock = new CommandBinding(
            CommandClearLock, CommandClearLock_Executed,
            CanClearLock);
            this.CommandBindings.Add(commandBindingClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// The command can run only when a sync helper exists and the user holds ADMINISTRATE on
        /// ADMINISTRATION.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _settingsStorableSyncHelper != null && _dataCollection.Configuration.ProoveUserRight(
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "ADMINISTRATION",
                    "ADMINISTRATE");
            // Each time WPF re-queries this command, the clear-lock grid is shown or hidden to
            // match, so it is visible only to users who may use it.
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// After the user confirms with OK, releases the lock held on the settings record through
        /// the sync helper. Cancel leaves the lock in place.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _settingsStorableSyncHelper);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Does nothing when there is no sync helper. Otherwise it either switches the form to
        /// read-only or takes the lock itself.
        /// </summary>
        private void LockWindow()
        {
            if (_settingsStorableSyncHelper != null)
            {
                string masterSlaveData = null;
                // When the record is already locked, masterSlaveData is filled by ObjectIsLocked
                // and shown in brackets after the locked notice.
                if (_syncLogDao.ObjectIsLocked(_settingsStorableSyncHelper, ref masterSlaveData))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), masterSlaveData));
                }
                else
                {
                    // Takes the lock and records in _lockedByMe that this window holds it.
                    _syncLogDao.LockObject(_settingsStorableSyncHelper);
                    _lockedByMe = true;
                }
            }
        }
        #endregion
    }
}
