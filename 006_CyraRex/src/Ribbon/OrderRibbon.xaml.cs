/*
 * Loads the order ribbon's controls from XAML and fills their visible text from translation codes,
 * using a translator bound to a DataCollection. TranslateControls relies on the named elements the
 * constructor creates. It first initializes culture for the collection and fetches the translator.
 * It then sets captions, tooltips and handle labels for the buttons, both the left and right
 * filter areas and the two embedded search boxes. It ends by registering restriction checks on the
 * convert grid, the supplier selection button and the filter grid.
 */
#region

using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Ribbon;
using IxriNo.Visuals.Controller;

#endregion

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for OrderRibbon.xaml
    /// </summary>
    public partial class OrderRibbon
    {
        #region constructor

        /// <summary>
        /// The constructor only builds the XAML tree; translated text is applied later by
        /// TranslateControls, not here.
        /// </summary>
        public OrderRibbon()
        {
            InitializeComponent();
        }

        #endregion

        #region public methods

        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialized for the given collection before the translator is fetched, so
            // every lookup below runs after it.
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);
            // Each call pairs a named button with a translation code, and the code need not match
            // the button name: ButtonOrderProposals reads ButtonInquiry, and EditProcessButton
            // below reads Planning.
            translator.TranslateButton(ButtonOrderProposals, "ButtonInquiry");
            translator.TranslateButton(ButtonOrderPlanning, "ButtonOrderPlanning");
            translator.TranslateButton(ButtonSupplierSelection, "RibbonButtonLargeSupplierSelection");
            
            translator.TranslateButton(EditButton, "ButtonEdit");
            translator.TranslateButton(EditProcessButton, "Planning");
            translator.TranslateButton(PdfButton, "ButtonPdf");
            translator.TranslateButton(PrintButton, "ButtonPrint");
            translator.TranslateButton(EmailButton, "ButtonEmail");
            translator.TranslateButton(DeleteButton, "ButtonDelete");
            translator.TranslateButton(ArchiveButton,"RibbonLargeArchive");
            translator.TranslateButton(UnarchiveButton, "RibbonLargeUnarchive");

            CheckBoxFilterOnlyComingEvents.Content = translator.TranslateCode("FilterOnlyComing");
            CheckBoxFilterHideClosed.Content = translator.TranslateCode("FilterHideClosed");
            // The left and right filter areas share codes: both hide-closed check boxes read
            // FilterHideClosed, and the right search and reset buttons further down reuse the left
            // ones' codes.
            CheckBoxFilterHideClosedRight.Content = translator.TranslateCode("FilterHideClosed");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // Each search control translates its own parts, with null as the second argument,
            // before its TextBox tooltip is assigned, so the tooltip set here is the last value
            // this method writes; both boxes get the same process filter tooltip.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipProcessFilterTextBox");
            TextBoxOrderSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxOrderSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipProcessFilterTextBox");
            CheckBoxFilterOnlyComingEvents.ToolTip = translator.TranslateCode("ToolTipProcessFilterOnlyComingCheckBox");
            CheckBoxFilterHideClosed.ToolTip = translator.TranslateCode("ToolTipProcessFilterHideClosed");
            DatePickerStartDate.ToolTip = translator.TranslateCode("ToolTipProcessFilterStartDate");
            DatePickerEndDate.ToolTip = translator.TranslateCode("ToolTipProcessFilterEndDate");

            translator.TranslateTextBlock(HandleProcessingTextBlock, "RibbonHandleProcessingProcess");
            translator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");
            translator.TranslateTextBlock(HandleFilterTextBlockRight, "RibbonHandleFilter");

            SearchButtonRight.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButtonRight, "ToolTipFilterSearchButton");
            ResetButtonRight.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButtonRight, "ToolTipFilterResetButton");

            // The only-not-exported check box is translated with null as the third argument, and
            // the two client multi-combo boxes get different tooltip codes, one for processes and
            // one for orders.
            translator.TranslateCheckbox(CheckBoxFilterOnlyNotExported,"FilterOnlyNotExported", null);
            MultiComboBoxProcessesClientFilter.ToolTip = translator.TranslateCode("ToolTipProcessFilterClient");
            MultiComboBoxConnectedProcessesClientFilter.ToolTip = translator.TranslateCode("ToolTipOrderFilterClient");
            // Restriction checks are registered last, after all text has been assigned.
            EnableRestrictionChecks();
        }


        #endregion

        #region private Methods

        private void EnableRestrictionChecks()
        {
            // All three registrations use OwnerType.ProcessRibbon, each with its own key:
            // GridConvert under ConvertBlock, the supplier button under ButtonSupplierSelection,
            // and GridFilter under FilterBlock.
            RestrictionController.EnableRestrictionChecks(GridConvert, OwnerType.ProcessRibbon, "ConvertBlock");
            RestrictionController.EnableRestrictionChecks(ButtonSupplierSelection, OwnerType.ProcessRibbon,
                                                          "ButtonSupplierSelection");
            RestrictionController.EnableRestrictionChecks(GridFilter, OwnerType.ProcessRibbon, "FilterBlock");
        }

        #endregion
    }
}
