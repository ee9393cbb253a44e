/*
 * Labels a ribbon for transport processes. The constructor builds the XAML, gathers five editing
 * and filter buttons into a list and sets a MaxLength on the limit field. TranslateControls sets
 * the culture first, then fills captions and tooltips through a ControlTranslator. Most buttons
 * get their text from TranslateCode and their tooltip from TranslateToolTipOfButton, while the
 * archive, unarchive, convert and ship buttons go through TranslateButton instead. The item group
 * heading takes the caller's resourceName as given, not a looked-up key.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Windows.Controls;

namespace IxriNo.Visuals.Ribbon
{
    public partial class TransportProcessRibbon : UserControl
    {
        /// <summary>
        /// Holds New, Edit, Delete, Copy and Reset in that order. The archive, search, wizard and
        /// numeric filter buttons are not in it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public TransportProcessRibbon()
        {
            // Runs before any named control is touched, because those fields are only assigned
            // while the XAML loads.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton);
            // Applied once here, so the limit field has its MaxLength of 6 from the start whether
            // or not translation ever runs.
            NumericUpDownLimit.MaxLength = 6;
        }

        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            // Culture is set from the DataCollection before the translator is fetched, so every
            // lookup below runs after that step.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            WizardButton.Text = controlTranslator.TranslateCode("TransportPlanningWizard");
            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipNewButton");
            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipEditButton");
            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipCopyButton");
            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");
            // TranslateButton takes a caption key plus a second string, which is passed as empty
            // for all four buttons here.
            controlTranslator.TranslateButton(ArchiveButton, "RibbonMediumArchive", "");
            controlTranslator.TranslateButton(UnarchiveButton, "RibbonMediumUnArchive", "");
            controlTranslator.TranslateButton(ConvertButton, "ButtonReceiveTransportPackage", "");
            controlTranslator.TranslateButton(ShipButton, "ButtonShip", "");
            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipFilterTextBox");
            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            NumericUpDownLimit.ToolTip = controlTranslator.TranslateCode("ToolTipLimit");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButtonNum, "ToolTipFilterSearchButton");
            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButtonNum, "ToolTipFilterResetButton");
            ButtonArticleExchangeRate.Text = controlTranslator.TranslateCode("RibbonArticleExchangeButton");
            controlTranslator.TranslateToolTipOfButton(ButtonArticleExchangeRate, "ToolTipArticleExchangeRateButton");
            // Shown verbatim. The caller passes text that is already readable, and it is not sent
            // through the translator.
            HandleItemTextBlock.Text = resourceName;
            ExtrasTextBlock.Text = controlTranslator.TranslateCode("ExtrasTextBlock");
        }
    }
}
