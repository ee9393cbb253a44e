/*
 * Code-behind for a ribbon user control used to work on and filter processes. The constructor
 * builds the XAML-defined controls and fills the date-type combo box. All visible texts are set
 * later, when the host calls TranslateControls with a DataCollection; the constructor does not
 * call it, so labels stay as the XAML defines them until then. TranslateControls sets the culture,
 * then sets button captions, tooltips, checkbox captions and the two group headings from
 * translation codes. It also passes the DataCollection to the nested search text box control.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaktionslogik für PrePlanningProcessRibbon.xaml
    /// </summary>
    public partial class PrePlanningProcessRibbon : UserControl
    {
        public PrePlanningProcessRibbon()
        {
            InitializeComponent();

            // The combo box gets its items here, before any translation, from the objects that
            // StaticTranslatableEnumCollection returns for ProcessFilterDateSearchMode, so the
            // choices exist as soon as the ribbon is built.
            ComboBoxFilterDateType.ItemsSource = StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.GetObjects();
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // The culture is initialized first, before the translator instance is fetched and any
            // code in this method is resolved.
            CultureControls.InitializeCulture(dataCollection);
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            NewButton.Text = controlTranslator.TranslateCode("ButtonNew");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipProcessEditButton");

            CheckBoxFilterOnlyComingEvents.Content = controlTranslator.TranslateCode("FilterOnlyComing");
            CheckBoxFilterHideClosed.Content = controlTranslator.TranslateCode("FilterHideClosed");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The nested search control translates itself first. The process-specific tooltip is
            // written after that call, so this text is the one left in place if that call also
            // sets a tooltip.
            TextBoxSearchUserControl.TranslateControls(dataCollection);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterTextBox");

            CheckBoxFilterOnlyComingEvents.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterOnlyComingCheckBox");
            CheckBoxFilterHideClosed.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterHideClosed");

            DatePickerStartDate.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterStartDate");
            DatePickerEndDate.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterEndDate");

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleProcess");
            controlTranslator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");

            ComboBoxFilterClient.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterClient");

            //Locking
            EnableRestrictionChecks();
        }


        private void EnableRestrictionChecks()
        {
        }




    }
}
