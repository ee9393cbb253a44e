/*
 * Ribbon for handling titles: after the constructor collects the five editing buttons into a list,
 * TranslateControls sets labels and tooltips on the buttons, the search box and the heading text
 * block from codes resolved by a ControlTranslator made from the DataCollection. There is no
 * DefaultButton here.
 */
using System.Windows.Controls;
using CyraRex.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;

namespace CyraRex.Ribbon
{
    public partial class TitlesRibbon : UserControl
    {
        /// <summary>
        /// Lists New, Edit, Delete, Copy and Reset; SearchButton is not included.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public TitlesRibbon()
        {
            // Creates the named controls, which must exist before they are placed in the list.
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
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            NewButton.Text = translator.TranslateCode(@"RibbonLargeNew");
            EditButton.Text = translator.TranslateCode(@"RibbonMediumEdit");
            CopyButton.Text = translator.TranslateCode(@"RibbonMediumCopy");
            DeleteButton.Text = translator.TranslateCode(@"RibbonMediumDelete");
            ResetButton.Text = translator.TranslateCode(@"RibbonLargeReset");

            // Tooltip codes for the editing buttons use the Title prefix; Reset and Search share
            // the generic filter codes.
            translator.TranslateToolTipOfButton(NewButton, @"ToolTipTitleNewButton");
            translator.TranslateToolTipOfButton(EditButton, @"ToolTipTitleEditButton");
            translator.TranslateToolTipOfButton(CopyButton, @"ToolTipTitleCopyButton");
            translator.TranslateToolTipOfButton(DeleteButton, @"ToolTipTitleDeleteButton");
            translator.TranslateToolTipOfButton(ResetButton, @"ToolTipFilterResetButton");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // Called before the tooltip is set on the next line, so the title-specific text is
            // what TextBoxSearch ends up with.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode(@"ToolTipTitleFilterTextBox");
            // Sets the heading text block from the title handling code.
            translator.TranslateTextBlock(HandleItemTextBlock, @"RibbonHandleTitle");
        }
    }
}
