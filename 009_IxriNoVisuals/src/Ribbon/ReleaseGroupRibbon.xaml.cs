/*
 * Localizes the release-group ribbon. The constructor builds the XAML elements and gathers New,
 * Edit, Delete and Reset into a list. TranslateControls initializes culture from a DataCollection,
 * then sets the button captions, the search control's texts and the header, with no tooltips.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for ReleaseGroupRibbon.xaml
    /// </summary>
    public partial class ReleaseGroupRibbon : UserControl
    {
        // List with all buttons
        private List<IButton> _unlockButtonList;

        public ReleaseGroupRibbon()
        {
            // Creates the named XAML buttons, which must exist before they are added to the list.
            InitializeComponent();

            _unlockButtonList = new List<IButton>();

            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(ResetButton);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");

            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");

            // Null is passed as the second argument, and no ribbon-specific tooltip is put on the
            // search TextBox afterwards.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            
            // The header takes the ReleaseGroup code through the translator's text-block helper.
            translator.TranslateTextBlock(HandleItemTextBlock, "ReleaseGroup");
        }
    }
}
