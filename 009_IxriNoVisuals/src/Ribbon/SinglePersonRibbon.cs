/*
 * Holds the captions for a ribbon of record and filter buttons. The constructor gathers ten of its
 * buttons into a list once the XAML has built them. TranslateControls then fills button texts,
 * group headings and tooltips from a single ControlTranslator obtained for the given
 * DataCollection. Because TranslateControls only overwrites text and tooltip properties, it can be
 * called again at any time after construction.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Windows.Controls;

namespace IxriNo.Visuals.Ribbon
{
    public partial class SinglePersonRibbon : UserControl
    {
        /// <summary>
        /// Buttons gathered in a fixed order. The list is filled once in the constructor, and
        /// TranslateControls does not touch it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public SinglePersonRibbon()
        {
            // This call must come first. The named buttons are fields that are assigned while the
            // XAML loads, so adding them before this call would put null entries into the list.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ExportPrintButton);
            _unlockButtonList.Add(ExportPDFButton);
            _unlockButtonList.Add(ExportCSVButton);
            _unlockButtonList.Add(ImportCSVButton);
            _unlockButtonList.Add(SearchButton);
            _unlockButtonList.Add(ResetButton);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // One translator serves every caption below, and each key is looked up through it. The
            // search box control translates its own parts from the same DataCollection.
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            ExportPrintButton.Text = controlTranslator.TranslateCode("RibbonLargePrint");
            ExportPDFButton.Text = controlTranslator.TranslateCode("RibbonLargePDF");
            ExportCSVButton.Text = controlTranslator.TranslateCode("RibbonLargeCSV");

            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            controlTranslator.TranslateTextBlock(HandleExportTextBlock, "RibbonHandleExport");
            controlTranslator.TranslateTextBlock(HandleImportTextBlock, "RibbonHandleImport");
            controlTranslator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");
            ComboBoxFilterGroup.ToolTip = controlTranslator.TranslateCode("ToolTipFiterPersonGroup");
            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
        }
    }
}
