/*
 * Sets up the report ribbon, collecting its action buttons into a list at construction and filling
 * in localized texts and tooltips on demand. TranslateControls can be called any time after
 * construction. It initializes culture, pulls each label and tooltip from the translator by code,
 * and passes the data collection on to the embedded search box.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaktionslogik für ReportRibbon.xaml
    /// </summary>
    public partial class ReportRibbon : UserControl
    {
        /// <summary>
        /// Holds the new, edit, delete, copy and reset buttons; the search button is not in it.
        /// </summary>
        List<IButton> _unlockButtonList;
        public ReportRibbon()
        {
            InitializeComponent();
            // Built after InitializeComponent, because the named buttons exist only once the XAML
            // has been loaded.
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton);
        }
        public void TranslateControls(DataCollection dataCollection)
        {
            Controller.CultureControls.InitializeCulture(dataCollection);
            Controller.ControlTranslator controlTranslator = Controller.ControlTranslator.Instance(dataCollection);
            // Button texts are set through TranslateCode directly, while tooltips go through
            // TranslateToolTipOfButton with separate codes.
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipWarehouseStoragePlaceNewButton");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipWarehouseStoragePlaceEditButton");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipWarehouseStoragePlaceCopyButton");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipWarehouseStoragePlaceDeleteButton");
            // The search box translates its own parts first; its tooltip is then overwritten here
            // with a ribbon-specific code.
            TextBoxSearchUserControl.TranslateControls(dataCollection);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipWarehouseStoragePlaceFilterTextBox");
            ComboBoxWarehouse.ToolTip = controlTranslator.TranslateCode("ToolTipWarehouseStoragePlaceFilterWarehouseComboBox");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleReports");
        }
    }
}
