/*
 * Sets up the crew status ribbon, which has New, Edit, Copy, Delete, Search and Reset buttons and
 * a search text box. The constructor lists every one of those buttons except Search once the XAML
 * has built them. TranslateControls sets each label and its crew-status tooltip from translation
 * codes, then translates the item group heading.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using CyraRex.Buttons;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for CrewStatusRibbon.xaml
    /// </summary>
    public partial class CrewStatusRibbon
    {
        /// <summary>
        /// New, Edit, Delete, Copy and Reset in that order; Search is not included.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public CrewStatusRibbon()
        {
            // Must run before the list is built, because the named buttons are only assigned when
            // the XAML loads.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton);
        }

        #region --- Translate Controls ----
        public void TranslateControls(DataCollection dataCollection)
        {
            // Called ahead of the translator so the culture it initializes governs every lookup in
            // this method.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(NewButton, "ToolTipCrewStatusNewButton");
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            translator.TranslateToolTipOfButton(EditButton, "ToolTipCrewStatusEditButton");
            CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            translator.TranslateToolTipOfButton(CopyButton, "ToolTipCrewStatusCopyButton");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            translator.TranslateToolTipOfButton(DeleteButton, "ToolTipCrewStatusDeleteButton");
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            // Set after the search control's own translation, so this crew status text is the last
            // tooltip written to the box.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipCrewStatusFilterTextBox");
            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // ToolTipFilterResetButton and ToolTipFilterSearchButton are the same codes each
            // ribbon here uses for its filter buttons.
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            // Only the item group heading is translated for this ribbon.
            translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleCrewStatus");
        }
        #endregion
    }
}
