/*
 * Code-behind for a rental-scale ribbon user control with new, edit, copy, delete and default
 * buttons and no search controls. The constructor builds the XAML controls, then collects the five
 * buttons into a list. TranslateControls sets the culture from the data collection and gets a
 * translator. It then gives each button a label and a tooltip from translation codes, and fills
 * the heading text block.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction Logic RentalScaleRibbon
    /// </summary>
    public partial class RentalScaleRibbon : UserControl
    {
        /// <summary>
        /// Filled once by the constructor with the new, edit, delete, copy and default buttons, in
        /// that order.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public RentalScaleRibbon()
        {
            // Runs before the list is filled, because the named buttons exist only after the XAML
            // is loaded.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(this.NewButton);
            _unlockButtonList.Add(this.EditButton);
            _unlockButtonList.Add(this.DeleteButton);
            _unlockButtonList.Add(this.CopyButton);
            _unlockButtonList.Add(this.DefaultButton);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // The culture must be set before the translator instance is fetched, or the texts may
            // come out in the wrong language.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            this.NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(this.NewButton, "ToolTipRentalScaleNewButton");
            this.EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(this.EditButton, "ToolTipRentalScaleEditButton");
            this.CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(this.CopyButton, "ToolTipRentalScaleCopyButton");
            this.DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(this.DeleteButton, "ToolTipRentalScaleDeleteButton");
            this.DefaultButton.Text = controlTranslator.TranslateCode("RibbonMediumDefault");
            controlTranslator.TranslateToolTipOfButton(this.DefaultButton, "ToolTipRentalScaleDefaultButton");
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleRentalScale");
        }
    }
}
