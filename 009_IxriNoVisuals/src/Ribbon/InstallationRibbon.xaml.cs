/*
 * Holds the code-behind of a ribbon user control whose constructor loads the XAML and groups five
 * of its buttons in a list. TranslateControls sets up culture from a DataCollection, obtains one
 * ControlTranslator for it and writes translated captions and tooltips onto the buttons, the
 * nested search box and the extras block, while the header text comes unchanged from the caller.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for InstallationRibbon.xaml
    /// </summary>
    public partial class InstallationRibbon:UserControl
    {

        /// <summary>
        /// Filled in the constructor with the new, edit, delete, copy and reset buttons; the
        /// search, import, convert, ship and exchange-rate buttons are not in it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public InstallationRibbon()
        {
            InitializeComponent();
            // Built after InitializeComponent because the named buttons are created only when the
            // XAML loads; before that call, each entry would be null.
            _unlockButtonList = new List<IButton> {NewButton, EditButton, DeleteButton, CopyButton, ResetButton};
        }

        /// <summary>
        /// Translate controls
        /// </summary>
        /// <param name="dataCollection">Datacollection</param>
        /// <param name="resourceName">Resourcename</param>
        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            // Culture is set up from the same DataCollection before the translator is fetched, so
            // every lookup below runs after it.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("ButtonNewSiteOrder");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipButtonNewSiteOrder");

            EditButton.Text = controlTranslator.TranslateCode("ButtonInstallationHandler");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipButtonNewInstallationHandler");

            EditPlanningButton.Text = controlTranslator.TranslateCode("ButtonEdit");

            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipCopyButton");

            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");

            controlTranslator.TranslateButton(ImportCSVButton, "RibbonMediumImport", "ToolTipImportButton");
            controlTranslator.TranslateButton(ConvertButton, "ButtonReceiveTransportPackage", "");
            controlTranslator.TranslateButton(ShipButton, "ButtonShip", "");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The nested search box translates its own parts first, and the tooltip is assigned
            // afterwards, so this tooltip is the value left on its text box.
            TextBoxSearchUserControl.TranslateControls(dataCollection);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipFilterTextBox");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButtonNum, "ToolTipFilterSearchButton");
            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButtonNum, "ToolTipFilterResetButton");

            ButtonArticleExchangeRate.Text = controlTranslator.TranslateCode("RibbonArticleExchangeButton");
            controlTranslator.TranslateToolTipOfButton(ButtonArticleExchangeRate, "ToolTipArticleExchangeRateButton");

            // The header is not looked up: it shows whatever resourceName the caller passes,
            // unlike the extras block beneath, which is translated from a fixed key.
            HandleItemTextBlock.Text = resourceName;
            ExtrasTextBlock.Text = controlTranslator.TranslateCode("ExtrasTextBlock");

        }
    }
}
