/*
 * Builds the article ribbon's behaviour on top of its XAML-generated controls. The constructor
 * connects the filter-template control to a pair of callbacks that write the ten stored filter
 * controls to a FilterTemplate and read them back, and it fills a list of eleven buttons.
 * TranslateControls must be called from outside after construction. It fills every label and
 * tooltip from translation codes and then, as its last step, registers grids, limiters, buttons
 * and filter controls with RestrictionController, each under OwnerType.ArticleRibbon and a string
 * key.
 */
namespace CyraRex.Ribbon
{
    using System.Collections.Generic;
    using System.Windows.Controls;

    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;

    public partial class ArticleRibbon
    {
        /// <summary>
        /// Filled once in the constructor, in this order: the New, Edit, Delete and Copy buttons,
        /// ButtonEmployment, the three export buttons, the two inventory buttons and ResetButton.
        /// SearchButton, ImportCSVButton and the convert and archive buttons are not in it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        /// <summary>
        /// InitializeComponent has to run first, because it creates the named XAML controls that
        /// every later line reads; touching them before that call would find them null.
        /// </summary>
        public ArticleRibbon()
        {
            this.InitializeComponent();

            // Uses the shared DataCollection.CurrentInstance rather than a passed-in collection,
            // and hands over the two template methods as callbacks, so the control works with this
            // ribbon's filters only through them.
            this.FilterTemplateUserControl.Initialize(DataCollection.CurrentInstance.Configuration.ProcessFilterData, this.LoadFilterTemplate, this.SaveFilterTemplate);

            // A new list is built for each ribbon instance, so instances never share their button
            // sets.
            this._unlockButtonList = new List<IButton>();
            this._unlockButtonList.Add(this.NewButton);
            this._unlockButtonList.Add(this.EditButton);
            this._unlockButtonList.Add(this.DeleteButton);
            this._unlockButtonList.Add(this.CopyButton);
            this._unlockButtonList.Add(this.ButtonEmployment);
            this._unlockButtonList.Add(this.ExportPrintButton);
            this._unlockButtonList.Add(this.ExportPDFButton);
            this._unlockButtonList.Add(this.ExportCSVButton);
            this._unlockButtonList.Add(this.ButtonNewInventory);
            this._unlockButtonList.Add(this.ButtonInventoryOverview);
            this._unlockButtonList.Add(this.ResetButton);
        }

        /// <summary>
        /// Writes the search box, the hide-closed check box and eight filter combo boxes into the
        /// template. The date pickers, the summarize and hide-checked check boxes, the client combo
        /// box and the language combo box are not stored. LoadFilterTemplate lists the same ten
        /// controls in the same order. A filter added to one method has to be added to the other,
        /// or a saved template will not bring that filter back.
        /// </summary>
        private void SaveFilterTemplate(FilterTemplate template)
        {
            template.SaveToTemplate(this.TextBoxSearchUserControl);
            template.SaveToTemplate(this.CheckBoxFilterHideClosed);
            template.SaveToTemplate(this.ComboBoxFilterAvailable);
            template.SaveToTemplate(this.ComboBoxFilterArticleType);
            template.SaveToTemplate(this.ComboBoxFilterArticleVariation);
            template.SaveToTemplate(this.ComboBoxFilterArticleSelectionGroup);
            template.SaveToTemplate(this.ComboBoxFilterGroup);
            template.SaveToTemplate(this.ComboBoxFilterWarehouse);
            template.SaveToTemplate(this.ComboBoxFilterWarehouseStoragePlace);
            template.SaveToTemplate(this.ComboBoxFilterTrade);
        }

