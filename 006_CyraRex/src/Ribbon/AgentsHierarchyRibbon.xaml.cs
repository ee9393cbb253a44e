/*
 * Code-behind for a ribbon user control. It holds an edit button, a search box with search and
 * reset buttons, and a heading text block. After the XAML components are created,
 * TranslateControls fills their captions and tooltips from translation codes for the given data
 * collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using CyraRex.Buttons;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Ribbon
{
    public partial class AgentsHierarchyRibbon : UserControl
    {
        #region Variables

        /// <summary>
        /// Built in the constructor and holding only EditButton.
        /// </summary>
        private List<IButton> _unlockButtonList;

        #endregion

        #region Constructor, initialize components

        public AgentsHierarchyRibbon()
        {
            InitializeComponent();

            _unlockButtonList = new List<IButton> { EditButton };
        }

        #endregion

        #region Translate controls

        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialized before the translator for the same data collection is fetched
            // and used.
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);

            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");

            // The search box translates its own inner controls and gets null as its second
            // argument.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            translator.TranslateTextBlock(HandleItemTextBlock, "AgentsHierarchy");
        }
        #endregion
    }
}
