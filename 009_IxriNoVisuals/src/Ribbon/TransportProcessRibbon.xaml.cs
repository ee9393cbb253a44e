/*
 * Code-behind for the SiteTransportRibbon WPF user control, whose controls are declared in XAML.
 * The constructor loads them and caps the input length of the limit box. TranslateControls
 * initialises the culture for the DataCollection and gets a ControlTranslator for it. It uses that
 * translator to set the captions and tooltips of the edit, ship, delete, search, reset and
 * exchange rate buttons, the From/To labels and the headings. Its last step passes the owning
 * window and data collection to the embedded process chooser.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using IxriNo.Visuals.Resources;
using IxriNo.Core.Storing;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// TransportProcessRibbon
    /// Handles commands for TransportProcesss
    /// Version: 1.0
    /// Date: 26.04.18
    /// </summary>
    
    public partial class SiteTransportRibbon : System.Windows.Controls.UserControl
    {
        #region Buttons

        /// <summary>
        /// UnlockButtonList
        /// List of buttons that should be unlocked on job creation
        /// </summary>
        private List<IButton> _unlockButtonList;

        #endregion 

        /// <summary>
        /// SiteTransportRibbon
        /// </summary>
        public SiteTransportRibbon()
        {
            this.InitializeComponent();
            // The limit box exists only after InitializeComponent, so this cap of 6 characters
            // must come after that call.
            this.NumericUpDownLimit.MaxLength = 6;
        }

        /// <summary>
        /// Translates the ribbon controls 
        /// </summary>
        /// <param name="owner">The owning window.</param>
        /// <param name="dataCollection">The datacollection.</param>
        public void TranslateControls(System.Windows.Window owner, DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            // The culture is initialised before the translator is fetched, so every lookup below
            // uses the same DataCollection in that order.
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            this.WizardButton.Text = translator.TranslateCode("TransportPlanningWizard");
            this.EditTransportProcessButton.Text = translator.TranslateCode("ButtonEdit");
            this.ShipTransportProcessButton.Text = translator.TranslateCode("ButtonShip");
            this.DeleteButton.Text = translator.TranslateCode("ButtonDelete");

            this.SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            this.SearchButtonNum.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");
            // The search control translates its own parts with the same collection. The tooltip
            // assigned right after it replaces whatever that call put on the text box.
            this.TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            this.TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipFilterTextBox");
            this.ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            this.ResetButtonNum.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");
            this.NumericUpDownLimit.ToolTip = translator.TranslateCode("ToolTipLimit");

            // The numeric search and reset buttons get the same keys as the plain ones, including
            // the tooltip keys.
            this.SearchButtonNum.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(this.SearchButtonNum, "ToolTipFilterSearchButton");
            this.ResetButtonNum.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(this.ResetButtonNum, "ToolTipFilterResetButton");
            this.ButtonArticleExchangeRate.Text = translator.TranslateCode("RibbonArticleExchangeButton");
            translator.TranslateToolTipOfButton(this.ButtonArticleExchangeRate, "ToolTipArticleExchangeRateButton");
            
            // The two labels go through TranslateLabel with a null third argument rather than
            // having their text assigned directly.
            translator.TranslateLabel(this.LabelFrom, "FormFrom", null);
            translator.TranslateLabel(this.LabelTo, "FormTo", null);
            this.ExtrasTextBlock.Text = translator.TranslateCode("ExtrasTextBlock");
            this.TransportProcessTextBlock.Text = translator.TranslateCode("TransportProcess");
            // This is the only step that uses owner. The chooser is initialised after all the text
            // has been set, and the true flag is passed to it as it stands.
            this.ProcessChooseUserControl.Initialize(owner,dataCollection, true);
        }
    }
}
