/*
 * Code-behind for a ribbon user control that puts translated labels and tooltips on a project
 * ribbon's new, edit, copy, delete, search and reset buttons. The constructor first builds the
 * XAML-defined controls, then gathers the four record-editing buttons into a list.
 * TranslateControls should be called after construction; it sets the culture from the data
 * collection before getting a translator, then fills each label, tooltip, heading text block and
 * the embedded search box.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction Logic ProjectRibbon.xaml
    /// </summary>
    public partial class ProjectRibbon : UserControl
    {
        /// <summary>
        /// Filled once by the constructor with the new, edit, delete and copy buttons, in that
        /// order; search and reset are not included.
        /// </summary>
        private List<IButton> _unlockButtonList;
        public ProjectRibbon()
        {
            // Must run before the list is filled, since the named buttons are created by the XAML
            // and are null until this call.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(this.NewButton);
            _unlockButtonList.Add(this.EditButton);
            _unlockButtonList.Add(this.DeleteButton);
            _unlockButtonList.Add(this.CopyButton);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // The culture is set before the translator instance is requested, so the lookups below
            // use the culture carried by the data collection.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(this.NewButton, "ToolTipProjectNewButton");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(this.EditButton, "ToolTipProjectEditButton");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(this.CopyButton, "ToolTipProjectCopyButton");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(this.DeleteButton, "ToolTipProjectDeleteButton");

            // The embedded search box translates its own controls from the same data collection.
            this.TextBoxSearchUserControl.TranslateControls(dataCollection);
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleProject");

            this.SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch"); ;
            controlTranslator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");
            this.ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset"); ;
            controlTranslator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");
        }
    }
}
