/*
 * Holds the code-behind of a ribbon user control whose constructor loads the XAML and groups its
 * new, edit, delete and reset buttons in a list. TranslateControls sets up culture from a
 * DataCollection, then uses one ControlTranslator to write the button captions and tooltips, the
 * month and year labels and the header. Unlike the other ribbons, its header is translated from a
 * fixed key rather than taken from the caller.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for RegularCostsRibbon.xaml
    /// </summary>
    public partial class RegularCostsRibbon:UserControl
    {
        private List<IButton> _unlockButtonList;

        /// <summary>
        /// Konstrukter
        /// </summary>
        public RegularCostsRibbon()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the named buttons exist only once the XAML
            // has loaded; this list holds four buttons and has no copy button.
            _unlockButtonList = new List<IButton> { NewButton, EditButton, DeleteButton, ResetButton};
           
        }

        /// <summary>
        /// Translate controls
        /// </summary>
        /// <param name="dataCollection">Datacollection</param>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipRegularCostsNewButton");

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipRegularCostsEditButton");

            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipRegularCostsDeleteButton");



            // The labels are filled by handing TranslateLabel the control and a key, rather than
            // by assigning Text directly as is done for the buttons above.
            controlTranslator.TranslateLabel(LabelMonth, "FormMonth");
            controlTranslator.TranslateLabel(LabelYear, "FormYear");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            controlTranslator.TranslateTextBlock(HandleItemTextBlock, "RegularCosts");
        }

    }
}
