/*
 * Code-behind for the transport process order ribbon, a WPF user control whose controls are
 * declared in XAML. The constructor loads those controls and caps the input length of the result
 * limit box. TranslateControls then fills in the button captions, tooltips and headings. It first
 * initialises the culture for the given DataCollection and then gets a ControlTranslator for that
 * same collection to look up text by resource key. The only text not looked up is the item group
 * caption, which the caller passes in as resourceName.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// TransportProcessOrderRibbon
    /// Handles commands for TransportProcessOrders
    /// Version: 1.0
    /// Date: 12.04.17
    /// </summary>
    public partial class TransportProcessOrderRibbon : UserControl
    {
        /// <summary>
        /// TransportProcessOrderRibbon
        /// </summary>
        public TransportProcessOrderRibbon()
        {
            this.InitializeComponent();
            // The limit box exists only after InitializeComponent has loaded the XAML, so this cap
            // of 6 must be set after that call.
            this.NumericUpDownLimit.MaxLength = 6;
        }

        /// <summary>
        /// Translates the ribbon controls 
        /// </summary>
        /// <param name="dataCollection">The datacollection.</param>
        /// <param name="resourceName">Caption of the item group.</param>
        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            // Initialize culture
            CultureControls.InitializeCulture(dataCollection);
            // All of the following text comes from this translator and fixed resource keys, so
            // renaming a resource entry means changing the matching key string here.
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            this.WizardButton.Text = translator.TranslateCode("TransportPlanningWizard");
            this.NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(this.NewButton, "ToolTipNewButton");
            this.ReceiveOrderButton.Text = translator.TranslateCode("ButtonReceival");
            this.ReceiveOrderPickupButton.Text = translator.TranslateCode("ButtonPickup");
            this.CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            translator.TranslateToolTipOfButton(this.CopyButton, "ToolTipCopyButton");
            this.DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            translator.TranslateToolTipOfButton(this.DeleteButton, "ToolTipDeleteButton");
            // These two buttons are translated with TranslateButton and an empty third argument,
            // instead of setting Text and the tooltip separately like the buttons above.
            translator.TranslateButton(this.ConvertButton, "ButtonReceiveTransportPackage", "");
            translator.TranslateButton(this.ShipButton, "ButtonShip", "");

            this.SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            this.SearchButtonNum.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");
            // The embedded search control translates its own parts first. Its text box tooltip is
            // assigned after that call, so the value set here is the one that stays.
            this.TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            this.TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipFilterTextBox");
            this.ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            this.ResetButtonNum.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");
            this.NumericUpDownLimit.ToolTip = translator.TranslateCode("ToolTipLimit");

            // The numeric search and reset buttons use the same caption keys and tooltip keys as
            // the plain search and reset buttons.
            this.SearchButtonNum.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(this.SearchButtonNum, "ToolTipFilterSearchButton");
            this.ResetButtonNum.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(this.ResetButtonNum, "ToolTipFilterResetButton");
            this.ButtonArticleExchangeRate.Text = translator.TranslateCode("RibbonArticleExchangeButton");
            translator.TranslateToolTipOfButton(this.ButtonArticleExchangeRate, "ToolTipArticleExchangeRateButton");


            // Translate text blocks
            this.HandleItemTextBlock.Text = resourceName;
            // The group heading set just above uses resourceName as given, while the extras
            // heading is looked up by key.
            this.ExtrasTextBlock.Text = translator.TranslateCode("ExtrasTextBlock");
        }
    }
}
