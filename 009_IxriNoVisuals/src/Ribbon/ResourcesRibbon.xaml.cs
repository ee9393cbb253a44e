/*
 * Sets up the resources ribbon, exposing its generated buttons and search box through
 * interface-typed properties and collecting the editing buttons into a list. The constructor also
 * caps the limit field at six characters. TranslateControls initializes culture and then fills
 * texts and tooltips from the translator for the editing, import/export, search, reset, limit and
 * extras controls. The caller's resource name is shown as the group header without translation.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaktionslogik für ResourcesRibbon.xaml
    /// </summary>
    public partial class ResourcesRibbon : UserControl
    {
        /// <summary>
        /// Contains the new, edit, delete, copy and reset buttons, filled once in the constructor.
        /// </summary>
        List<IButton> _unlockButtonList;

        /// <summary>
        /// These properties wrap the generated Visuals_ elements, so callers get IButton rather
        /// than the concrete control type.
        /// </summary>
        public IButton NewButton { get { return Visuals_NewButton; } }
        public IButton EditButton { get { return Visuals_EditButton; } }
        public IButton DeleteButton { get { return Visuals_DeleteButton; } }
        public IButton CopyButton { get { return Visuals_CopyButton; } }
        public IButton SearchButton { get { return Visuals_SearchButton; } }
        public IButton ResetButton { get { return Visuals_ResetButton; } }
        public IxriNo.Visuals.Ribbon.Resources.SearchTextBoxUserControl TextBoxSearchUserControl { get { return Visuals_TextBoxSearchUserControl; } }

        public ResourcesRibbon()
        {
            // Must run before the list is filled: the properties read generated fields that are
            // null until the XAML is loaded, so the list would otherwise hold nulls.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton);

            // Limits typed input in the limit field to six characters.
            NumericUpDownLimit.MaxLength = 6;
        }

        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipNewButton");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipEditButton");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipCopyButton");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");
            //Import Export
            controlTranslator.TranslateButton(ImportCSVButton, "RibbonMediumImport", "RibbonMediumImport");
            controlTranslator.TranslateButton(ExportCSVButton, "RibbonMediumExportCSV", "ToolTipExportButtonCSV");
            controlTranslator.TranslateButton(ExportExcelButton, "RibbonMediumExportExcel", "ToolTipExportButtonExcel");

            // The plain and Num search and reset buttons use the same text and tooltip codes, so
            // both sets read alike.
            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // The search box translates its own parts first; its tooltip is then replaced with the
            // ribbon's filter code.
            TextBoxSearchUserControl.TranslateControls(dataCollection);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipFilterTextBox");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            NumericUpDownLimit.ToolTip = controlTranslator.TranslateCode("ToolTipLimit");

            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButtonNum, "ToolTipFilterSearchButton");

            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButtonNum, "ToolTipFilterResetButton");

            ButtonArticleExchangeRate.Text = controlTranslator.TranslateCode("RibbonArticleExchangeButton");
            controlTranslator.TranslateToolTipOfButton(ButtonArticleExchangeRate, "ToolTipArticleExchangeRateButton");

            // The header shows resourceName verbatim, so any localization of it is up to the
            // caller.
            HandleItemTextBlock.Text = resourceName;
            ExtrasTextBlock.Text = controlTranslator.TranslateCode("ExtrasTextBlock");
        }
    }
}
