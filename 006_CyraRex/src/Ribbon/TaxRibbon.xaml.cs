/*
 * Code-behind for the tax ribbon. After the XAML is loaded, the constructor gathers the editing
 * and reset buttons into a list. TranslateControls asks one ControlTranslator, built from the
 * given DataCollection, for every caption, tooltip and heading text. It then applies those texts
 * to the buttons, the embedded search control and the group heading. Construction has to finish
 * before TranslateControls is called, because it touches the named controls directly.
 */
using CyraRex.Buttons;
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using System.Windows;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaktionslogik für TaxRibbon.xaml
    /// </summary>
    public partial class TaxRibbon
    {
        /// <summary>
        /// Editing and reset buttons in the order New, Edit, Delete, Copy, Reset; Default and
        /// Search stay out of this list.
        /// </summary>
        private List<IButton> _unlockButtonList;
        public TaxRibbon()
        {
            // The controls named in XAML are only available after this call, so the list is filled
            // afterwards.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            // Captions use shared ribbon keys, so the same words appear on other ribbons.
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            DefaultButton.Text = controlTranslator.TranslateCode("RibbonMediumDefault");
            // Only these four tooltip keys are specific to tax; Reset, Default and Search use
            // generic filter and default keys.
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipTaxNewButton");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipTaxEditButton");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipTaxCopyButton");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipTaxDeleteButton");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            controlTranslator.TranslateToolTipOfButton(DefaultButton, "ToolTipSetDefaultButton");


            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The search control translates itself first, with null as its second argument; the
            // tax-specific tooltip is set after that so it wins over any tooltip the call assigns.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipTaxFilterTextBox");

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleTax");
        }
    }
}
