/*
 * Code-behind for the depreciation ribbon. The constructor builds the XAML controls and collects
 * New, Edit, Delete, Copy and Reset into a private list. TranslateControls then sets captions,
 * tooltips and the group heading from translation codes that use the depreciation keys. It relies
 * on the named controls that InitializeComponent creates, so it must run after construction.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for DepreciationRibbon.xaml
    /// </summary>
    public partial class DepreciationRibbon : UserControl
    {
        #region Fields (1)
        /// <summary>
        /// Holds five buttons in insertion order: New, Edit, Delete, Copy, Reset. The Search button
        /// is left out.
        /// </summary>
        private List<IButton> _unlockButtonList;
        #endregion Fields
        #region Methods (2)
        public DepreciationRibbon()
        {
            //This call is required by the IDesigner Designer
            InitializeComponent();

            // This comes after InitializeComponent, because before that call the named buttons
            // would still be null.
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton); 


        }


        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialized from dataCollection first, then the translator instance for
            // that collection is used for every lookup below.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            // Button tooltips here use TranslateToolTipOfButton with depreciation-specific keys,
            // except Search and Reset.
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipDepreciationNewButton");

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipDepreciationEditButton");

            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipDepreciationCopyButton");

            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipDepreciationDeleteButton");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // Assigned after the child control translates itself, so this depreciation-specific
            // tooltip is the last value written here.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipDepreciationFilterTextBox");

            // Reset shares the generic filter reset tooltip key with the Search button's filter
            // key family.
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The single group heading takes the depreciation handle caption.
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleDepreciation");
        }
        #endregion Methods
    }
}
