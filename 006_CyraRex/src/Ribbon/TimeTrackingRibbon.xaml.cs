/*
 * Code-behind for the time-tracking ribbon. Initialize translates the ribbon's own texts and then
 * sets up the embedded filter control, marking it as hosted outside a tab item. TranslateControls
 * fills the new, edit, delete and export button texts and tooltips and the group headings from
 * translation codes. CleanUpGarbage detaches the buttons' commands and clears the ribbon's command
 * bindings when the ribbon is being discarded.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for TimeTrackingRibbon.xaml
    /// </summary>
    public partial class TimeTrackingRibbon : UserControl
    {
        public TimeTrackingRibbon()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            TranslateControls(dataCollection);
            // Passing false tells the filter control it is not inside a tab item, so it reads and
            // writes TimeTrackingUserControlSQLLimit rather than the tab-item limit.
            FilterControl.Initialize(dataCollection, owner, false);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            ButtonNew.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            ButtonEdit.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            ButtonDelete.Text = controlTranslator.TranslateCode("RibbonMediumDelete");

            controlTranslator.TranslateToolTipOfButton(ButtonNew, "ToolTipNewButton");
            controlTranslator.TranslateToolTipOfButton(ButtonEdit, "ToolTipEditButton");
            controlTranslator.TranslateToolTipOfButton(ButtonDelete, "ToolTipDeleteButton");

            controlTranslator.TranslateButton(ButtonCsv, "RibbonMediumExportCSV", "ToolTipExportButtonCSV");
            controlTranslator.TranslateButton(ButtonExcel, "RibbonMediumExportExcel", "ToolTipExportButtonExcel");

            controlTranslator.TranslateTextBlock(TextBlockResource, "TimeTracking");
            controlTranslator.TranslateTextBlock(TextBlockExport, "Export");
            controlTranslator.TranslateTextBlock(TextBlockFilter, "Filter");
        }

        /// <summary>
        /// Setting each button's Command to null and clearing CommandBindings drops the links from
        /// the ribbon's buttons to their commands and removes the ribbon's own command bindings.
        /// </summary>
        public void CleanUpGarbage()
        {
            ButtonNew.Command = null;
            ButtonEdit.Command = null;
            ButtonDelete.Command = null;
            ButtonCsv.Command = null;
            ButtonExcel.Command = null;

            CommandBindings.Clear();
        }
    }
}
