/*
 * Sets the culture and then the translated captions and tool tips of a mail ribbon's delete,
 * search, reset and refresh buttons, its search box and its two labels. TranslateControls calls
 * CultureControls.InitializeCulture before any translation lookup.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;

namespace CyraRex.Ribbon
{
    public partial class MailRibbon
    {
        public MailRibbon()
        {
            InitializeComponent();
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            translator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            // Set after TextBoxSearchUserControl.TranslateControls, so any tool tip that call
            // assigns is replaced by this one.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipFilterTextBox");

            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            HandleItemTextBlock.Text = translator.TranslateCode("Mail");
            TextBlockProcess.Text = translator.TranslateCode("GridProcess");

            RefreshButton.Text = translator.TranslateCode("ButtonRefresh");
        }
    }
}
