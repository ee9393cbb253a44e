/*
 * Sets the localized captions of the transport licence ribbon. The constructor loads the XAML
 * controls and records five buttons in a list. TranslateControls sets all button texts first, then
 * the tooltips, then the search box tooltip and finally the group heading. Every value is a key
 * lookup through the translator built from the passed data collection.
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
    /// Interaction logic for TransportLicensesRibbon.xaml
    /// </summary>
    public partial class TransportLicensesRibbon : UserControl
    {
        /// <summary>
        /// Filled by the constructor with New, Edit, Delete, Copy and Reset in that order. Search
        /// is not part of it.
        /// </summary>
        List<IButton> _unlockButtonList;

        public TransportLicensesRibbon()
        {
            // Runs first so that the button fields are created before they are added to the list.
            InitializeComponent();

            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton);
        }

        /// <summary>
        /// Every call below targets a different control, so the grouping of texts before tooltips
        /// has no effect on the result.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            // Buttonleiste
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");

            // The tooltip keys here spell "Licence", while the heading key further down spells
            // "License". Each key is passed to the lookup exactly as written.
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipTransportLicenceNewButton");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipTransportLicenceEditButton");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipTransportLicenceCopyButton");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipTransportLicenceDeleteButton");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            //Bereich Filter

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // Assigned after the search control's own translation, so any tooltip that call sets
            // is replaced by the transport licence text.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipTransportLicenceFilterTextBox");

            // Gruppenbeschriftungen in der Buttonleiste

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleTransportLicense");
        }
    }
}
