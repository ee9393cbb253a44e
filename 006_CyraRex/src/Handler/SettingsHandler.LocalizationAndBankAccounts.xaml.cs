/*
 * Code-behind for part of a settings window that moves between its pages and loads, checks and
 * saves the localization and bank-account pages. The Prev and Next handlers map the current grid
 * to a neighbouring page key passed to SetContent, and skip the clients page whenever
 * InitializeClientSettings has collapsed ButtonClients for lack of a read right. Localization
 * settings run in order: InitializeLocalizationSettings fills the combo boxes,
 * RenderFormLocalization selects values from Configuration and Settings,
 * ValidateLocalizationSettings checks required selections, and SaveLocalizationSettings writes the
 * controls back. Bank accounts are shown in a grid that is rebuilt from
 * _dataCollection.BankAccounts after each dialog save, copy or soft delete.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using Microsoft.Win32;
using CyraRex.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinForms = System.Windows.Forms;
using Xceed.Wpf.Toolkit;
using CyraRex.Handler;


namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for SettingsHandler.xaml
    /// </summary>
    public partial class SettingsHandler : Window
    {
        #region Navigation Events
        /// <summary>
        /// Moves one page back. It finds the grid now shown and passes the key of the page before
        /// it to SetContent. On the welcome grid, or any grid not listed, nothing happens, so the
        /// welcome page is the start of the sequence.
        /// </summary>
        private void ButtonPrev_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_currentShownGrid == GridLocalization)
                {
                    SetContent(BUTTON_WELCOME);
                }
                else if (_currentShownGrid == GridClients)
                {
                    SetContent(BUTTON_GENERAL_SETTINGS);
                }
                else if (_currentShownGrid == GridBankAccounts)
                {
                    // The clients page is skipped when ButtonClients is collapsed, so going back
                    // from bank accounts then lands on the general settings page.
                    // InitializeClientSettings collapses it when the user lacks the client read
                    // right.
                    SetContent(ButtonClients.Visibility == Visibility.Visible ? BUTTON_CLIENTS : BUTTON_GENERAL_SETTINGS);
                }
                else if (_currentShownGrid == GridGenericNumbers)
                {
                    SetContent(BUTTON_BANK_ACCOUNTS);
                }
                else if (_currentShownGrid == GridRequiredFields)
                {
                    SetContent(BUTTON_WORKFLOW);
                }
                else if (_currentShownGrid == GridWorkflow)
                {
                    SetContent(BUTTON_GENERIC_NUMBERS);
                }
                else if (_currentShownGrid == GridExportSettings)
                {
                    SetContent(BUTTON_REQUIRED_FIELDS);
                }
                else if (_currentShownGrid == GridNetworkPathSettings)
                {
                    SetContent(BUTTON_EXPORT_SETTINGS);
                }
                else if (_currentShownGrid == GridTimeRequests)
                {
                    SetContent(BUTTON_NETWORK_PATH_SETTINGS);
                }
                else if (_currentShownGrid == GridTemplates)
                {
                    SetContent(BUTTON_TIME_REQUESTS);
                }
                else if (_currentShownGrid == GridTelephony)
                {
                    SetContent(BUTTON_TEMPLATES);
                }
                else if (_currentShownGrid == GridSTM)
                {
                    SetContent(BUTTON_TELEPHONY);
                }
                else if (_currentShownGrid == GridProcessScreens)
                {
                    SetContent(BUTTON_STM);
                }
                else if (_currentShownGrid == GridOfficeScreens)
                {
                    SetContent(BUTTON_PROCESS_SCREENS);
                }
                else if (_currentShownGrid == GridScreenAutomation)
                {
                    SetContent(BUTTON_OFFICE_SCREENS);
                }
                else if (_currentShownGrid == GridInterfaces)
                {
                    SetContent(BUTTON_SCREEN_AUTOMATION);
                }
            }
            catch (Exception ex)
            {
                // Navigation errors are logged and swallowed, so a failed page switch leaves the
                // current page shown rather than closing the window.
                ex.Log();
            }
        }

        /// <summary>
        /// Moves one page forward, in the reverse order of ButtonPrev_Click_1. GridInterfaces has
        /// no branch, so Next there does nothing and that page ends the sequence. Any page added to
        /// one handler needs its matching branch in the other to keep both directions consistent.
        /// </summary>
        private void ButtonNext_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_currentShownGrid == GridWelcome)
                {
                    SetContent(BUTTON_GENERAL_SETTINGS);
                }
                else if (_currentShownGrid == GridLocalization)
                {
                    // Same visibility test as in the Prev handler. With ButtonClients collapsed,
                    // forward from localization jumps straight to bank accounts.
                    SetContent(ButtonClients.Visibility == Visibility.Visible ? BUTTON_CLIENTS : BUTTON_BANK_ACCOUNTS);
                }
                else if (_currentShownGrid == GridClients)
                {
                    SetContent(BUTTON_BANK_ACCOUNTS);
                }
                else if (_currentShownGrid == GridBankAccounts)
                {
                    SetContent(BUTTON_GENERIC_NUMBERS);
                }
                else if (_currentShownGrid == GridGenericNumbers)
                {
                    SetContent(BUTTON_WORKFLOW);
                }
                else if (_currentShownGrid == GridWorkflow)
                {
                    SetContent(BUTTON_REQUIRED_FIELDS);
                }
                else if (_currentShownGrid == GridExportSettings)
                {
                    SetContent(BUTTON_NETWORK_PATH_SETTINGS);
                }
                else if (_currentShownGrid == GridRequiredFields)
                {
                    SetContent(BUTTON_EXPORT_SETTINGS);
                }
                else if (_currentShownGrid == GridNetworkPathSettings)
                {
                    SetContent(BUTTON_TIME_REQUESTS);
                }
                else if (_currentShownGrid == GridTimeRequests)
                {
                    SetContent(BUTTON_TEMPLATES);
                }
                else if (_currentShownGrid == GridTemplates)
                {
                    SetContent(BUTTON_TELEPHONY);
                }
                else if (_currentShownGrid == GridTelephony)
                {
                    SetContent(BUTTON_STM);
                }
                else if (_currentShownGrid == GridSTM)
                {
                    SetContent(BUTTON_PROCESS_SCREENS);
                }
                else if (_currentShownGrid == GridProcessScreens)
                {

                    SetContent(BUTTON_OFFICE_SCREENS);
                }
                else if (_currentShownGrid == GridOfficeScreens)
                {
                    SetContent(BUTTON_SCREEN_AUTOMATION);
                }
                else if (_currentShownGrid == GridScreenAutomation)
                {
                    SetContent(BUTTON_INTERFACES);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Localization Settings
        /// <summary>
        /// Fills the localization combo boxes. It must run before RenderFormLocalization, because
        /// rendering selects items by matching them against these lists.
        /// </summary>
        private void InitializeLocalizationSettings()
        {
            // Each ItemsSource is cleared before it is reassigned, so a list instance that is
            // already bound is re-read on a repeated call rather than kept as it was.
            ComboBoxLanguage.ItemsSource = null;
            ComboBoxLanguage.ItemsSource = _dataCollection.Languages;

            ComboBoxUILanguage.ItemsSource = null;
            // The UI language list is read from DataCollection.CurrentInstance, not from the
            // _dataCollection field used by the other combos.
            ComboBoxUILanguage.ItemsSource = DataCollection.CurrentInstance.Languages;

            ComboBoxDateFormat.ItemsSource = null;
            ComboBoxDateFormat.ItemsSource = _dataCollection.Configuration.DateFormats;

            ComboBoxUnitFormat.ItemsSource = null;
            ComboBoxUnitFormat.ItemsSource = IxriNo.DataWarehouse.Models.Enum.UnitFormat.GetUnitFormats(_dataCollection.Configuration);

            ComboBoxCurrency.ItemsSource = null;
            ComboBoxCurrency.ItemsSource = IxriNo.DataWarehouse.Models.Enum.Currency.GetCurrencies();

            ComboBoxCountry.ItemsSource = null;
            ComboBoxCountry.ItemsSource = IxriNo.DataWarehouse.Models.Enum.Country.GetCountries();

            ComboBoxPricePresentation.ItemsSource = null;
            ComboBoxPricePresentation.ItemsSource = IxriNo.DataWarehouse.Models.Enum.PricePresentation.GetPricePresentations(_dataCollection.Configuration);

            // Hours are two-digit strings "00" to "23". One list instance is shared by the start
            // and end hour combos. Rendering and saving rely on this exact format, for example
            // hour 8 is "08".
            List<String> hours = new List<string>();
            for (int i = 0; i < 24; i++)
            {
                hours.Add(i.ToString("00"));
            }
            ComboBoxWorkingDaysDefaultStartTimeHours.ItemsSource = hours;
            ComboBoxWorkingDaysDefaultEndTimeHours.ItemsSource = hours;

            // Minutes are "00" to "59", shared by the start and end minute combos in the same way
            // as the hours.
            List<String> minutes = new List<string>();
            for (int i = 0; i < 60; i++)
            {
                minutes.Add(i.ToString("00"));
            }
            ComboBoxWorkingDaysDefaultStartTimeMinutes.ItemsSource = minutes;
            ComboBoxWorkingDaysDefaultEndTimeMinutes.ItemsSource = minutes;

            // The loop runs to 52 inclusive, giving 53 entries "00" to "52". The offer validity
            // and credit limit check combos share this list.
            List<String> weeks = new List<string>();
            for (int i = 0; i <= 52; i++)
            {
                weeks.Add(i.ToString("00"));
            }
            ComboBoxOfferValidity.ItemsSource = weeks;
            ComboBoxCreditLimitCheckWeeks.ItemsSource = weeks;
        }

        /// <summary>
        /// Selects the stored values in the controls filled by InitializeLocalizationSettings. Each
        /// combo is set only when the stored value is non-null and present in its items, so an
        /// unknown value leaves the combo unselected and ValidateLocalizationSettings later reports
        /// it.
        /// </summary>
        private void RenderFormLocalization(Configuration configuration, Settings settings)
        {

            // The language is matched by NumericValue instead of by Contains, so an equal
            // translation collection that is a different instance from the combo's item is still
            // found. The matching item itself is selected, not the configuration's object.
            if (configuration.TranslationCollections != null && ComboBoxLanguage.Items.Cast<TranslationCollection>().Any(c => c.NumericValue == configuration.TranslationCollection.NumericValue))
            {
                ComboBoxLanguage.SelectedItem = ComboBoxLanguage.Items.Cast<TranslationCollection>().FirstOrDefault(c => c.NumericValue == configuration.TranslationCollection.NumericValue);
            }

            // The remaining combos use Items.Contains, which relies on the stored object matching
            // a listed item by equality.
            if (settings.DefaultUILanguage != null && ComboBoxUILanguage.Items.Contains(settings.DefaultUILanguage))
            {
                ComboBoxUILanguage.SelectedItem = settings.DefaultUILanguage;
            }

            if (configuration.DateFormat != null && ComboBoxDateFormat.Items.Contains(configuration.DateFormat))
            {
                ComboBoxDateFormat.SelectedItem = configuration.DateFormat;
            }

            if (settings.DefaultUnitFormat != null && ComboBoxUnitFormat.Items.Contains(settings.DefaultUnitFormat))
            {
                ComboBoxUnitFormat.SelectedItem = settings.DefaultUnitFormat;
            }

            if (settings.DefaultCurrency != null && ComboBoxCurrency.Items.Contains(settings.DefaultCurrency))
            {
                ComboBoxCurrency.SelectedItem = settings.DefaultCurrency;
            }

            if (settings.DefaultCountry != null && ComboBoxCountry.Items.Contains(settings.DefaultCountry))
            {
                ComboBoxCountry.SelectedItem = settings.DefaultCountry;
            }

            if (settings.DefaultPricePresentation != null && ComboBoxPricePresentation.Items.Contains(settings.DefaultPricePresentation))
            {
                ComboBoxPricePresentation.SelectedItem = settings.DefaultPricePresentation;
            }

            NumericUpDownDecimals.Value = settings.DefaultDecimals;
            NumericUpDownGlobalScanTimeout.Value = settings.GlobalScanTimeout;
            CheckBoxCaseConfigurator.IsChecked = settings.CaseConfigurator;
            CheckBoxTentConfigurator.IsChecked = settings.TentConfigurator;
            CheckBoxDataWarehouseExport.IsChecked = settings.DataWarehouseExport;
            CheckBoxTranslationUseDefaultValueFallback.IsChecked = settings.TranslationUseDefaultValueFallback;

            CheckBoxRestrictTransportPlanning.IsChecked = settings.RestrictTransportPlanning;

            DateTime startTime = settings.WorkingDaysDefaultStartTime;
            // Times are shown by selecting the two-digit string for each part. For example, 07:30
            // selects "07" and "30", which match entries built in InitializeLocalizationSettings.
            ComboBoxWorkingDaysDefaultStartTimeHours.SelectedItem = settings.WorkingDaysDefaultStartTime.Hour.ToString("00");
            ComboBoxWorkingDaysDefaultStartTimeMinutes.SelectedItem = settings.WorkingDaysDefaultStartTime.Minute.ToString("00");

            DateTime endTime = settings.WorkingDaysDefaultEndTime;
            ComboBoxWorkingDaysDefaultEndTimeHours.SelectedItem = settings.WorkingDaysDefaultEndTime.Hour.ToString("00");
            ComboBoxWorkingDaysDefaultEndTimeMinutes.SelectedItem = settings.WorkingDaysDefaultEndTime.Minute.ToString("00");
            NumericUpdownWorkingDaysDefaultStartPackingDays.Value = settings.WorkingDaysDefaultStartPackingDays;
            NumericUpdownWorkingDaysDefaultEndPackingDays.Value = settings.WorkingDaysDefaultEndPackingDays;
            CheckBoxAskWorkingDaysOnProcessCopy.IsChecked = settings.AskWorkingDaysOnProcessCopy;
            // A value of zero or less has no meaningful entry, so the combo falls back to "02",
            // which SaveLocalizationSettings then stores as 2 weeks.
            if (settings.OfferAvailabilityWeeks > 0)
                ComboBoxOfferValidity.SelectedItem = settings.OfferAvailabilityWeeks.ToString("00");
            else
                ComboBoxOfferValidity.SelectedItem = 2.ToString("00");
            // Here there is no fallback. The stored week count is only formatted to two digits and
            // selected, so it shows only if it is between 0 and 52.
            ComboBoxCreditLimitCheckWeeks.SelectedItem = settings.CreditLimitCheckWeeks.ToString("00");
            // With no stored business year start, the picker shows January 1 of the current year.
            // Saving then writes that date, so the default becomes a stored value.
            if (settings.BusinessYearStart != null)
            {
                DatePickerBusinessYearStart.SelectedDate = settings.BusinessYearStart.Value;
            }
            else
            {
                DatePickerBusinessYearStart.SelectedDate = new DateTime(DateTime.Now.Year, 1, 1);
            }

            CheckBoxAutomateOfferReminder.IsChecked = settings.AutomateOfferReminder;
            CheckBoxUpdateProcessDateOnCopy.IsChecked = settings.UpdateProcessDateOnCopy;
            CheckBoxForceEditNoteForServiceProcesses.IsChecked = settings.ForceEditNoteForServiceProcesses;
            CheckBoxForceEditNoteForSellingProcesses.IsChecked = settings.ForceEditNoteForSellingProcesses;
            CheckBoxForceEditNoteForRentalProcesses.IsChecked = settings.ForceEditNoteForRentalProcesses;
            CheckBoxForceEditNoteForCharterProcesses.IsChecked = settings.ForceEditNoteForCharterProcesses;
            CheckBoxForceEditNoteForPurchaseProcesses.IsChecked = settings.ForceEditNoteForPurchaseProcesses;
            CheckBoxForceEditNoteForInstallationProcesses.IsChecked = settings.ForceEditNoteForInstallationProcesses;
            CheckBoxForceEditNoteForManufacturingProcesses.IsChecked = settings.ForceEditNoteForManufacturingProcesses;
            CheckBoxAutomaticOfferRevisioning.IsChecked = settings.AutomaticOfferRevisioning;
            TextBoxRevisionSuffix.Text = settings.RevisionSuffix;

            CheckBoxProcessStatus.IsChecked = settings.AutomaticProcessStatus;
            // The process status combos take the stored objects directly, without the Contains
            // checks used above.
            ComboBoxProcessStatusAfterArchive.SelectedItem = settings.ProcessStatusAfterArchive;
            ComboBoxProcessStatusAfterCancel.SelectedItem = settings.ProcessStatusAfterCancel;
            ComboBoxProcessStatusAfterPartialInvoice.SelectedItem = settings.ProcessStatusAfterPartialInvoice;
            ComboBoxProcessStatusAfterInvoice.SelectedItem = settings.ProcessStatusAfterInvoice;
            ComboBoxProcessStatusAfterPartialDeliveryNote.SelectedItem = settings.ProcessStatusAfterPartialDeliveryNote;
            ComboBoxProcessStatusAfterDeliveryNote.SelectedItem = settings.ProcessStatusAfterDeliveryNote;
        }

        /// <summary>
        /// Returns false when any of nine required combos has no selection, and appends one
        /// translated error line to errorMessage. The line is added once no matter how many combos
        /// are empty. errorMessage is passed by ref so several validators can add to one shared
        /// message.
        /// </summary>
        private Boolean ValidateLocalizationSettings(ref String errorMessage)
        {
            Boolean isValid = true;
            StringBuilder sb = new StringBuilder();

            if (ComboBoxLanguage.SelectedItem == null)
            {
                isValid = false;
            }
            if (ComboBoxUILanguage.SelectedItem == null)
            {
                isValid = false;
            }
            if (ComboBoxDateFormat.SelectedItem == null)
            {
                isValid = false;
            }
            if (ComboBoxUnitFormat.SelectedItem == null)
            {
                isValid = false;
            }
            if (ComboBoxCurrency.SelectedItem == null)
            {
                isValid = false;
            }
            if (ComboBoxCountry.SelectedItem == null)
            {
                isValid = false;
            }
            if (ComboBoxPricePresentation.SelectedItem == null)
            {
                isValid = false;
            }
            if (ComboBoxOfferValidity.SelectedItem == null)
            {
                isValid = false;
            }
            // This combo is checked here, but its items are not set in
            // InitializeLocalizationSettings.
            if (ComboBoxCalculateArticleAvailabilityType.SelectedItem == null)
            {
                isValid = false;
            }
            if (!isValid)
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidLocalizationSettings"));
                // The assignment is the same as an append: the existing errorMessage gets the
                // translated line, which ends in a newline from AppendLine.
                errorMessage = errorMessage += sb.ToString();
            }

            return isValid;
        }

        /// <summary>
        /// Writes the controls back into configuration and settings. It is meant to run after
        /// ValidateLocalizationSettings, because the direct casts and Int32.Parse calls below
        /// expect non-null selections of the right type.
        /// </summary>
        private void SaveLocalizationSettings(Configuration configuration, Settings settings)
        {
            // The configuration stores the selected language's DisplayName string, while the UI
            // language is stored as the TranslationCollection object.
            configuration.Language = ((TranslationCollection)ComboBoxLanguage.SelectedItem).DisplayName;
            configuration.DateFormat = (Date)ComboBoxDateFormat.SelectedItem;
            settings.DefaultUnitFormat = (UnitFormat)ComboBoxUnitFormat.SelectedItem;
            settings.DefaultUILanguage = (TranslationCollection)ComboBoxUILanguage.SelectedItem;
            settings.DefaultCurrency = (Currency)ComboBoxCurrency.SelectedItem;
            settings.DefaultCountry = (Country)ComboBoxCountry.SelectedItem;
            settings.DefaultPricePresentation = (PricePresentation)ComboBoxPricePresentation.SelectedItem;
            settings.DefaultDecimals = NumericUpDownDecimals.Value;
            settings.GlobalScanTimeout = NumericUpDownGlobalScanTimeout.Value;
            // IsChecked is nullable. .Value assumes every checkbox has a definite checked or
            // unchecked state.
            settings.TranslationUseDefaultValueFallback = CheckBoxTranslationUseDefaultValueFallback.IsChecked.Value;
            settings.CaseConfigurator = CheckBoxCaseConfigurator.IsChecked.Value;
            settings.TentConfigurator = CheckBoxTentConfigurator.IsChecked.Value;
            settings.DataWarehouseExport = CheckBoxDataWarehouseExport.IsChecked.Value;

            settings.RestrictTransportPlanning = CheckBoxRestrictTransportPlanning.IsChecked.Value;

            // The two-digit strings are parsed back to integers, for example "08" becomes 8.
            settings.OfferAvailabilityWeeks = Int32.Parse((String)ComboBoxOfferValidity.SelectedItem);
            settings.CreditLimitCheckWeeks = Int32.Parse((String)ComboBoxCreditLimitCheckWeeks.SelectedItem);

            // SelectedDate is nullable and is stored as it is, so a cleared picker saves null.
            // RenderFormLocalization then shows January 1 again next time.
            settings.BusinessYearStart = DatePickerBusinessYearStart.SelectedDate;

            settings.AutomateOfferReminder = CheckBoxAutomateOfferReminder.IsChecked.Value;
            settings.UpdateProcessDateOnCopy = CheckBoxUpdateProcessDateOnCopy.IsChecked.Value;
            settings.ForceEditNoteForServiceProcesses = CheckBoxForceEditNoteForServiceProcesses.IsChecked.Value;
            settings.ForceEditNoteForSellingProcesses = CheckBoxForceEditNoteForSellingProcesses.IsChecked.Value;
            settings.ForceEditNoteForRentalProcesses = CheckBoxForceEditNoteForRentalProcesses.IsChecked.Value;
            settings.ForceEditNoteForCharterProcesses = CheckBoxForceEditNoteForCharterProcesses.IsChecked.Value;
            settings.ForceEditNoteForPurchaseProcesses = CheckBoxForceEditNoteForPurchaseProcesses.IsChecked.Value;
            settings.ForceEditNoteForInstallationProcesses = CheckBoxForceEditNoteForInstallationProcesses.IsChecked.Value;
            settings.ForceEditNoteForManufacturingProcesses = CheckBoxForceEditNoteForManufacturingProcesses.IsChecked.Value;
            settings.AutomaticOfferRevisioning = CheckBoxAutomaticOfferRevisioning.IsChecked.Value;
            settings.RevisionSuffix = TextBoxRevisionSuffix.Text;

            // Only the time of day matters, so it is placed on the date 1/1/0001 with zero
            // seconds. For example, "17" and "45" give 17:45. RenderFormLocalization later reads
            // back just Hour and Minute.
            DateTime startTime = new DateTime(1, 1, 1, Int32.Parse((String)ComboBoxWorkingDaysDefaultStartTimeHours.SelectedItem), Int32.Parse((String)ComboBoxWorkingDaysDefaultStartTimeMinutes.SelectedItem), 0);
            DateTime endTime = new DateTime(1, 1, 1, Int32.Parse((String)ComboBoxWorkingDaysDefaultEndTimeHours.SelectedItem), Int32.Parse((String)ComboBoxWorkingDaysDefaultEndTimeMinutes.SelectedItem), 0);

            settings.WorkingDaysDefaultStartTime = startTime;
            settings.WorkingDaysDefaultEndTime = endTime;
            settings.WorkingDaysDefaultStartPackingDays = NumericUpdownWorkingDaysDefaultStartPackingDays.Value;
            settings.WorkingDaysDefaultEndPackingDays = NumericUpdownWorkingDaysDefaultEndPackingDays.Value;
            settings.AskWorkingDaysOnProcessCopy = CheckBoxAskWorkingDaysOnProcessCopy.IsChecked.Value;

            settings.AutomaticProcessStatus = CheckBoxProcessStatus.IsChecked.Value;
            // Process statuses use 'as' instead of a cast, so an empty combo or an item of another
            // type saves null instead of throwing.
            settings.ProcessStatusAfterArchive = ComboBoxProcessStatusAfterArchive.SelectedItem as ProcessStatus;
            settings.ProcessStatusAfterCancel = ComboBoxProcessStatusAfterCancel.SelectedItem as ProcessStatus;
            settings.ProcessStatusAfterPartialInvoice = ComboBoxProcessStatusAfterPartialInvoice.SelectedItem as ProcessStatus;
            settings.ProcessStatusAfterInvoice = ComboBoxProcessStatusAfterInvoice.SelectedItem as ProcessStatus;
            settings.ProcessStatusAfterPartialDeliveryNote = ComboBoxProcessStatusAfterPartialDeliveryNote.SelectedItem as ProcessStatus;
            settings.ProcessStatusAfterDeliveryNote = ComboBoxProcessStatusAfterDeliveryNote.SelectedItem as ProcessStatus;
        }

        /// <summary>
        /// Marks that a localization combo changed by setting _localizationRestartRequired. The
        /// _isInitialized check keeps selections made before the window sets that flag, such as
        /// those made while rendering stored values, from setting it. Nothing in this handler
        /// clears the flag.
        /// </summary>
        private void ComboBoxLocalizations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _localizationRestartRequired = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Clients
        /// <summary>
        /// Shows the clients page only to users whose combined rights bitmask grants READ on
        /// CLIENTGROUP. Otherwise ButtonClients is collapsed, and the Prev and Next handlers check
        /// that visibility to skip the page.
        /// </summary>
        private void InitializeClientSettings()
        {
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CLIENTGROUP", "READ"))
            {
                ClientsUserControl.Initialize(this, _dataCollection, _proMode);
            }
            else
            {
                ButtonClients.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region BankAccounts
        /// <summary>
        /// Builds the bank account grid columns from the configured column list and attaches the
        /// button handlers in code. Each call adds another subscription, so running it twice would
        /// run each button action twice per click.
        /// </summary>
        private void InitializeBankAccountSettings()
        {
            DataGridControls.RenderDataGridColumns(DataGridBankAccounts, _dataCollection.Configuration.BankAccountColumns);

            ButtonBankAccountNew.Click += ButtonBankAccountNew_Click;
            ButtonBankAccountEdit.Click += ButtonBankAccountEdit_Click;
            ButtonBankAccountCopy.Click += ButtonBankAccountCopy_Click;
            ButtonBankAccountDelete.Click += ButtonBankAccountDelete_Click;
        }

        /// <summary>
        /// Rendering the bank account page only fills the grid.
        /// </summary>
        private void RenderFormBankAccounts(List<BankAccount> bankAccounts)
        {
            RefreshDataGridBankAccounts(bankAccounts);
        }

        /// <summary>
        /// Items.Refresh makes the grid re-read its rows even when the same list instance is
        /// assigned again, because assigning an unchanged ItemsSource alone may not redraw it.
        /// </summary>
        private void RefreshDataGridBankAccounts(List<BankAccount> bankAccounts)
        {
            DataGridBankAccounts.ItemsSource = bankAccounts;
            DataGridBankAccounts.Items.Refresh();
        }

        /// <summary>
        /// Opens the bank account dialog modally for a new account, with this window as owner. The
        /// grid is rebuilt from _dataCollection.BankAccounts only if the dialog reports Saved, so a
        /// cancelled dialog leaves the grid unchanged.
        /// </summary>
        private void ButtonBankAccountNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BankAccountHandler bankAccountHandler = new BankAccountHandler(_dataCollection);
                bankAccountHandler.Owner = this;
                bankAccountHandler.ShowDialog();

                if (bankAccountHandler.Saved)
                {
                    // ToList makes a fresh list each time, so the grid shows a copy of the
                    // collection at this moment rather than the collection itself.
                    RefreshDataGridBankAccounts(_dataCollection.BankAccounts.ToList());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The edit button and a row double-click both lead to EditBankAccount.
        /// </summary>
        private void ButtonBankAccountEdit_Click(object sender, RoutedEventArgs e)
        {
            EditBankAccount();
        }

        /// <summary>
        /// Opens the dialog for the selected account and rebuilds the grid only when the dialog
        /// reports Saved. Without a selection nothing happens.
        /// </summary>
        private void EditBankAccount()
        {
            try
            {
                if (DataGridBankAccounts.SelectedItem != null)
                {
                    BankAccountHandler bankAccountHandler = new BankAccountHandler(_dataCollection, (BankAccount)DataGridBankAccounts.SelectedItem);
                    bankAccountHandler.Owner = this;
                    bankAccountHandler.ShowDialog();

                    if (bankAccountHandler.Saved)
                    {
                        RefreshDataGridBankAccounts(_dataCollection.BankAccounts.ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Copies the selected account through a BankAccountHandler that is never shown, so no
        /// dialog appears. The grid is then rebuilt without checking any Saved flag.
        /// </summary>
        private void ButtonBankAccountCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridBankAccounts.SelectedItem != null)
                {
                    BankAccount bankAccount = (BankAccount)DataGridBankAccounts.SelectedItem;

                    BankAccountHandler bankAccountHandler = new BankAccountHandler(_dataCollection);
                    bankAccountHandler.Copy(bankAccount);
                    RefreshDataGridBankAccounts(_dataCollection.BankAccounts.ToList());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Soft-deletes the selected account after the user confirms. The selection is checked
        /// first, and because &amp;&amp; stops early, no confirmation appears when nothing is
        /// selected.
        /// </summary>
        private void ButtonBankAccountDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridBankAccounts.SelectedItem != null && PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.BankAccount.DisplayName) == MessageBoxResult.OK)
                {
                    BankAccount bankAccount = (BankAccount)DataGridBankAccounts.SelectedItem;

                    // The account is flagged IsDeleted and removed from the in-memory collection,
                    // then queued on _dataCollection.Storables. Queuing keeps the flagged object
                    // reachable after it leaves BankAccounts.
                    bankAccount.IsDeleted = true;
                    _dataCollection.BankAccounts.Remove(bankAccount);
                    _dataCollection.Storables.Enqueue(bankAccount);

                    // A deletion history entry is recorded for the account before the grid is
                    // rebuilt without it.
                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.BankAccount, bankAccount);

                    RefreshDataGridBankAccounts(_dataCollection.BankAccounts.ToList());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// The Delete key runs the same path as the delete button, including the selection check
        /// and the confirmation. The handler ignores its sender and event arguments, so passing
        /// null is acceptable.
        /// </summary>
        private void DataGridBankAccounts_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key)
            {
                ButtonBankAccountDelete_Click(null, null);
            }
        }

        /// <summary>
        /// Opens the edit dialog only when the element under the mouse lies inside a DataGridRow.
        /// Double-clicking a column header or empty grid space therefore does nothing.
        /// </summary>
        private void DataGridBankAccounts_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var item = e.MouseDevice.DirectlyOver;

                // DirectlyOver can be null or an element that is not a FrameworkElement, such as
                // some text content. The type test guards the cast before FindAncestor walks up
                // the visual tree.
                if (item != null && item is FrameworkElement && (item as FrameworkElement).FindAncestor<DataGridRow>() != null)
                {
                    EditBankAccount();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

    }
}
