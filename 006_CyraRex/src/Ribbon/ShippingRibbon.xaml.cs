/*
 * Code-behind for the shipping ribbon. The constructor loads the XAML and collects the
 * record-editing and filter-reset buttons in a list. TranslateControls then fills the button
 * captions, the tooltips, the search box tooltip and the group heading from translation keys,
 * resolved against the DataCollection it is given. It reads the named controls that
 * InitializeComponent creates, so it only works after construction.
 */
using CyraRex.Buttons;
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;


namespace CyraRex.Ribbon
{
    public partial class ShippingRibbon
    {
        /// <summary>
        /// Holds New, Edit, Delete, Copy and Reset in that order; Default and Search are not in it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public ShippingRibbon()
        {
            // Must run first, because the named buttons do not exist until the XAML is loaded.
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
            // A single translator, obtained for the given data collection, serves every lookup in
            // this method.
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            DefaultButton.Text = controlTranslator.TranslateCode("RibbonMediumDefault");
           // New, Edit, Copy and Delete use shipping-specific tooltip keys, while Reset and
           // Default use generic ones.
           controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipShippingNewButton");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipShippingEditButton");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipShippingCopyButton");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipShippingDeleteButton");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            controlTranslator.TranslateToolTipOfButton(DefaultButton, "ToolTipSetDefaultButton");


            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The tooltip is assigned after the search control's own translation call, so if that
            // call sets a tooltip, the shipping text replaces it.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null); 
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipShippingFilterTextBox");

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleShipping");
        }
    }
}
