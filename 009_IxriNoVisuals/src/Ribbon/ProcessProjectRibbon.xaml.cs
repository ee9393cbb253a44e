/*
 * Builds and drives a WPF ribbon for process projects. Initialize translates the labels, registers
 * per-control restriction checks, fills the filter lists from DataCollection.CurrentInstance and
 * connects a filter-template control that loads and saves the filter state. Changes to the filter
 * controls, Return in the search box and the search button all surface as the single public Filter
 * event, so the actual filtering is left to whoever subscribes. The _isInitialized flag is shared
 * between Initialize and the change handlers so that the setup itself does not raise Filter.
 * Initialize must therefore be called once the control exists and DataCollection.CurrentInstance
 * holds its data.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for ProcessProjectRibbon.xaml
    /// </summary>
    public partial class ProcessProjectRibbon : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the default false until Initialize finishes, and Initialize resets it to false at
        /// its start. The key, selection and check handlers test it and ignore events while the
        /// control is still being filled, so setup never raises Filter; ButtonSearch_Click does not
        /// consult it.
        /// </summary>
        private bool _isInitialized;

        #endregion

        #region Constructor

        /// <summary>
        /// Only builds the XAML tree. Item lists, translations, restriction checks and template
        /// callbacks stay unset until Initialize is called.
        /// </summary>
        public ProcessProjectRibbon()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        public void Initialize()
        {
            // Cleared first so that a repeated Initialize call also keeps Filter quiet while the
            // lists below are reassigned. Replacing an ItemsSource can change a selection and fire
            // SelectionChanged.
            this._isInitialized = false;
            this.TranslateControls();
            this.EnableRestrictionChecks();

            // The status choices are the enum's translatable objects minus Undefined, ordered by
            // NumericValue rather than by label. For example, values 30, 10 and 20 appear as 10,
            // 20, 30 whatever their translated names are.
            this.MutliSelectProcessProjectStatus.ItemsSource = DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ProcessProjectStatus>.GetObjects().Where(s => s != ProcessProjectStatus.Undefined).OrderBy(s => s.NumericValue).ToList();

            // Each list is a ToList snapshot taken at this moment. Types, venues or users added to
            // DataCollection.CurrentInstance later do not appear until Initialize runs again.
            this.MutliSelectProcessProjectType.ItemsSource = DataCollection.CurrentInstance.ProcessProjectTypes.OrderBy(t => t.Name).ToList();

            this.MultiSelectComboBoxVenues.ItemsSource = DataCollection.CurrentInstance.Venues.OrderBy(v => v.Name).ToList();

            // The project-manager choices are drawn from PersonUser, sorted by Name.
            this.MutliSelectProjectManager.ItemsSource = DataCollection.CurrentInstance.PersonUser.OrderBy(p => p.Name).ToList();

            // The date-type combo box offers exactly these six modes, in this order; a new mode
            // must be added here to become selectable.
            var dateSearchModes = new List<ProcessFilterDateSearchMode>();
            dateSearchModes.Add(ProcessFilterDateSearchMode.All);
            dateSearchModes.Add(ProcessFilterDateSearchMode.WorkingDays);
            dateSearchModes.Add(ProcessFilterDateSearchMode.WorkingDaysPaid);
            dateSearchModes.Add(ProcessFilterDateSearchMode.WorkingDaysPicking);
            dateSearchModes.Add(ProcessFilterDateSearchMode.WorkingDaysShipping);
            dateSearchModes.Add(ProcessFilterDateSearchMode.WorkingDaysUncharged);
            this.ComboBoxFilterDateType.ItemsSource = dateSearchModes;

            // The template control receives the stored ProcessProjectFilterData plus a load
            // callback and a save callback. Both callbacks cover the same set of controls, so a
            // filter control added to the ribbon has to be added to both methods to survive a
            // template round trip.
            this.FilterTemplateUserControl.Initialize(DataCollection.CurrentInstance.Configuration.ProcessProjectFilterData,
                (template) => this.LoadFilterTemplate(template),
                (template) => this.SaveFilterTemplate(template));

            // Set last, so that from here on only later changes raise Filter.
            this._isInitialized = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Translates the Controls.
        /// </summary>
        private void TranslateControls()
        {
            // One translator is obtained for the current data collection, and every call below
            // maps a control to a translation code.
            ControlTranslator translator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            // Header
            translator.TranslateTextBlock(this.TextBlockHeaderProcessProject, "ProcessProject");

            // Limiter ProcessProject
            translator.TranslateButton(this.ButtonNewProcessProject, "ButtonNew");
            translator.TranslateButton(this.ButtonEditProcessProject, "ButtonEdit");
            translator.TranslateButton(this.ButtonCopyProcessProject, "ButtonCopy");
            translator.TranslateButton(this.ButtonDeleteProcessProject, "ButtonDelete");
            // The archive and unarchive buttons each get a second code, a tool-tip key, next to
            // the label key used by the plain buttons above.
            translator.TranslateButton(this.ButtonArchiveProcessProject, "RibbonLargeArchive", "ToolTipProcessArchiveButton");
            translator.TranslateButton(this.ButtonUnarchiveProcessProject, "RibbonLargeUnarchive", "ToolTipProcessUnarchiveButton");

            // Limiter Convert
            #region Convert ToDropDownButton

            this.ProcessingProcessButton.Text = translator.TranslateCode("RibbonLargeProcess");
            // Every conversion entry of the dropdown gets its text here, before the visibility
            // block below decides which entries are shown.
            this.ProcessingProcessButton.ConvertToOffer.Text = translator.TranslateCode("Offer");
            this.ProcessingProcessButton.ConvertToConfirmation.Text = translator.TranslateCode("Confirmation");
            this.ProcessingProcessButton.ConvertToFullInvoice.Text = translator.TranslateCode("FullInvoice");
            this.ProcessingProcessButton.ConvertToPartialInvoice.Text = translator.TranslateCode("PartialInvoice");
            this.ProcessingProcessButton.ConvertToPartialRuntimeInvoice.Text = translator.TranslateCode("PartialRuntimeInvoice");
            this.ProcessingProcessButton.ConvertToDownPaymentInvoice.Text = translator.TranslateCode("DownPaymentInvoice");
            this.ProcessingProcessButton.ConvertToFullDeliveryNote.Text = translator.TranslateCode("FullDeliveryNote");
            this.ProcessingProcessButton.ConvertToPartialDeliveryNote.Text = translator.TranslateCode("PartialDeliveryNote");
            this.ProcessingProcessButton.ConvertToReminder.Text = translator.TranslateCode("Reminder");
            this.ProcessingProcessButton.ConvertToProformaInvoice.Text = translator.TranslateCode("ProformaInvoice");
            this.ProcessingProcessButton.ConvertToCreditNote.Text = translator.TranslateCode("RibbonCreditNote");
            this.ProcessingProcessButton.ConvertToConfigurableCreditNote.Text = translator.TranslateCode("RibbonConfigurableCreditNote");
            this.ProcessingProcessButton.ConvertToPartialRuntimeCreditNote.Text = translator.TranslateCode("RibbonPartialRuntimeCreditNote");
            this.ProcessingProcessButton.ConvertToReli.Text = translator.TranslateCode("ReLi");

            // These entries use the incoming-side codes: inquiry, order, incoming invoices,
            // receipt note and return delivery.
            this.ProcessingProcessButton.ConvertToInquiry.Text = translator.TranslateCode("Inquiry");
            this.ProcessingProcessButton.ConvertToOrder.Text = translator.TranslateCode("Order");
            this.ProcessingProcessButton.ConvertToFullIncomingInvoice.Text = translator.TranslateCode("FullIncomingInvoice");
            this.ProcessingProcessButton.ConvertToPartialIncomingInvoice.Text = translator.TranslateCode("PartialIncomingInvoice");
            this.ProcessingProcessButton.ConvertToDownPaymentIncomingInvoice.Text = translator.TranslateCode("DownPaymentIncomingInvoice");
            this.ProcessingProcessButton.ConvertToReceiptNote.Text = translator.TranslateCode("ReceiptNote");
            this.ProcessingProcessButton.ConvertToReturnDelivery.Text = translator.TranslateCode("ReturnDelivery");

            // The ButtonServiceToOrder code is reused as the label for this entry.
            this.ProcessingProcessButton.ConvertServiceToOrder.Text = translator.TranslateCode("ButtonServiceToOrder");

            this.ProcessingProcessButton.ConvertToLetter.Text = translator.TranslateCode("RibbonLargeLetter");
            this.ProcessingProcessButton.ConvertToIncomingCreditNote.Text = translator.TranslateCode("RibbonIncomingCreditNote");
            this.ProcessingProcessButton.ConvertToConfigurableIncomingCreditNote.Text = translator.TranslateCode("RibbonConfigurableIncomingCreditNote");
 
            // The entries listed from here on are collapsed unconditionally, whatever the XAML
            // declares for them.
            this.ProcessingProcessButton.ConvertToOffer.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToConfirmation.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToFullInvoice.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToPartialInvoice.Visibility = Visibility.Collapsed;
            // Partial runtime invoices are collapsed only when the PartialRuntimeInvoices setting
            // is off. When the setting is on, the entry keeps the visibility declared in XAML.
            if (!(DataCollection.CurrentInstance.IxriNoSettings.PartialRuntimeInvoices)) { this.ProcessingProcessButton.ConvertToPartialRuntimeInvoice.Visibility = Visibility.Collapsed; }
            this.ProcessingProcessButton.ConvertToDownPaymentInvoice.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToFullDeliveryNote.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToPartialDeliveryNote.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToReminder.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToProformaInvoice.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToCreditNote.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToConfigurableCreditNote.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToPartialRuntimeCreditNote.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToReli.Visibility = Visibility.Collapsed;

            // The incoming-side entries are collapsed the same way as the outgoing ones above.
            this.ProcessingProcessButton.ConvertToInquiry.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToOrder.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToFullIncomingInvoice.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToPartialIncomingInvoice.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToDownPaymentIncomingInvoice.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToReturnDelivery.Visibility = Visibility.Collapsed;
            
            this.ProcessingProcessButton.ConvertServiceToOrder.Visibility = Visibility.Collapsed;

            this.ProcessingProcessButton.ConvertToLetter.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToIncomingCreditNote.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.ConvertToConfigurableIncomingCreditNote.Visibility = Visibility.Collapsed;

            // Border1, Border2 and Border3 of the dropdown are collapsed together with the
            // entries.
            this.ProcessingProcessButton.Border1.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.Border2.Visibility = Visibility.Collapsed;
            this.ProcessingProcessButton.Border3.Visibility = Visibility.Collapsed;

            #endregion Convert ToDropDownButton
            // The caption under the conversion group and the dropdown's tool tip are translated
            // separately from the entry texts.
            translator.TranslateTextBlock(this.HandleProcessingTextBlock, "RibbonHandleProcessingProcess");
            translator.TranslateToolTipOfButton(this.ProcessingProcessButton, "ToolTipProcessProcessingButton");

            // Limiter Export
            translator.TranslateTextBlock(this.TextBlockHeaderExport, "RibbonHandleExport");
            // The PDF print button takes the ButtonProcessProjectOffer code as its label.
            translator.TranslateButton(this.ButtonPdfPrint, "ButtonProcessProjectOffer");

            // Limiter Filter
            translator.TranslateTextBlock(this.TextBlockHeaderFilter, "RibbonHandleFilter");
            // The hide-archived checkbox gets a label code and a tool-tip code.
            translator.TranslateCheckbox(this.CheckBoxFilterHideArchived, "FilterHideClosed", "ToolTipHideArchivedProcessProjects");
            // The limit field gets only a tool tip, taken from the translated code, and no label.
            this.NumericUpDownLimit.ToolTip = translator.TranslateCode("ToolTipLimit");
            translator.TranslateButton(this.ButtonSearch, "SearchData");
            translator.TranslateButton(this.ButtonReset, "RibbonLargeReset");

            // UserControls
            this.SearchTextBoxUserControl.TranslateControls(DataCollection.CurrentInstance, null);
        }

        /// <summary>
        /// Enables the restriction checks.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Limiter ProcessProject
            RestrictionController.EnableRestrictionChecks(this.ButtonNewProcessProject, OwnerType.ProcessProjectRibbon, "ButtonNew");
            // Each button is registered under OwnerType.ProcessProjectRibbon with its own
            // restriction key. The keys here are separate strings from the translation codes,
            // although several coincide.
            RestrictionController.EnableRestrictionChecks(this.ButtonEditProcessProject, OwnerType.ProcessProjectRibbon, "ButtonEdit");
            RestrictionController.EnableRestrictionChecks(this.ButtonCopyProcessProject, OwnerType.ProcessProjectRibbon, "ButtonCopy");
            RestrictionController.EnableRestrictionChecks(this.ButtonDeleteProcessProject, OwnerType.ProcessProjectRibbon, "ButtonDelete");
            // Archive and unarchive share the RibbonMediumArchive key, so a single restriction
            // entry governs both buttons.
            RestrictionController.EnableRestrictionChecks(this.ButtonArchiveProcessProject, OwnerType.ProcessProjectRibbon, "RibbonMediumArchive");
            RestrictionController.EnableRestrictionChecks(this.ButtonUnarchiveProcessProject, OwnerType.ProcessProjectRibbon, "RibbonMediumArchive");
            // The group limiter and its header are tied to the list of all their child keys, so
            // the group can be handled as a unit. The list has to be kept in step when a button is
            // added to or removed from the group.
            RestrictionController.EnableRestrictionChecks(this.LimiterProcessProject, OwnerType.ProcessProjectRibbon, new List<string>() { "ButtonNew", "ButtonEdit", "ButtonCopy", "ButtonDelete", "RibbonMediumArchive" });
            RestrictionController.EnableRestrictionChecks(this.TextBlockHeaderProcessProject, OwnerType.ProcessProjectRibbon, new List<string>() { "ButtonNew", "ButtonEdit", "ButtonCopy", "ButtonDelete", "RibbonMediumArchive" });

            // Limiter Convert
            RestrictionController.EnableRestrictionChecks(this.ProcessingProcessButton, OwnerType.ProcessProjectRibbon, "ButtonHandleProcessingProcess");
            // The conversion limiter and its caption use the dropdown's key, so all three follow
            // the same restriction.
            RestrictionController.EnableRestrictionChecks(this.LimiterHandleProcessing, OwnerType.ProcessProjectRibbon, "ButtonHandleProcessingProcess");
            RestrictionController.EnableRestrictionChecks(this.HandleProcessingTextBlock, OwnerType.ProcessProjectRibbon, "ButtonHandleProcessingProcess");

            // Limiter Export
            RestrictionController.EnableRestrictionChecks(this.ButtonPdfPrint, OwnerType.ProcessProjectRibbon, "ButtonPdfPrint");
            // The export limiter and header follow the single PDF print key.
            RestrictionController.EnableRestrictionChecks(this.LimiterExport, OwnerType.ProcessProjectRibbon, "ButtonPdfPrint");
            RestrictionController.EnableRestrictionChecks(this.TextBlockHeaderExport, OwnerType.ProcessProjectRibbon, "ButtonPdfPrint");

            // Limiter FilterTextAndArchived
            RestrictionController.EnableRestrictionChecks(this.CheckBoxFilterHideArchived, OwnerType.ProcessProjectRibbon, "CheckBoxFilterHideClosed");
            RestrictionController.EnableRestrictionChecks(this.SearchTextBoxUserControl, OwnerType.ProcessProjectRibbon, "SearchTextBoxUserControl");
            // The text-and-archived limiter is tied to both child keys, the checkbox and the
            // search box.
            RestrictionController.EnableRestrictionChecks(this.LimiterFilterTextAndArchived, OwnerType.ProcessProjectRibbon, new List<string>() { "CheckBoxFilterHideClosed", "SearchTextBoxUserControl" });

            // Limiter FilterMultiSelect
            RestrictionController.EnableRestrictionChecks(this.MutliSelectProcessProjectStatus, OwnerType.ProcessProjectRibbon, "ProcessProjectStatus");
            RestrictionController.EnableRestrictionChecks(this.MutliSelectProcessProjectType, OwnerType.ProcessProjectRibbon, "ProcessProjectType");
            RestrictionController.EnableRestrictionChecks(this.MutliSelectProjectManager, OwnerType.ProcessProjectRibbon, "ProcessProjectProjectManager");
            RestrictionController.EnableRestrictionChecks(this.MultiSelectComboBoxVenues, OwnerType.ProcessProjectRibbon, "ProcessProjectVenue");
            // The multi-select limiter lists all four filter keys: status, type, project manager
            // and venue.
            RestrictionController.EnableRestrictionChecks(this.LimiterFilterMultiSelect, OwnerType.ProcessProjectRibbon, new List<string>() { "ProcessProjectStatus", "ProcessProjectType", "ProcessProjectProjectManager", "ProcessProjectVenue" });

            // Limiter FilterDate
            RestrictionController.EnableRestrictionChecks(this.DatePickerEndDate, OwnerType.ProcessProjectRibbon, "ProcessProjectDate");
            // Both date pickers and the date-type combo box share ProcessProjectDate, so the whole
            // date filter is restricted as one unit.
            RestrictionController.EnableRestrictionChecks(this.DatePickerStartDate, OwnerType.ProcessProjectRibbon, "ProcessProjectDate");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterDateType, OwnerType.ProcessProjectRibbon, "ProcessProjectDate");
            RestrictionController.EnableRestrictionChecks(this.LimiterFilterDate, OwnerType.ProcessProjectRibbon, "ProcessProjectDate");

            // Limiter Filter
            RestrictionController.EnableRestrictionChecks(this.NumericUpDownLimit, OwnerType.ProcessProjectRibbon, "NumericUpDownLimit");
            RestrictionController.EnableRestrictionChecks(this.ButtonSearch, OwnerType.ProcessProjectRibbon, "ButtonSearch");
            RestrictionController.EnableRestrictionChecks(this.ButtonReset, OwnerType.ProcessProjectRibbon, "ButtonReset");
            // The filter limiter covers the limit field, search and reset. The template control
            // and its limiter are registered separately under FilterTemplateUserControl.
            RestrictionController.EnableRestrictionChecks(this.LimiterFilter, OwnerType.ProcessProjectRibbon, new List<string>() { "NumericUpDownLimit", "ButtonSearch", "ButtonReset" });
            RestrictionController.EnableRestrictionChecks(this.FilterTemplateUserControl, OwnerType.ProcessProjectRibbon, "FilterTemplateUserControl");
            RestrictionController.EnableRestrictionChecks(this.LimiterFilterTemplate, OwnerType.ProcessProjectRibbon, "FilterTemplateUserControl");

            // Header Filter
            if (this.LimiterFilterTextAndArchived.Visibility == Visibility.Collapsed && this.LimiterFilterMultiSelect.Visibility == Visibility.Collapsed &&
               this.LimiterFilterDate.Visibility == Visibility.Collapsed && this.LimiterFilter.Visibility == Visibility.Collapsed)
            {
                // Reached only when all four filter limiters read Collapsed at this moment.
                // Because the test reads Visibility immediately, it reflects only what the
                // restriction checks above have applied by now.
                this.TextBlockHeaderFilter.Visibility = Visibility.Collapsed;
            }

            // Combobuttondelete
            this.ButtonDeleteProcessProject.Visibility = Visibility.Collapsed;
        }

        #region Filter Template

        /// <summary>
        /// Saves the FilterTemplate.
        /// </summary>
        /// <param name="template">The FilterTemplate.</param>
        private void SaveFilterTemplate(FilterTemplate template)
        {
            // Captures nine filter controls, in the same order that LoadFilterTemplate restores
            // them. NumericUpDownLimit is not among them, so a template never stores the result
            // limit.
            template.SaveToTemplate(this.SearchTextBoxUserControl);
            template.SaveToTemplate(this.MutliSelectProcessProjectStatus);
            template.SaveToTemplate(this.MutliSelectProcessProjectType);
            template.SaveToTemplate(this.MutliSelectProjectManager);
            template.SaveToTemplate(this.CheckBoxFilterHideArchived);
            template.SaveToTemplate(this.ComboBoxFilterDateType);
            template.SaveToTemplate(this.DatePickerStartDate);
            template.SaveToTemplate(this.DatePickerEndDate);
            // Venues are saved last here, and LoadFilterTemplate restores them last as well.
            template.SaveToTemplate(this.MultiSelectComboBoxVenues);
        }

        /// <summary>
        /// Loads the FilterTemplate.
        /// </summary>
        /// <param name="template">The FilterTemplate.</param>
        private void LoadFilterTemplate(FilterTemplate template)
        {
            // Restores the same nine controls. If restoring a selection or the check state fires
            // the change handlers below while _isInitialized is true, each such change raises
            // Filter, so one load can raise it several times.
            template.LoadFromTemplate(this.SearchTextBoxUserControl);
            template.LoadFromTemplate(this.MutliSelectProcessProjectStatus);
            template.LoadFromTemplate(this.MutliSelectProcessProjectType);
            template.LoadFromTemplate(this.MutliSelectProjectManager);
            template.LoadFromTemplate(this.CheckBoxFilterHideArchived);
            template.LoadFromTemplate(this.ComboBoxFilterDateType);
            template.LoadFromTemplate(this.DatePickerStartDate);
            template.LoadFromTemplate(this.DatePickerEndDate);
            template.LoadFromTemplate(this.MultiSelectComboBoxVenues);
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Occurs when [filter].
        /// </summary>
        public event EventHandler Filter;

        /// <summary>
        /// Handles the Click event of the Button_Reset.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            // Only the search text is cleared. Selections, dates, the checkbox and the limit keep
            // their values, and Filter is not raised. Any exception is logged through Log and not
            // rethrown.
            try
            {
                this.SearchTextBoxUserControl.TextBoxSearch.Text = null;
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handles the Click event of the Button_Search.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // Failures in subscribers are caught and logged, so a throwing Filter handler does not
            // escape the click.
            try
            {
                // Passes the original sender and RoutedEventArgs through, so subscribers receive
                // the button rather than this ribbon as sender. The null-conditional call does
                // nothing when no one has subscribed.
                this.Filter?.Invoke(sender, e);
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handles the KeyDown event of the FilterSearchTextBoxUserControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void FilterSearchTextBoxUserControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Key presses are ignored until Initialize has completed.
                if (this._isInitialized)
                {
                    // Only Return raises Filter; every other key is left to the text box.
                    if (e.Key == Key.Return || e.Key == Key.Return)
                    {
                        // KeyEventArgs travels as the EventArgs of Filter, with the text box as
                        // sender.
                        this.Filter?.Invoke(sender, e);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the FilterMultiSelectComboBox.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void FilterMutliSelectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Serves any multi-select combo box wired to it. After setup, every selection
                // change in one of them raises Filter with that combo box as sender, so each added
                // or removed item triggers a new filter.
                if (this._isInitialized)
                {
                    this.Filter?.Invoke(sender, e);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the FilterCheckBox.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void FilterCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once initialization has completed, any change delivered to this handler raises
                // Filter with the checkbox as sender. Before that, the change is dropped silently
                // and no filtering occurs.
                if (this._isInitialized)
                {
                    this.Filter?.Invoke(sender, e);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        #endregion EventHandler

        #endregion

    }
}
