/*
 * Code-behind for the ribbon that manages warehouse storage places. It keeps the largest button
 * list of these ribbons, including Default, PDF and CSV import. TranslateControls initializes the
 * culture from the DataCollection, then uses one translator for three groups of controls: captions
 * and tooltips, the search and warehouse filter controls, and two group headings. It uses the
 * controls that InitializeComponent creates, so the constructor must run first.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using CyraRex.Buttons;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CyraRex.Ribbon
{
    public partial class WarehouseStoragePlaceRibbon
    {
        /// <summary>
        /// Eight buttons in order: New, Edit, Delete, Copy, Default, Pdf, Reset, ButtonImportCsv;
        /// Search is not among them.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public WarehouseStoragePlaceRibbon()
        {
            // The named controls come from the XAML loaded here, so the list can only be filled
            // after this call.
            InitializeComponent();

            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(DefaultButton);
            _unlockButtonList.Add(PdfButton);
            _unlockButtonList.Add(ResetButton);
            _unlockButtonList.Add(ButtonImportCsv);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // The culture is initialized from the same data collection before any lookup runs.
            CultureControls.InitializeCulture(dataCollection);
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipWarehouseStoragePlaceNewButton");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipWarehouseStoragePlaceEditButton");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipWarehouseStoragePlaceCopyButton");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipWarehouseStoragePlaceDeleteButton");
            DefaultButton.Text = controlTranslator.TranslateCode("RibbonMediumDefault");
            // Default has a storage-place-specific tooltip key here, unlike the generic
            // set-default key.
            controlTranslator.TranslateToolTipOfButton(DefaultButton, "ToolTipWarehouseStoragePlaceDefaultButton");

            // The search control translates itself with a null second argument, and the
            // storage-place tooltip is set afterwards so it replaces any tooltip from that call.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipWarehouseStoragePlaceFilterTextBox");
            // The warehouse filter combo box only gets a tooltip; its items are not set here.
            ComboBoxWarehouse.ToolTip = controlTranslator.TranslateCode("ToolTipWarehouseStoragePlaceFilterWarehouseComboBox");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleWarehouseStoragePlace");

            // The CSV import button goes through TranslateButton with a caption key instead of
            // setting Text directly, and its import group gets its own heading.
            controlTranslator.TranslateButton(ButtonImportCsv, "RibbonLargeCSV");
            controlTranslator.TranslateTextBlock(HandleItemImport, "RibbonHandleImport");
        }
    }
}
