/*
 * Code-behind for the UN numbers ribbon, a WPF user control declared in XAML. The constructor
 * loads the controls and collects the new, edit, delete, copy and reset buttons into
 * _unlockButtonList. TranslateControls gets a ControlTranslator for the given DataCollection and
 * uses resource keys to set button captions, button tooltips, the search box tooltip and the group
 * heading. Unlike the ribbon methods above, this method calls nothing to initialise the culture.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// UnNumbersRibbon Programming logic
    /// Handles ribbon of the UNNumbers
    /// Version: 1.0
    /// Date: 21.12.15
    /// </summary>
    public partial class UNNumbersRibbon : UserControl
    {
        #region Buttons

        /// <summary>
        /// UnlockButtonList
        /// List of buttons that should be unlocked on job creation
        /// </summary>
        private List<IButton> _unlockButtonList;

        #endregion

        /// <summary>
        /// UNNumbersRibbon
        /// </summary>
        public UNNumbersRibbon()
        {
            this.InitializeComponent();
            // The button fields are assigned by InitializeComponent, so the list has to be built
            // after it. Before that call, these five entries would all be null.
            this._unlockButtonList = new List<IButton>();
            this._unlockButtonList.Add(this.NewButton);
            this._unlockButtonList.Add(this.EditButton);
            this._unlockButtonList.Add(this.DeleteButton);
            this._unlockButtonList.Add(this.CopyButton);
            this._unlockButtonList.Add(this.ResetButton);
        }

        /// <summary>
        /// Translates the ribbon controls 
        /// </summary>
        /// <param name="dataCollection">The datacollection.</param>
        public void TranslateControls(DataCollection dataCollection)
        {
            // Get translator instance
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            // Translate buttons
            this.NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            // Captions are all assigned first, and the tooltips follow in a separate block.
            this.EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            this.CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            this.DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            this.ResetButton.Text = translator.TranslateCode("RibbonLargeReset");

            // The tooltip keys here use the ToolTipTextBlock prefix, except for reset, which
            // shares the filter reset key.
            translator.TranslateToolTipOfButton(this.NewButton, "ToolTipTextBlockNewButton");
            translator.TranslateToolTipOfButton(this.EditButton, "ToolTipTextBlockEditButton");
            translator.TranslateToolTipOfButton(this.CopyButton, "ToolTipTextBlockCopyButton");
            translator.TranslateToolTipOfButton(this.DeleteButton, "ToolTipTextBlockDeleteButton");
            translator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");

            // The search button is not in the unlock list, but it is translated in the same way.
            this.SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");
            this.TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            // The search control translates its own parts first, so this tooltip, which is set
            // afterwards, is the one that remains.
            this.TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipTextBlockFilterTextBox");

            // Translate text blocks
            translator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleUNNumbers");
        }
    }
}
