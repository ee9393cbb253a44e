/*
 * Localizes the language ribbon and exposes its XAML elements, which are declared with a Visuals_
 * prefix, through shorter public properties that the rest of the class also uses. The constructor
 * gathers the Edit and Reset buttons into a list field. TranslateControls initializes culture from
 * a DataCollection, translates the button captions, the tooltips and the embedded search control,
 * and shows the caller's resourceName as the group header.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for LanguageRibbon.xaml
    /// </summary>
    public partial class LanguageRibbon : UserControl
    {
        // List with all buttons
        private List<IButton> _unlockButtonList;

        /// <summary>
        /// Each property returns the XAML-generated element directly, so reading it before
        /// InitializeComponent yields null.
        /// </summary>
        public IButton EditButton { get { return Visuals_EditButton; } }
        public IButton SearchButton { get { return Visuals_SearchButton; } }
        public IButton ResetButton { get { return Visuals_ResetButton; } }

        public SearchTextBoxUserControl TextBoxSearchUserControl { get { return Visuals_TextBoxSearchUserControl; } }

        public LanguageRibbon()
        {
            // Runs before the list is filled, because EditButton and ResetButton return fields
            // that this call assigns.
            InitializeComponent();

            _unlockButtonList = new List<IButton>();

            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(ResetButton);
        }

        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {

            // Culture is initialized from the same data collection before any code is translated.
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);

            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            translator.TranslateToolTipOfButton(EditButton, "ToolTipEditButton");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The search control is translated first; the ribbon's tooltip is assigned afterwards,
            // so it is the last value written to TextBoxSearch.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipFilterTextBox");

            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The header does not go through the translator: resourceName is shown exactly as
            // passed, so a caller must hand in text that is ready to display.
            HandleItemTextBlock.Text = resourceName;
        }

        [System.Obsolete("Durch CommandBindings obsolet geworden")]
        public void UnlockButtonsStartup()
        {
            List<IButton> _unlockButtonList;

            _unlockButtonList = new List<IButton>();

            _unlockButtonList.Add(ResetButton);
        }

        public void LockButton(IButton buttonName)
        {
            List<IButton> _unlockButtonList;

            _unlockButtonList = new List<IButton>();

            _unlockButtonList.Add(buttonName);
        }

    }
}
