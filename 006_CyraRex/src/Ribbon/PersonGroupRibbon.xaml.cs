/*
 * Sets the localized captions of the person group ribbon. The constructor builds the controls
 * declared in XAML and collects five of its buttons in a list. TranslateControls later fills in
 * button texts, tooltips, the search box tooltip and the group heading from translation keys.
 * TranslateControls writes to controls that InitializeComponent creates, so the constructor must
 * have run first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for PersonGroup.xaml
    /// </summary>
    public partial class PersonGroupRibbon : UserControl
    {
        /// <summary>
        /// Filled once by the constructor with the New, Edit, Delete, Copy and Reset buttons, in
        /// that order. The Search button is not included.
        /// </summary>
        List<IButton> _unlockButtonList;

        public PersonGroupRibbon()
        {
            // Must run before the list is filled, because the named button fields are still null
            // until the XAML has been loaded.
            InitializeComponent();

            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton);
        }

        /// <summary>
        /// Each caption and tooltip is looked up by key through the translator that
        /// ControlTranslator.Instance returns for the given data collection. Calling this again
        /// rewrites the same controls with fresh lookups.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");

            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipPersonGroupNewButton");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipPersonGroupEditButton");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipPersonGroupCopyButton");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipPersonGroupDeleteButton");
            //Bereich Filter

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // Set after the search control has translated itself, so if that call also writes this
            // tooltip, the person-group-specific text is the one that remains.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipPersonGroupFilterTextBox");

            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // Gruppenbeschriftungen in der Buttonleiste

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandlePersonGroup");
        }
    }
}
