/*
 * Code-behind for the warehouse ribbon. The constructor loads the XAML and then lists the editing
 * and reset buttons. TranslateControls first initializes the culture from the DataCollection. It
 * then gets a translator and sets each button's caption directly followed by its tooltip. After
 * that it handles the search control and the group heading. The method depends on the named
 * controls created during construction.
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
    /// <summary>
    /// Interaktionslogik für WarehouseRibbon.xaml
    /// </summary>
    public partial class WarehouseRibbon
    {
        /// <summary>
        /// Collects New, Edit, Delete, Copy and Reset; Search is not included.
        /// </summary>
        private List<IButton> _unlockButtonList;
        public WarehouseRibbon()
        {
            // Loading the XAML first is required, otherwise the buttons added below would not yet
            // exist.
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
            // Culture setup comes before the translator is obtained, so every lookup below runs
            // after it.
            CultureControls.InitializeCulture(dataCollection);
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            // Each button's caption and tooltip are set as a pair, using warehouse-specific
            // tooltip keys for the four editing buttons.
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipWarehouseNewButton");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipWarehouseEditButton");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipWarehouseCopyButton");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipWarehouseDeleteButton");


            // The search control's tooltip is set after its own translation call, so the warehouse
            // text is what remains if that call assigns one.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipWarehouseFilterTextBox");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // Reset uses the generic filter-reset tooltip key rather than a warehouse-specific
            // one.
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleWarehouse");
        }
    }
}
