/*
 * Code-behind for the crew skills ribbon. The constructor builds the XAML controls and gathers the
 * New, Edit, Delete, Copy and Reset buttons into a private list. TranslateControls then fills
 * captions, tooltips and the group heading from translation codes. It relies on the named controls
 * created by InitializeComponent, so it must be called after construction.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace CyraRex.Ribbon
{
    /// <summary>
    /// Interaction logic for CrewSkillsRibbon.xaml
    /// </summary>
    public partial class CrewSkillsRibbon : UserControl
    {
        #region Fields (1)
        /// <summary>
        /// Holds five buttons in insertion order: New, Edit, Delete, Copy, Reset. SearchButton is
        /// not added.
        /// </summary>
        private List<IButton> _unlockButtonList;
        #endregion Fields
        #region Methods (2)
        public CrewSkillsRibbon()
        {
            //This call is required by the IDesigner Designer
            InitializeComponent();

            // The list is filled only after InitializeComponent, when the named buttons exist.
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ResetButton); 


        }


        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialized before the translator instance is fetched, so all lookups
            // below follow it.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            // Every button tooltip in this ribbon goes through TranslateToolTipOfButton rather
            // than a direct ToolTip assignment.
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipSkillsNewButton");

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipSkillsEditButton");

            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipSkillsCopyButton");

            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipSkillsDeleteButton");


            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // The skills-specific tooltip is written after the child's TranslateControls call, so
            // it is the last value this method sets on the search box.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipSkillsFilterTextBox");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // There is only one group heading, captioned with the crew skill handle code.
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleCrewSkill");
        }
        #endregion Methods
    }
}