        /// <summary>
        /// Mirrors SaveFilterTemplate control for control, so loading a template restores exactly
        /// the set it saved. Controls outside this list keep their current values.
        /// </summary>
        private void LoadFilterTemplate(FilterTemplate template)
        {
            template.LoadFromTemplate(this.TextBoxSearchUserControl);
            template.LoadFromTemplate(this.CheckBoxFilterHideClosed);
            template.LoadFromTemplate(this.ComboBoxFilterAvailable);
            template.LoadFromTemplate(this.ComboBoxFilterArticleType);
            template.LoadFromTemplate(this.ComboBoxFilterArticleVariation);
            template.LoadFromTemplate(this.ComboBoxFilterArticleSelectionGroup);
            template.LoadFromTemplate(this.ComboBoxFilterGroup);
            template.LoadFromTemplate(this.ComboBoxFilterWarehouse);
            template.LoadFromTemplate(this.ComboBoxFilterWarehouseStoragePlace);
            template.LoadFromTemplate(this.ComboBoxFilterTrade);
        }

        /// <summary>
        /// Sets culture and labels from the given collection, not from
        /// DataCollection.CurrentInstance, which the constructor uses. Most buttons follow the same
        /// pattern: Text from TranslateCode, then the tooltip from a separate code through
        /// TranslateToolTipOfButton. The method ends by calling EnableRestrictionChecks, so
        /// restriction registration happens only once this method runs, never at construction.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is set up before the translator is fetched and before any code is looked up
            // below.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            // GridArticle
            this.NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            // The main New button's tooltip uses its own code, while its caption reuses the
            // generic "RibbonLargeNew", which ButtonNewInventory also uses.
            controlTranslator.TranslateToolTipOfButton(this.NewButton, "ToolTipArticleNewButton");

            // Each drop-down entry under NewButton stands for one article kind. These eight codes
            // are reused word for word as restriction keys in EnableRestrictionChecks.
            this.NewButton.NewRentalArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumRental");
            this.NewButton.NewSellingArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumSelling");
            this.NewButton.NewCrewArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumCrew");
            this.NewButton.NewTransportArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumTransport");
            this.NewButton.NewConsumableArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumConsumable");
            this.NewButton.NewFacilitiesArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumFacility");
            this.NewButton.NewStocklessArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumStockless");
            this.NewButton.NewServiceArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumService");

            this.EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(this.EditButton, "ToolTipArticleEditButton");

            this.CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(this.CopyButton, "ToolTipArticleCopyButton");

            this.DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(this.DeleteButton, "ToolTipArticleDeleteButton");

            // TranslateButton is called in two forms: one code for ButtonOrderProposals, or a
            // caption code plus a tooltip code for convert, archive and unarchive.
            controlTranslator.TranslateButton(this.ButtonOrderProposals, "OrderProposals");
            controlTranslator.TranslateButton(this.ConvertButton, "RibbonMediumConvert", "ToolTipArticleConvertButton");
            controlTranslator.TranslateButton(this.ArchiveButton, "RibbonMediumArchive", "ToolTipArticleArchiveButton");
            controlTranslator.TranslateButton(this.UnarchiveButton, "RibbonMediumUnArchive", "ToolTipArticleUnarchiveButton");

            // Employment
            this.ButtonEmployment.Text = controlTranslator.TranslateCode("RibbonLargeShow");
            controlTranslator.TranslateToolTipOfButton(this.ButtonEmployment, "ToolTipEmployment");

            // Export
            this.ExportPrintButton.Text = controlTranslator.TranslateCode("RibbonLargePrint");
            controlTranslator.TranslateToolTipOfButton(this.ExportPrintButton, "ToolTipArticlePrintButton");

            // The print and PDF drop-downs share the caption codes "RibbonLargeArticle" and
            // "RibbonLargeLabel" but have separate tooltip codes, so the captions match while the
            // tooltips differ.
            this.ExportPrintButton.ExportPrintArticleButton.Text = controlTranslator.TranslateCode("RibbonLargeArticle");
            controlTranslator.TranslateToolTipOfButton(this.ExportPrintButton.ExportPrintArticleButton, "ToolTipArticlePrintArticleButton");

