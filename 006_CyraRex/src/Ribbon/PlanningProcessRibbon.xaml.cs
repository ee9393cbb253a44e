/*
 * Sets up the planning process ribbon. The constructor loads the XAML controls and fills the
 * date-mode combo box from the ProcessFilterDateSearchMode translatable enum. TranslateControls
 * then writes translated captions, tooltips and handle labels for the edit, planning, supplier
 * selection and filter controls, using a translator bound to the given DataCollection. Culture is
 * initialized for that collection before any lookup, and the method ends by calling
 * EnableRestrictionChecks.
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
    /// Interaction logic for PlanningProcessRibbon.xaml
    /// </summary>
    public partial class PlanningProcessRibbon
    {
        #region constructor

        public PlanningProcessRibbon()
        {
            InitializeComponent();

            // ItemsSource is assigned after InitializeComponent because the named combo box exists
            // only once the XAML is loaded. The date modes come from
            // StaticTranslatableEnumCollection, not from TranslateControls.
            ComboBoxFilterDateType.ItemsSource =
                StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.GetObjects();
        }

        #endregion

        #region public methods

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);
            // The edit button's text and tooltip are set by two separate calls rather than
            // TranslateButton, using the RibbonMediumEdit code for the text.
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");

            translator.TranslateToolTipOfButton(EditButton, "ToolTipProcessEditButton");



            translator.TranslateButton(ButtonOrderPlanning, "ButtonOrderPlanning");
            translator.TranslateButton(ButtonSupplierSelection, "RibbonButtonLargeSupplierSelection");

            CheckBoxFilterOnlyComingEvents.Content = translator.TranslateCode("FilterOnlyComing");
            CheckBoxFilterHideClosed.Content = translator.TranslateCode("FilterHideClosed");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The search control translates its own parts, with null as the second argument,
            // before its TextBox tooltip is assigned here.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipProcessFilterTextBox");
            CheckBoxFilterOnlyComingEvents.ToolTip = translator.TranslateCode("ToolTipProcessFilterOnlyComingCheckBox");
            CheckBoxFilterHideClosed.ToolTip = translator.TranslateCode("ToolTipProcessFilterHideClosed");
            DatePickerStartDate.ToolTip = translator.TranslateCode("ToolTipProcessFilterStartDate");
            DatePickerEndDate.ToolTip = translator.TranslateCode("ToolTipProcessFilterEndDate");

            translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleProcess");
            translator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");

            // The client filter combo box reuses the ToolTipProcessFilterClient code.
            ComboBoxFilterClient.ToolTip = translator.TranslateCode("ToolTipProcessFilterClient");
            EnableRestrictionChecks();
        }

    

        private void EnableRestrictionChecks()
        {
        }

        #endregion



    }
}
