/*
 * A ribbon for properties that follows the same pattern as the property group ribbon. It adds two
 * buttons, AugmentPropertiesButton and CleanUpPropertiesButton, plus a clean-up text block. These
 * extra controls are reached directly as XAML fields instead of through IButton properties.
 * TranslateControls sets the culture, then sets every button's text and tooltip, then the header
 * and clean-up captions. The constructor collects seven buttons into a list, which leaves out only
 * the Search button.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxriNo.Visuals.Ribbon.Generic
{
    /// <summary>
    /// Interaction logic for PropertyRibbon.xaml
    /// </summary>
    public partial class PropertyRibbon : UserControl
    {
        /// <summary>
        /// Holds New, Edit, Delete, Copy, Augment, CleanUp and Reset once the constructor has run.
        /// </summary>
        List<IButton> _unlockButtonList;

        /// <summary>
        /// Each property returns the XAML element as IButton; the augment and clean-up buttons have
        /// no such wrapper.
        /// </summary>
        public IButton NewButton
        {
            get
            {
                return Visuals_NewButton;
            }
        }
        public IButton EditButton
        {
            get
            {
                return Visuals_EditButton;
            }
        }
        public IButton DeleteButton
        {
            get
            {
                return Visuals_DeleteButton;
            }
        }
        public IButton CopyButton
        {
            get
            {
                return Visuals_CopyButton;
            }
        }
        public IButton SearchButton
        {
            get
            {
                return Visuals_SearchButton;
            }
        }
        public IButton ResetButton
        {
            get
            {
                return Visuals_ResetButton;
            }
        }

        public Resources.SearchTextBoxUserControl TextBoxSearchUserControl
        {
            get
            {
                return Visuals_TextBoxSearchUserControl;
            }
        }

        public PropertyRibbon()
        {
            // The XAML fields must exist before the properties and the two extra buttons can be
            // added to the list.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            this._unlockButtonList.Add(NewButton);
            this._unlockButtonList.Add(EditButton);
            this._unlockButtonList.Add(DeleteButton);
            this._unlockButtonList.Add(CopyButton);
            // The two property-specific buttons are added directly by their XAML names.
            this._unlockButtonList.Add(AugmentPropertiesButton);
            this._unlockButtonList.Add(CleanUpPropertiesButton);
            this._unlockButtonList.Add(ResetButton);
        }

        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            // The culture must be initialized before the translator is obtained and used.
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(NewButton, "ToolTipNewButton");
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            translator.TranslateToolTipOfButton(EditButton, "ToolTipEditButton");
            CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            translator.TranslateToolTipOfButton(CopyButton, "ToolTipCopyButton");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            translator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");

            // The augment and clean-up buttons get their text and tooltip in the same way as the
            // shared buttons, but they use their own translation codes.
            this.AugmentPropertiesButton.Text = translator.TranslateCode("RibbonAugmentProperties");
            translator.TranslateToolTipOfButton(this.AugmentPropertiesButton, "ToolTipAugmentProperties");
            this.CleanUpPropertiesButton.Text = translator.TranslateCode("RibbonCleanUpProperties");
            translator.TranslateToolTipOfButton(this.CleanUpPropertiesButton, "ToolTipCleanUpProperties");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // A null alternate text keeps the default translated watermark of the search box.
            TextBoxSearchUserControl.TranslateControls(dataCollection,null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipFilterTextBox");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The header shows the caller's resource name without translation, while the clean-up
            // caption is translated.
            this.HandleItemTextBlock.Text = resourceName;
            this.CleanUpTextBlock.Text = translator.TranslateCode("RibbonTextBlockCleanUp");
        }
    }
}