            this.ExportPrintButton.ExportPrintLabelButton.Text = controlTranslator.TranslateCode("RibbonLargeLabel");
            controlTranslator.TranslateToolTipOfButton(this.ExportPrintButton.ExportPrintLabelButton, "ToolTipArticlePrintLabelButton");

            this.ExportPDFButton.Text = controlTranslator.TranslateCode("RibbonLargePDF");
            controlTranslator.TranslateToolTipOfButton(this.ExportPDFButton, "ToolTipArticlePDFButton");

            this.ExportPDFButton.ExportPdfArticleButton.Text = controlTranslator.TranslateCode("RibbonLargeArticle");
            controlTranslator.TranslateToolTipOfButton(this.ExportPDFButton.ExportPdfArticleButton, "ToolTipArticlePDFArticleButton");

            this.ExportPDFButton.ExportPdfLabelButton.Text = controlTranslator.TranslateCode("RibbonLargeLabel");
            controlTranslator.TranslateToolTipOfButton(this.ExportPDFButton.ExportPdfLabelButton, "ToolTipArticlePDFLabelButton");

            this.ExportCSVButton.Text = controlTranslator.TranslateCode("RibbonLargeCSV");
            controlTranslator.TranslateToolTipOfButton(this.ExportCSVButton, "ToolTipArticleExportCSVButton");

            // Import
            this.ImportCSVButton.Text = controlTranslator.TranslateCode("RibbonLargeCSV");
            controlTranslator.TranslateToolTipOfButton(this.ImportCSVButton, "ToolTipArticleImportCSVButton");
            // ImportCsvArticleSummaryButton and ImportCsvDatanormButton get only a caption here,
            // while the article and supply entries also get tooltips.
            this.ImportCSVButton.ImportCsvArticleButton.Text = controlTranslator.TranslateCode("ArticleInstance");
            controlTranslator.TranslateToolTipOfButton(this.ImportCSVButton.ImportCsvArticleButton, "ToolTipArticleImportArticleCSVButton");
            this.ImportCSVButton.ImportCsvArticleSummaryButton.Text = controlTranslator.TranslateCode("ArticleSummary");
            this.ImportCSVButton.ImportCsvSupplyButton.Text = controlTranslator.TranslateCode("RibbonLargeSupply");
            controlTranslator.TranslateToolTipOfButton(this.ImportCSVButton.ImportCsvSupplyButton, "ToolTipArticleImportSupplyCSVButton");
            this.ImportCSVButton.ImportCsvDatanormButton.Text = controlTranslator.TranslateCode("Datanorm");

            // Inventory
            this.ButtonNewInventory.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(this.ButtonNewInventory, "ToolTipArticleNewInventoryButton");
            // ButtonNewEmptyInventory is translated with the same string that
            // EnableRestrictionChecks uses as its restriction key.
            controlTranslator.TranslateButton(this.ButtonNewEmptyInventory, "ButtonNewEmptyInventory");
            this.ButtonInventoryOverview.Text = controlTranslator.TranslateCode("RibbonLargeShow");
            controlTranslator.TranslateToolTipOfButton(this.ButtonInventoryOverview, "ToolTipArticleInventoryOverViewButton");

            // Filter
            this.TextBoxSearchUserControl.TranslateControls(dataCollection);
            this.TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterTextBox");
            // The translated tooltip text is a format string, and the translation of
            // "GridNextCheckupDate" fills its first placeholder. For example, a format "Available
            // until {0}" with the value "Next check" gives "Available until Next check".
            // string.Format throws a FormatException if the translated text uses a placeholder
            // index above 0 or has unbalanced braces.
            this.ComboBoxFilterAvailable.ToolTip = string.Format(controlTranslator.TranslateCode("ToolTipArticleFilterAvailableComboBox"), dataCollection.Configuration.TranslationCollection.GetTranslation("GridNextCheckupDate"));
            this.DatePickerFilterAvailableStart.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterDatePickerStart");
            this.DatePickerFilterAvailableEnd.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterDatePickerEnd");
            this.ComboBoxFilterArticleType.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterArticleTypeComboBox");
            this.ComboBoxFilterArticleVariation.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterArticleVariationComboBox");
            this.ComboBoxFilterGroup.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterArticleGroupComboBox");
            this.ComboBoxFilterArticleSelectionGroup.ToolTip = controlTranslator.TranslateCode("ToolTipArticleSelectionGroupComboBox");
            this.ComboBoxFilterWarehouse.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterWarehouseComboBox");
            this.ComboBoxFilterWarehouseStoragePlace.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterWarehouseStorageplaceComboBox");
            this.ComboBoxFilterTrade.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterTradeComboBox");

