/*
 * Localizes the person-selection ribbon. After InitializeComponent builds the XAML elements,
 * TranslateControls initializes culture from a DataCollection and obtains a ControlTranslator. It
 * then sets captions for the New, Edit, Copy, Delete, Blacklist, Search and Reset buttons,
 * tooltips for all of them except Blacklist, the search control's texts and the two group headers.
 * Unlike the other ribbons, it keeps no list of buttons.
 */
using System.Windows.Controls;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for PersonSelectionRibbon.xaml
    /// </summary>
    public partial class PersonSelectionRibbon : UserControl
    {
        public PersonSelectionRibbon()
        {
            InitializeComponent();
        }

        public void TranslateControls(DataCollection dataCollection)
        {

            // Culture comes from the same data collection and is set up before the translator is
            // fetched.
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(NewButton, "ToolTipNewButton");

            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            translator.TranslateToolTipOfButton(EditButton, "ToolTipEditButton");

            CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            translator.TranslateToolTipOfButton(CopyButton, "ToolTipCopyButton");

            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            translator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");

            // Blacklist receives a caption only; no tooltip is assigned to it.
            BlacklistButton.Text = translator.TranslateCode("RibbonMediumBlacklist");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The inner TextBox tooltip is set after the search control's own translation, so this
            // value is the one that remains.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipFilterTextBox");

            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
           
            // Both headers are set from TranslateCode directly rather than through
            // TranslateTextBlock.
            HandleItemTextBlock.Text = translator.TranslateCode("PersonSelection");
            HandleBlacklistTextBlock.Text = translator.TranslateCode("Blacklist");
        }
    }
}
