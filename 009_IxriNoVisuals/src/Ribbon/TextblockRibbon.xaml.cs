/*
 * Backs the text-block ribbon. The constructor loads the XAML controls and collects the new, edit,
 * delete, copy and reset buttons into a private list. TranslateControls later fills button
 * captions, tooltips, the search control and the group caption from the given data collection.
 * Unlike the other ribbons in this folder, its translation method fetches the translator without a
 * preceding CultureControls.InitializeCulture call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for TextBlockRibbon.xaml.
    /// </summary>
    public partial class TextBlockRibbon : System.Windows.Controls.UserControl
    {
        #region Fields

        /// <summary>
        /// Filled once in the constructor with five buttons, in the order new, edit, delete, copy,
        /// reset; SearchButton is not included.
        /// </summary>
        private System.Collections.Generic.List<IButton> _unlockButtonList;

        #endregion Fields

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="TextBlockRibbon"/> class.</summary>
        public TextBlockRibbon() {
            this.InitializeComponent();
            // List creation and the adds follow InitializeComponent because the button fields are
            // only set once the XAML is loaded.
            this._unlockButtonList = new System.Collections.Generic.List<IButton>();
            this._unlockButtonList.Add(this.NewButton);
            this._unlockButtonList.Add(this.EditButton);
            this._unlockButtonList.Add(this.DeleteButton);
            this._unlockButtonList.Add(this.CopyButton);
            this._unlockButtonList.Add(this.ResetButton);
        }

        #endregion Constructors

        #region Methods

        /// <summary>The translate controls.</summary>
        /// <param name="dataCollection">The data collection.</param>
        public void TranslateControls(DataWarehouse.DataCollection dataCollection) {
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            this.NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            this.EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            this.CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            this.DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            this.ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");

            // Tooltips use text-block-specific codes such as "ToolTipTextBlockNewButton", except
            // the reset button, which shares the generic "ToolTipFilterResetButton" code.
            controlTranslator.TranslateToolTipOfButton(this.NewButton, "ToolTipTextBlockNewButton");
            controlTranslator.TranslateToolTipOfButton(this.EditButton, "ToolTipTextBlockEditButton");
            controlTranslator.TranslateToolTipOfButton(this.CopyButton, "ToolTipTextBlockCopyButton");
            controlTranslator.TranslateToolTipOfButton(this.DeleteButton, "ToolTipTextBlockDeleteButton");
            controlTranslator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");
            this.SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");
            // The inner search control translates itself before the ribbon sets its TextBoxSearch
            // tooltip to the text-block filter text.
            this.TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            this.TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipTextBlockFilterTextBox");

            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleTextBlock");
        }

        #endregion Methods
    }
}