            // TranslateCheckbox sets the summarize check box, and its tooltip is then set from a
            // separate code on the next line.
            controlTranslator.TranslateCheckbox(this.CheckBoxFilterSummarizeArticle, "CheckBoxSummarize");
            this.CheckBoxFilterSummarizeArticle.ToolTip = controlTranslator.TranslateCode("ToolTipArticleSummarizeCheckBoxToolTip");

            // Search and Reset are translated here, but only ResetButton is in the list built by
            // the constructor.
            this.SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");

            this.ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");

            // GridView
            this.CheckBoxFilterHideClosed.Content = controlTranslator.TranslateCode("FilterHideClosed");

            // GridTranslate
            this.CheckBoxFilterHideChecked.Content = controlTranslator.TranslateCode("FilterHideChecked");
            this.ComboBoxFilterLanguageMissingTranslation.ToolTip = controlTranslator.TranslateCode("ToolTipFilterLanguageMissingTranslation");

            // These calls set the group header text blocks, one per ribbon section.
            // ConvertTextBlock takes the "RibbonHandleProcessing" code.
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleArticle");
            controlTranslator.TranslateTextBlock(this.HandleEmploymentTextBlock, "RibbonHandleEmployment");
            controlTranslator.TranslateTextBlock(this.HandleExportTextBlock, "RibbonHandleExport");
            controlTranslator.TranslateTextBlock(this.ConvertTextBlock, "RibbonHandleProcessing");
            controlTranslator.TranslateTextBlock(this.HandleImportTextBlock, "RibbonHandleImport");
            controlTranslator.TranslateTextBlock(this.TextBlockInventory, "RibbonHandleInventory");
            controlTranslator.TranslateTextBlock(this.HandleFilterTextBlock, "RibbonHandleFilter");
            controlTranslator.TranslateTextBlock(this.HandleViewTextBlock, "RibbonHandleView");
            controlTranslator.TranslateTextBlock(this.HandleTranslationTextBlock, "RibbonHandleTranslation");

            // Runs last, after every caption and tooltip is set.
            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Each section registers its Grid and its Limiter under one shared block key, such as
        /// GridArticle and LimiterArticle under "ArticleBlock". Buttons and filter controls then
        /// get keys of their own. Keys are plain strings, so a key renamed here no longer matches
        /// the same string used elsewhere, such as the list for LimiterFilterSettings.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(this.GridArticle, OwnerType.ArticleRibbon, "ArticleBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterArticle, OwnerType.ArticleRibbon, "ArticleBlock");

