/*
 * Ribbon for handling transport types: the constructor puts five editing buttons into a list, and
 * TranslateControls writes labels, tooltips, the search box tooltip and the heading from codes
 * resolved through a ControlTranslator built from the DataCollection. Only New, Edit, Copy,
 * Delete, Reset and Search are labelled, because it has no DefaultButton.
 */
using System.Windows.Controls;
using CyraRex.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;

namespace CyraRex.Ribbon
{
    public partial class TransportTypeRibbon : UserControl
    {
        /// <summary>
        /// Holds NewButton, EditButton, DeleteButton, CopyButton and ResetButton, but not
        /// SearchButton.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public TransportTypeRibbon()
        {
            // Builds the XAML controls; the list below depends on them already existing.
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
            
            // TransportType tooltip codes cover the editing buttons, while Reset and Search reuse
            // the shared filter codes.
            translator.TranslateToolTipOfButton(NewButton, @"ToolTipTransportTypeNewButton");
            translator.TranslateToolTipOfButton(EditButton, @"ToolTipTransportTypeEditButton");
            translator.TranslateToolTipOfButton(CopyButton, @"ToolTipTransportTypeCopyButton");
            translator.TranslateToolTipOfButton(DeleteButton, @"ToolTipTransportTypeDeleteButton");
            translator.TranslateToolTipOfButton(ResetButton, @"ToolTipFilterResetButton");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // The search control's own translation runs first, so the transport-type tooltip
            // assigned on the next line is the one that stays.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode(@"ToolTipTransportTypeFilterTextBox");
            translator.TranslateTextBlock(HandleItemTextBlock, @"RibbonHandleTransportType");
        }
    }
}
