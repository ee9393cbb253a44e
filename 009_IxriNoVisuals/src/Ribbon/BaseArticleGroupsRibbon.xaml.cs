/*
 * Code-behind for a ribbon of article-group actions; it groups some of its buttons and applies
 * localized texts to its controls. The constructor collects the New, Edit, Delete and Reset
 * buttons into a list. TranslateControls sets the culture from the data collection, obtains a
 * ControlTranslator for it and fills in button captions, tooltips, the search box and a text
 * block.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Ribbon.Resources;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for BaseArticleGroupsRibbon.xaml
    /// </summary>
    public partial class BaseArticleGroupsRibbon : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Filled once in the constructor with four buttons in the order New, Edit, Delete, Reset;
        /// the Search button is not in it.
        /// </summary>
        private List<IButton> _unlockButtonList;

        #endregion

        #region Public Constructors

        public BaseArticleGroupsRibbon()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the named XAML buttons are assigned by
            // that call and are null before it.
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(this.NewButton);
            _unlockButtonList.Add(this.EditButton);
            _unlockButtonList.Add(this.DeleteButton);
            _unlockButtonList.Add(this.ResetButton);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Translate controls
        /// </summary>
        /// <param name="dataCollection"></param>
        public void TranslateControls(DataCollection dataCollection)
        {
            // The culture is set first so that the translator calls below run under it.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            //new
            this.NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            //edit
            this.EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            //delete
            this.DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");

            //search
            this.TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            // Search and Reset get both a caption and a tooltip, while New, Edit and Delete get
            // captions only.
            this.SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(this.SearchButton, "ToolTipFilterSearchButton");
            this.ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");

            // The text block takes its text from the AvailabilityGroup code.
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "AvailabilityGroup");
        }

        #endregion
    }
}