            // The New button is keyed "ButtonNew", and its eight sub-buttons are keyed by the same
            // codes that give them their captions.
            RestrictionController.EnableRestrictionChecks(this.NewButton, OwnerType.ArticleRibbon, "ButtonNew");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewRentalArticleButton, OwnerType.ArticleRibbon, "RibbonMediumRental");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewSellingArticleButton, OwnerType.ArticleRibbon, "RibbonMediumSelling");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewCrewArticleButton, OwnerType.ArticleRibbon, "RibbonMediumCrew");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewTransportArticleButton, OwnerType.ArticleRibbon, "RibbonMediumTransport");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewConsumableArticleButton, OwnerType.ArticleRibbon, "RibbonMediumConsumable");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewFacilitiesArticleButton, OwnerType.ArticleRibbon, "RibbonMediumFacility");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewStocklessArticleButton, OwnerType.ArticleRibbon, "RibbonMediumStockless");
            RestrictionController.EnableRestrictionChecks(this.NewButton.NewServiceArticleButton, OwnerType.ArticleRibbon, "RibbonMediumService");

            RestrictionController.EnableRestrictionChecks(this.EditButton, OwnerType.ArticleRibbon, "ButtonEdit");
            RestrictionController.EnableRestrictionChecks(this.DeleteButton, OwnerType.ArticleRibbon, "ButtonDelete");
            RestrictionController.EnableRestrictionChecks(this.CopyButton, OwnerType.ArticleRibbon, "ButtonCopy");

            // Employment
            RestrictionController.EnableRestrictionChecks(this.GridEmployment, OwnerType.ArticleRibbon, "EmploymentBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterEmployment, OwnerType.ArticleRibbon, "EmploymentBlock");

            RestrictionController.EnableRestrictionChecks(this.GridConvert, OwnerType.ArticleRibbon, "ConvertBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterConvert, OwnerType.ArticleRibbon, "ConvertBlock");
            // ArchiveButton and UnarchiveButton are both keyed "ButtonArchive", so one restriction
            // entry covers both.
            RestrictionController.EnableRestrictionChecks(this.ConvertButton, OwnerType.ArticleRibbon, "ButtonConvert");
            RestrictionController.EnableRestrictionChecks(this.ArchiveButton, OwnerType.ArticleRibbon, "ButtonArchive");
            RestrictionController.EnableRestrictionChecks(this.UnarchiveButton, OwnerType.ArticleRibbon, "ButtonArchive");

            // ButtonOrderProposals is not under the convert block key; it has its own key.
            RestrictionController.EnableRestrictionChecks(this.ButtonOrderProposals, OwnerType.ArticleRibbon, "ButtonOrderProposals");

            RestrictionController.EnableRestrictionChecks(this.GridExport, OwnerType.ArticleRibbon, "ExportBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterExport, OwnerType.ArticleRibbon, "ExportBlock");
            RestrictionController.EnableRestrictionChecks(this.ExportPrintButton, OwnerType.ArticleRibbon, "ButtonExportPrint");
            RestrictionController.EnableRestrictionChecks(this.ExportPDFButton, OwnerType.ArticleRibbon, "ButtonExportPdf");
            RestrictionController.EnableRestrictionChecks(this.ExportCSVButton, OwnerType.ArticleRibbon, "ButtonExportCsv");
            // ExportExcelButton is registered here although TranslateControls sets no caption for
            // it.
            RestrictionController.EnableRestrictionChecks(this.ExportExcelButton, OwnerType.ArticleRibbon, "ButtonExportExcel");

            RestrictionController.EnableRestrictionChecks(this.GridImport, OwnerType.ArticleRibbon, "ImportBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterImport, OwnerType.ArticleRibbon, "ImportBlock");

            RestrictionController.EnableRestrictionChecks(this.GridInventory, OwnerType.ArticleRibbon, "InventoryBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterInventory, OwnerType.ArticleRibbon, "InventoryBlock");
            RestrictionController.EnableRestrictionChecks(this.ButtonNewInventory, OwnerType.ArticleRibbon, "ButtonNewInventory");
            RestrictionController.EnableRestrictionChecks(this.ButtonNewEmptyInventory, OwnerType.ArticleRibbon, "ButtonNewEmptyInventory");
            RestrictionController.EnableRestrictionChecks(this.ButtonInventoryOverview, OwnerType.ArticleRibbon, "ButtonInventoryOverview");

            RestrictionController.EnableRestrictionChecks(this.GridFilter, OwnerType.ArticleRibbon, "FilterBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterFilter, OwnerType.ArticleRibbon, "FilterBlock");
            RestrictionController.EnableRestrictionChecks(this.TextBoxSearchUserControl, OwnerType.ArticleRibbon, "TextBoxSearchUserControl");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterAvailable, OwnerType.ArticleRibbon, "ComboBoxFilterAvailable");
            // The date pickers' keys drop the "DatePicker" prefix of their control names.
            RestrictionController.EnableRestrictionChecks(this.DatePickerFilterAvailableStart, OwnerType.ArticleRibbon, "FilterAvailableStart");
            RestrictionController.EnableRestrictionChecks(this.DatePickerFilterAvailableEnd, OwnerType.ArticleRibbon, "FilterAvailableEnd");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterArticleType, OwnerType.ArticleRibbon, "ComboBoxFilterArticleType");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterArticleVariation, OwnerType.ArticleRibbon, "ComboBoxFilterArticleVariation");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterArticleSelectionGroup, OwnerType.ArticleRibbon, "ComboBoxFilterArticleSelectionGroup");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterGroup, OwnerType.ArticleRibbon, "ComboBoxFilterGroup");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterWarehouse, OwnerType.ArticleRibbon, "ComboBoxFilterWarehouse");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterWarehouseStoragePlace, OwnerType.ArticleRibbon, "ComboBoxFilterWarehouseStoragePlace");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterTrade, OwnerType.ArticleRibbon, "ComboBoxFilterTrade");
            // ComboBoxFilterClient is registered, but it is not translated and not stored in
            // filter templates.
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterClient, OwnerType.ArticleRibbon, "ComboBoxFilterClient");
            // LimiterFilterSettings gets a list of twelve keys that matches, in the same order,
            // the keys of the twelve filter controls registered just above. A filter control added
            // or renamed there needs the same change in this list.
            RestrictionController.EnableRestrictionChecks(this.LimiterFilterSettings, OwnerType.ArticleRibbon, new List<string> { "TextBoxSearchUserControl", "ComboBoxFilterAvailable", "FilterAvailableStart", "FilterAvailableEnd", "ComboBoxFilterArticleType", "ComboBoxFilterArticleVariation", "ComboBoxFilterArticleSelectionGroup", "ComboBoxFilterGroup", "ComboBoxFilterWarehouse", "ComboBoxFilterWarehouseStoragePlace", "ComboBoxFilterTrade", "ComboBoxFilterClient" });
            RestrictionController.EnableRestrictionChecks(this.SearchButton, OwnerType.ArticleRibbon, "ButtonSearch");
            RestrictionController.EnableRestrictionChecks(this.ResetButton, OwnerType.ArticleRibbon, "ButtonReset");

            RestrictionController.EnableRestrictionChecks(this.GridView, OwnerType.ArticleRibbon, "ViewBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterView, OwnerType.ArticleRibbon, "ViewBlock");

            // The summarize and hide-closed check boxes each have their own key, separate from the
            // view block key.
            RestrictionController.EnableRestrictionChecks(this.CheckBoxFilterSummarizeArticle, OwnerType.ArticleRibbon, "CheckBoxFilterSummarizeArticle");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxFilterHideClosed, OwnerType.ArticleRibbon, "CheckBoxFilterHideClosed");

            // Translation
            RestrictionController.EnableRestrictionChecks(this.GridTranslate, OwnerType.ArticleRibbon, "TranslateBlock");
            RestrictionController.EnableRestrictionChecks(this.LimiterTranslate, OwnerType.ArticleRibbon, "TranslateBlock");
            // The hide-checked check box uses the short key "HideChecked" instead of its control
            // name.
            RestrictionController.EnableRestrictionChecks(this.CheckBoxFilterHideChecked, OwnerType.ArticleRibbon, "HideChecked");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterLanguageMissingTranslation, OwnerType.ArticleRibbon, "ComboBoxFilterLanguageMissingTranslation");

            // The filter-template control is registered last, under its control name as key.
            RestrictionController.EnableRestrictionChecks(this.FilterTemplateUserControl, OwnerType.ArticleRibbon, "FilterTemplateUserControl");
        }
    }
}
