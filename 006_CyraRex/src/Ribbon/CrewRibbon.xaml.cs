/*
 * Sets up the crew ribbon, the largest of these. Besides the item buttons it carries an employment
 * button, archive and unarchive buttons, five export buttons, an import button, several filter
 * controls and a hide-closed checkbox. The constructor collects eleven of those buttons into a
 * list after the XAML has created them. TranslateControls first lets CultureControls initialize
 * from the data collection. It then assigns every label, tooltip and the checkbox caption, and
 * ends with the seven group headings.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using CyraRex.Buttons;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for CrewRibbon.xaml
    /// </summary>
    public partial class CrewRibbon
    {
        /// <summary>
        /// Contains New, Edit, Delete, Copy, the employment button, the five export buttons and
        /// Reset; Archive, Unarchive, ImportCSV and Search are not added.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public CrewRibbon()
        {
            // Has to precede the list, since the button fields stay null until the XAML is loaded.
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
            _unlockButtonList.Add(ExportExcelButton);
            _unlockButtonList.Add(ExportDeploymentExcelButton);
            _unlockButtonList.Add(ResetButton);
        }

        #region --- Translate Controls ----
        public void TranslateControls(DataCollection dataCollection)
        {
            // Runs before the translator is fetched, so every code below is looked up after
            // culture initialization.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(NewButton, "ToolTipCrewNewButton");
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            translator.TranslateToolTipOfButton(EditButton, "ToolTipCrewEditButton");
            CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            translator.TranslateToolTipOfButton(CopyButton, "ToolTipCrewCopyButton");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            translator.TranslateToolTipOfButton(DeleteButton, "ToolTipCrewDeleteButton");
            // The employment button gets the generic RibbonLargeShow label; only its tooltip code
            // refers to employment.
            ButtonEmployment.Text = translator.TranslateCode("RibbonLargeShow");
            translator.TranslateToolTipOfButton(ButtonEmployment, "ToolTipEmployment");
            // Archive and Unarchive receive a label but no tooltip in this method.
            ArchiveButton.Text = translator.TranslateCode("RibbonLargeArchive");
            UnarchiveButton.Text = translator.TranslateCode("RibbonLargeUnarchive");
            ExportPrintButton.Text = translator.TranslateCode("RibbonLargePrint");
            translator.TranslateToolTipOfButton(ExportPrintButton, "ToolTipCrewPrintButton");
            ExportPDFButton.Text = translator.TranslateCode("RibbonLargePDF");
            translator.TranslateToolTipOfButton(ExportPDFButton, "ToolTipCrewPDFButton");
            ExportCSVButton.Text = translator.TranslateCode("RibbonLargeCSV");
            translator.TranslateToolTipOfButton(ExportCSVButton, "ToolTipCrewExportCSVButton");
            ExportExcelButton.Text = translator.TranslateCode("RibbonLargeExcel");
            translator.TranslateToolTipOfButton(ExportExcelButton, "ToolTipCrewExportExcelButton");
            ExportDeploymentExcelButton.Text = translator.TranslateCode("RibbonLargeExcelDeployment");
            translator.TranslateToolTipOfButton(ExportDeploymentExcelButton, "ToolTipExportCrewDeploymentData");
            // Reuses the same RibbonLargeCSV label as the CSV export button; the two differ only
            // by their tooltip codes.
            ImportCSVButton.Text = translator.TranslateCode("RibbonLargeCSV");
            translator.TranslateToolTipOfButton(ImportCSVButton, "ToolTipCrewImportCSVButton");
            // The search control translates itself first, then its tooltip is replaced with the
            // crew-specific text.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipCrewFilterTextBox");
            // The filter combo boxes and the date picker get tooltips only; their contents are
            // left alone.
            ComboBoxFilterSkill.ToolTip = translator.TranslateCode("ToolTipCrewFilterSkillComboBox");
            ComboBoxFilterAvailable.ToolTip = translator.TranslateCode("ToolTipCrewFilterAvailableComboxBox");
            DatePickerFilterAvailable.ToolTip = translator.TranslateCode("ToolTipCrewFilterDatePicker");
            ComboBoxFilterStatus.ToolTip = translator.TranslateCode("ToolTipCrewFilterHireStatusComboBox");
            ComboBoxFilterPersonGroup.ToolTip = translator.TranslateCode("ToolTipCrewFilterPersonGroupComboBox");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // The checkbox takes the translation as its Content, so this text is the visible
            // caption rather than a tooltip.
            CheckBoxFilterHideClosed.Content = translator.TranslateCode("FilterHideClosed");
            // One call per group heading: item, employment, processing, export, import, filter and
            // view.
            translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleCrew");
            translator.TranslateTextBlock(HandleEmploymentTextBlock, "RibbonHandleEmployment");
            translator.TranslateTextBlock(HandleProcessingTextBlock, "RibbonHandleProcessing");
            translator.TranslateTextBlock(HandleExportTextBlock, "RibbonHandleExport");
            translator.TranslateTextBlock(HandleImportTextBlock, "RibbonHandleImport");
            translator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");
            translator.TranslateTextBlock(HandleViewTextBlock, "RibbonHandleView");
        }
        #endregion
    }
}
