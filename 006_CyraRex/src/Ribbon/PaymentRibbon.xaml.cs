/*
 * Ribbon for handling payments: the constructor gathers five editing buttons into a list, and
 * TranslateControls fills every button label, tooltip, the search box tooltip and the heading text
 * block with text looked up by code through a ControlTranslator obtained from the given
 * DataCollection. Unlike some sibling ribbons, this one also has a DefaultButton, which gets both
 * a label and a tooltip.
 */
using System.Windows.Controls;
using CyraRex.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;

namespace CyraRex.Ribbon
{
    public partial class PaymentRibbon : UserControl
    {
        /// <summary>
        /// Holds NewButton, EditButton, DeleteButton, CopyButton and ResetButton; DefaultButton and
        /// SearchButton are not in it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public PaymentRibbon()
        {
            // Must run before the list is built, because it creates the controls named in the
            // XAML; before it those fields are still null.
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

        /// <summary>
        /// Each call assigns every text again, so calling it a second time replaces all earlier
        /// labels and tooltips.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            NewButton.Text = translator.TranslateCode(@"RibbonLargeNew");
            EditButton.Text = translator.TranslateCode(@"RibbonMediumEdit");
            CopyButton.Text = translator.TranslateCode(@"RibbonMediumCopy");
            DeleteButton.Text = translator.TranslateCode(@"RibbonMediumDelete");
            ResetButton.Text = translator.TranslateCode(@"RibbonLargeReset");
            DefaultButton.Text = translator.TranslateCode(@"RibbonMediumDefault");

            translator.TranslateToolTipOfButton(NewButton, @"ToolTipPaymentNewButton");
            translator.TranslateToolTipOfButton(EditButton, @"ToolTipPaymentEditButton");
            translator.TranslateToolTipOfButton(CopyButton, @"ToolTipPaymentCopyButton");
            translator.TranslateToolTipOfButton(DeleteButton, @"ToolTipPaymentDeleteButton");
            translator.TranslateToolTipOfButton(DefaultButton, "ToolTipSetDefaultButton");

	        // The search control translates its own parts first; the tooltip set on the next line
	        // comes after, so the payment-specific text is what stays on TextBoxSearch.
	        TextBoxSearchUserControl.TranslateControls(dataCollection, null);
	        TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode(@"ToolTipPaymentFilterTextBox");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // Reset and Search use the generic filter tooltip keys that other ribbons also use,
            // not payment-specific ones.
            translator.TranslateToolTipOfButton(ResetButton, @"ToolTipFilterResetButton");
            ResetButton.Text = translator.TranslateCode(@"RibbonLargeReset");

            translator.TranslateTextBlock(HandleItemTextBlock, @"RibbonHandlePayment");
        }
    }
}
