/*
 * Labels a ribbon for transport process sources, with the same captions as the transport process
 * ribbon except that no archive or unarchive buttons are translated and no button list is built.
 * The constructor only loads the XAML and sets the limit field's MaxLength to 6. TranslateControls
 * sets the culture from the DataCollection, then fills texts and tooltips through one
 * ControlTranslator. The item heading is taken from resourceName as given.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using System.Windows.Controls;

namespace IxriNo.Visuals.Ribbon
{
    public partial class TransportProcessSourceRibbon : UserControl
    {
        public TransportProcessSourceRibbon()
        {
            InitializeComponent();
            // Set after InitializeComponent because the field exists only once the XAML has
            // loaded.
            NumericUpDownLimit.MaxLength = 6;
        }

        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            // Culture comes first, so every TranslateCode call below runs after it.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            WizardButton.Text = controlTranslator.TranslateCode("TransportPlanningWizard");
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipNewButton");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipEditButton");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipCopyButton");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");
            controlTranslator.TranslateButton(ConvertButton, "ButtonReceiveTransportPackage", "");
            controlTranslator.TranslateButton(ShipButton, "ButtonShip", "");
            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // The search box control translates itself from the same DataCollection. Its text box
            // tooltip is set on the next line, after this call, so this ribbon's key is the last
            // value written.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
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
            // resourceName is displayed unchanged because no lookup is done on it, so callers
            // should pass text that is already readable.
            HandleItemTextBlock.Text = resourceName;
            ExtrasTextBlock.Text = controlTranslator.TranslateCode("ExtrasTextBlock");
        }
    }
}
