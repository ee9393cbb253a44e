/*
 * Ribbon for handling production types: the constructor lists its editing buttons, and
 * TranslateControls sets labels, tooltips, the search box tooltip and the heading from translation
 * codes resolved through a ControlTranslator built from the DataCollection. It has no
 * DefaultButton, so only the New, Edit, Copy, Delete, Reset and Search buttons are labelled.
 */
using System.Windows.Controls;
using CyraRex.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;

namespace CyraRex.Ribbon
{
    public partial class ProductionTypeRibbon : UserControl
    {
        /// <summary>
        /// Five buttons gathered at construction: New, Edit, Delete, Copy and Reset; SearchButton
        /// is left out.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public ProductionTypeRibbon()
        {
            // Creates the XAML-named controls, so it has to come before they are put in the list.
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
            
            // Tooltip codes for the four editing buttons carry the ProductionType name, while
            // Reset and Search use shared filter codes.
            translator.TranslateToolTipOfButton(NewButton, @"ToolTipProductionTypeNewButton");
            translator.TranslateToolTipOfButton(EditButton, @"ToolTipProductionTypeEditButton");
            translator.TranslateToolTipOfButton(CopyButton, @"ToolTipProductionTypeCopyButton");
            translator.TranslateToolTipOfButton(DeleteButton, @"ToolTipProductionTypeDeleteButton");
            translator.TranslateToolTipOfButton(ResetButton, @"ToolTipFilterResetButton");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // The search control's own translation runs before its tooltip is set on the next
            // line, so that ribbon-specific tooltip is the one that remains.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode(@"ToolTipProductionTypeFilterTextBox");
            translator.TranslateTextBlock(HandleItemTextBlock, @"RibbonHandleProductionType");
        }
    }
}
