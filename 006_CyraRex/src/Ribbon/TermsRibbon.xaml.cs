/*
 * Ribbon for handling terms, built like the payment ribbon: the constructor lists five editing
 * buttons, and TranslateControls sets every label and tooltip, the search box tooltip and the
 * heading from codes resolved by a ControlTranslator taken from the DataCollection. It includes a
 * DefaultButton, whose tooltip uses the same set-default code as the payment ribbon.
 */
using System.Windows.Controls;
using CyraRex.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;

namespace CyraRex.Ribbon
{
    public partial class TermsRibbon : UserControl
    {
        /// <summary>
        /// Contains NewButton, EditButton, DeleteButton, CopyButton and ResetButton only;
        /// DefaultButton and SearchButton are outside it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public TermsRibbon()
        {
            // Has to run first, since the named buttons added to the list below are only created
            // here.
            InitializeComponent();

			_unlockButtonList = new List<IButton>()
            {
                NewButton,
                EditButton,
                DeleteButton,
                CopyButton,
                ResetButton
            };
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // All texts below come from this one translator, so the DataCollection passed in
            // decides every label the ribbon shows.
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            
            NewButton.Text = translator.TranslateCode(@"RibbonLargeNew");
            EditButton.Text = translator.TranslateCode(@"RibbonMediumEdit");
            CopyButton.Text = translator.TranslateCode(@"RibbonMediumCopy");
            DeleteButton.Text = translator.TranslateCode(@"RibbonMediumDelete");
            ResetButton.Text = translator.TranslateCode(@"RibbonLargeReset");
            DefaultButton.Text = translator.TranslateCode(@"RibbonMediumDefault");
            
            // Terms-specific tooltip codes cover the editing buttons; Reset, Default and Search
            // fall back to codes shared with other ribbons.
            translator.TranslateToolTipOfButton(NewButton, @"ToolTipTermsNewButton");
            translator.TranslateToolTipOfButton(EditButton, @"ToolTipTermsEditButton");
            translator.TranslateToolTipOfButton(CopyButton, @"ToolTipTermsCopyButton");
            translator.TranslateToolTipOfButton(DeleteButton, @"ToolTipTermsDeleteButton");
            translator.TranslateToolTipOfButton(ResetButton, @"ToolTipFilterResetButton");
            translator.TranslateToolTipOfButton(DefaultButton, "ToolTipSetDefaultButton");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // Translating the search control before assigning its tooltip lets the terms-specific
            // tooltip override whatever that call set.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);

            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode(@"ToolTipTermsFilterTextBox");
            translator.TranslateTextBlock(HandleItemTextBlock, @"RibbonHandleTerms");
        }
    }
}
