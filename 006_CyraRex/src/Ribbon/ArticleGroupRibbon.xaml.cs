/*
 * Sets up the article group ribbon. The constructor lists its New, Edit, Delete and Reset buttons
 * once the XAML has created them. TranslateControls fills labels, tooltips and the item group
 * heading from codes looked up through the data collection. Unlike the agent ribbon it has no Copy
 * button, and it adds an article type filter combo box.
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
    /// Interaction logic for ArticleGroupRibbon.xaml
    /// </summary>
    public partial class ArticleGroupRibbon
    {
        /// <summary>
        /// New, Edit, Delete and Reset in that order; Search is left out.
        /// </summary>
        private List<IButton> _unlockButtonList;

        public ArticleGroupRibbon()
        {
            // Comes before the list is filled, because the named buttons are null until the XAML
            // is loaded.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(ResetButton);
        }

        #region --- Translate Controls ----
        public void TranslateControls(DataCollection dataCollection)
        {
            // Called ahead of every lookup so that the culture it initializes applies to all the
            // codes translated below.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(NewButton, "ToolTipArticleGroupNewButton");
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            translator.TranslateToolTipOfButton(EditButton, "ToolTipArticleGroupEditButton");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            translator.TranslateToolTipOfButton(DeleteButton, "ToolTipArticleGroupDeleteButton");
            // The search control translates itself before its tooltip is overwritten with the
            // article group text.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipArticleGroupFilterTextBox");
            // The combo box only receives a tooltip here; its items are not touched.
            ComboBoxFilterArticleType.ToolTip = translator.TranslateCode("ToolTipArticleGroupArticleTypeComboBox");
            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            // Only the item group heading is translated in this ribbon; there is no filter heading
            // call.
            translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleArticleGroup");
        }
        #endregion
    }
}
