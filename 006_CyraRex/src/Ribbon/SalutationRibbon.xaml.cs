/*
 * Sets the localized captions of the salutation ribbon. The constructor loads the XAML controls
 * and collects five buttons in a list. TranslateControls first initializes culture from the data
 * collection, then looks up texts and tooltips for the buttons, the search box and the group
 * heading. Button text and tooltip are set in pairs, one button at a time.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for SalutationRibbon.xaml
    /// </summary>
    public partial class SalutationRibbon : UserControl
    {
        /// <summary>
        /// Filled by the constructor with New, Edit, Delete, Copy and Reset in that order. Search
        /// is left out.
        /// </summary>
        List<IButton> _unlockButtonList;

        public SalutationRibbon()
        {
            // Must precede the list setup, because the button fields are null until the XAML is
            // loaded.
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
            // Among the ribbons here, only this one calls CultureControls.InitializeCulture, and
            // it does so before obtaining the translator. Every lookup below therefore runs after
            // that step.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            // Buttonleiste
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipSalutationNewButton");

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipSalutationEditButton");

            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipSalutationCopyButton");

            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipSalutationDeleteButton");

            //Bereich Filter

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // Assigned after the nested TranslateControls call, so if that call also sets this
            // tooltip, the salutation-specific key decides the final text.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipSalutationFilterTextBox");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // Search and Reset use shared filter keys rather than salutation-specific ones, so
            // their wording matches the other ribbons.
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // Gruppenbeschriftungen in der Buttonleiste

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleSalutation");
        }
    }
}
