/*
 * Code-behind for the account ribbon. The constructor builds the XAML controls and collects the
 * editing and import buttons into a private list. TranslateControls then sets every button
 * caption, tooltip and group heading from translation codes. It reads the named controls that the
 * constructor's InitializeComponent call creates, so it can only run after the ribbon has been
 * constructed.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for AccountRibbon.xaml
    /// </summary>
    public partial class AccountRibbon : UserControl
    {
        #region Fields (1)

        /// <summary>
        /// Holds six buttons in insertion order: New, Edit, Delete, Copy, ImportCSV, Reset.
        /// SearchButton is not among them.
        /// </summary>
        private List<IButton> _unlockButtonList;

        #endregion Fields

        #region Constructors (1)

        public AccountRibbon()
        {
            //This call is required by the IDesigner Designer
            InitializeComponent();

            // This must follow InitializeComponent, because the buttons added here are the named
            // XAML elements that call creates; before it they would be null.
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ImportCSVButton);
            _unlockButtonList.Add(ResetButton);
        }

        #endregion Constructors

        #region Methods (1)
        // Public Methods (1) 

        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialized from the same dataCollection first, so every TranslateCode
            // lookup below runs after it.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            NewButton.ToolTip = controlTranslator.TranslateCode("ToolTipAccountNewButton");

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            EditButton.ToolTip = controlTranslator.TranslateCode("ToolTipAccountEditButton");

            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            CopyButton.ToolTip = controlTranslator.TranslateCode("ToolTipAccountCopyButton");

            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            DeleteButton.ToolTip = controlTranslator.TranslateCode("ToolTipAccountDeleteButton");

            // ImportCSV and Search set their tooltips through TranslateToolTipOfButton, while the
            // other buttons here assign TranslateCode's result straight to ToolTip.
            ImportCSVButton.Text = controlTranslator.TranslateCode("RibbonLargeCSV");
            controlTranslator.TranslateToolTipOfButton(ImportCSVButton, "ToolTipAccountImportCSVButton");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            // Reset and Search use the shared filter tooltip keys rather than account-specific
            // ones.
            ResetButton.ToolTip = controlTranslator.TranslateCode("ToolTipFilterResetButton");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // This runs after the child control's own TranslateControls call, so the
            // account-specific text is the last value this method writes to the search box
            // tooltip.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipAccountFilterTextBox");
            DatePickerLastBookingDateSearchFrom.ToolTip = controlTranslator.TranslateCode("ToolTipAccountFilterLastBookingDateFrom");
            DatePickerLastBookingDateSearchTo.ToolTip = controlTranslator.TranslateCode("ToolTipAccountFilterLastBookingDateTo");

            // The ribbon has two group headings, one for account items and one for import, each
            // captioned through TranslateTextBlock.
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleAccount");
            controlTranslator.TranslateTextBlock(this.HandleImportTextBlock, "RibbonHandleImport");
        }
        #endregion Methods
    }
}
