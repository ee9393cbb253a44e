/*
 * A ribbon for property groups that exposes its XAML buttons as IButton properties, so callers can
 * attach behavior without knowing the concrete button types. TranslateControls fills each button's
 * text and tooltip from the data collection's translations and writes the caller's resource name
 * into the header text block. The constructor gathers the New, Edit, Delete, Copy and Reset
 * buttons into a list; the Search button is not included.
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
    /// Interaction logic for PropertyGroupRibbon.xaml
    /// </summary>
    public partial class PropertyGroupRibbon : UserControl
    {
        /// <summary>
        /// Filled once in the constructor; it holds the five buttons listed there, and the Search
        /// button is not among them.
        /// </summary>
        List<IButton> _unlockButtonList; 
        /// <summary>
        /// Each of these properties returns the element created in XAML, typed as the IButton
        /// interface.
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

        public PropertyGroupRibbon()
        {
            // This call must come first, because the properties return the XAML fields, and those
            // are still null before it runs.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            this._unlockButtonList.Add(NewButton);
            this._unlockButtonList.Add(EditButton);
            this._unlockButtonList.Add(DeleteButton);
            this._unlockButtonList.Add(CopyButton);
            this._unlockButtonList.Add(ResetButton);
        }

        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            // The culture is set up before the translator is fetched and any text is looked up.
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
            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            // Passing null keeps the search box's default "SearchFor" watermark. After that, its
            // inner text box gets its own tooltip.
            TextBoxSearchUserControl.TranslateControls(dataCollection,null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipFilterTextBox");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The resource name is shown exactly as passed in and is not translated.
            this.HandleItemTextBlock.Text = resourceName;
        }
    }
}
