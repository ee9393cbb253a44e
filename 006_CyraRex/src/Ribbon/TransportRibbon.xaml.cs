/*
 * Sets the localized captions of the transport ribbon, which has more controls than the other
 * ribbons. The constructor loads the XAML and records ten buttons in a list. These are the item,
 * employment, export, import and reset buttons, but not Search, Archive or Unarchive.
 * TranslateControls then sets button texts and tooltips, the hide-closed check box, the tooltips
 * of the search box and the filter combo boxes and date picker, and seven group headings.
 * Everything is looked up by key through one translator obtained from the data collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for TransportRibbon.xaml
    /// </summary>
    public partial class TransportRibbon : UserControl
    {
        /// <summary>
        /// Filled by the constructor with ten buttons in a fixed order, ending with Reset.
        /// ArchiveButton, UnarchiveButton and SearchButton are not added.
        /// </summary>
        List<IButton> _unlockButtonList;

        public TransportRibbon()
        {
            // Must come first, since the named controls added below do not exist until the XAML is
            // loaded.
            InitializeComponent();

            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ButtonEmployment);
            _unlockButtonList.Add(ExportPrintButton);
            _unlockButtonList.Add(ExportPDFButton);
            _unlockButtonList.Add(ExportCSVButton);
            _unlockButtonList.Add(ImportCSVButton);
            _unlockButtonList.Add(ResetButton);
        }

        /// <summary>
        /// The calls below write to separate controls, so their order matters only for the search
        /// box tooltip.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            // Buttonleiste
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            // Archive and Unarchive receive only a caption here; no tooltip key is set for them.
            ArchiveButton.Text = controlTranslator.TranslateCode("RibbonLargeArchive");
            UnarchiveButton.Text = controlTranslator.TranslateCode("RibbonLargeUnarchive");

            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipTransportNewButton");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipTransportEditButton");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipTransportCopyButton");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipTransportDeleteButton");

            // The employment button's caption comes from the generic "show" key, while its tooltip
            // has its own key.
            ButtonEmployment.Text = controlTranslator.TranslateCode("RibbonLargeShow");
            controlTranslator.TranslateToolTipOfButton(ButtonEmployment, "ToolTipEmployment");

            ExportPrintButton.Text = controlTranslator.TranslateCode("RibbonLargePrint");
            ExportPDFButton.Text = controlTranslator.TranslateCode("RibbonLargePDF");
            // Export and import CSV share the same caption key, so both buttons show the same
            // text. The Export and Import group headings set below are what tell them apart.
            ExportCSVButton.Text = controlTranslator.TranslateCode("RibbonLargeCSV");
            ImportCSVButton.Text = controlTranslator.TranslateCode("RibbonLargeCSV");
            // Unlike the item buttons above, these export and import tooltips are assigned
            // directly from TranslateCode rather than through TranslateToolTipOfButton.
            ExportPrintButton.ToolTip = controlTranslator.TranslateCode("ToolTipTransportExportPrint");
            ExportPDFButton.ToolTip = controlTranslator.TranslateCode("ToolTipTransportExportPdf");
            ExportCSVButton.ToolTip = controlTranslator.TranslateCode("ToolTipTransportExportCsv");
            ImportCSVButton.ToolTip = controlTranslator.TranslateCode("ToolTipTransportImportCsv");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The check box label is set through Content, since a check box has no Text property.
            CheckBoxFilterHideClosed.Content = controlTranslator.TranslateCode("FilterHideClosed");

            //Bereich Filter

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // Set after the search control's own translation, so any tooltip that call assigns is
            // replaced by the transport-specific text.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipTransportFilterTextBox");

            // The filter combo boxes and the date picker only get tooltips here; their items and
            // values are not touched.
            ComboBoxFilterTransportType.ToolTip = controlTranslator.TranslateCode("ToolTipTransportFilterType");
            ComboBoxFilterDriverLicence.ToolTip = controlTranslator.TranslateCode("ToolTipTransportFilterDriverLicence");
            ComboBoxFilterAvailable.ToolTip = controlTranslator.TranslateCode("ToolTipTransportFilterAvailableComboBox");
            DatePickerFilterAvailable.ToolTip = controlTranslator.TranslateCode("ToolTipTransportFilterAvailableDatePicker");

            // Gruppenbeschriftungen in der Buttonleiste

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleTransport");
            // One heading per button group: item, employment, processing, export, import, filter
            // and view. Each heading has its own key.
            controlTranslator.TranslateTextBlock(HandleEmploymentTextBlock, "RibbonHandleEmployment");
            controlTranslator.TranslateTextBlock(HandleProcessingTextBlock, "RibbonHandleProcessing");
            controlTranslator.TranslateTextBlock(HandleExportTextBlock, "RibbonHandleExport");
            controlTranslator.TranslateTextBlock(HandleImportTextBlock, "RibbonHandleImport");
            controlTranslator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");
            controlTranslator.TranslateTextBlock(HandleViewTextBlock, "RibbonHandleView");
        }
    }
}
