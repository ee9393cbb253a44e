/*
 * Backs the zip-code ribbon, which only builds its XAML controls on construction and takes its
 * texts from TranslateControls. That method sets up culture from the data collection and fetches
 * the translator once. It then gives the item, search, reset, export and import controls their
 * captions and tooltips. The group caption is instead taken verbatim from the caller's
 * resourceName.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for ZipCodeRibbon.xaml.
    /// </summary>
    public partial class ZipCodeRibbon : System.Windows.Controls.UserControl
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="ZipCodeRibbon"/> class.</summary>
        public ZipCodeRibbon() {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>Translate Ribbon method</summary>
        /// <remarks>Translate Ribbon method</remarks>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="resourceName">The caption shown for the item group.</param>
        public void TranslateControls(DataWarehouse.DataCollection dataCollection, string resourceName) {
            CultureControls.InitializeCulture(dataCollection);
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            this.NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(this.NewButton, "ToolTipNewButton");
            this.EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(this.EditButton, "ToolTipEditButton");
            this.CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(this.CopyButton, "ToolTipCopyButton");
            this.DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(this.DeleteButton, "ToolTipDeleteButton");
            this.SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");
            // The nested search control translates itself first; the ribbon then sets the inner
            // TextBoxSearch tooltip.
            this.TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            this.TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipFilterTextBox");
            this.ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");
            // The export and import CSV buttons receive tooltips only; this method sets no Text on
            // them, unlike the other buttons.
            controlTranslator.TranslateToolTipOfButton(this.ExportCSVButton, "ToolTipZipCodeExportCSVButton");
            controlTranslator.TranslateToolTipOfButton(this.ImportCSVButton, "ToolTipZipCodeImportCSVButton");
            // Export and import group captions go through TranslateTextBlock instead of assigning
            // TranslateCode output to Text.
            controlTranslator.TranslateTextBlock(this.HandleExportTextBlock, "RibbonHandleExport");
            controlTranslator.TranslateTextBlock(this.HandleImportTextBlock, "RibbonHandleImport");
            // resourceName is shown as passed, without going through the translator, so the caller
            // supplies text already in the user's language; passing "Zip codes" shows exactly "Zip
            // codes".
            this.HandleItemTextBlock.Text = resourceName;
        }

        #endregion Methods
    }
}
