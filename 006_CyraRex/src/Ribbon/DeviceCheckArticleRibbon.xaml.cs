/*
 * Code-behind for the device check article ribbon. The constructor builds the XAML controls,
 * gathers New, Edit and Reset into a private list and sets a length cap on the limit field.
 * TranslateControls then fills captions and tooltips from translation codes. It must run after
 * construction, because it uses the named controls that InitializeComponent creates.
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
	/// Interaction logic for DeviceCheckArticleRibbon.xaml
	/// </summary>
	public partial class DeviceCheckArticleRibbon : UserControl
    {
        #region Fields (1)
        /// <summary>
        /// Holds three buttons in insertion order: New, Edit, Reset.
        /// </summary>
        private List<IButton> _unlockButtonList;
        #endregion Fields
        #region Methods (2)
        public DeviceCheckArticleRibbon()
        {
            //This call is required by the IDesigner Designer
            InitializeComponent();

            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(ResetButton);
            // Caps the limit control's MaxLength at 6 characters; the protocol ribbon sets the
            // same value.
            NumericUpDownLimit.MaxLength = 6;
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            // The New button here uses the new-device-check-protocol caption and tooltip keys, not
            // a generic ribbon caption.
            NewButton.Text = controlTranslator.TranslateCode("ButtonNewDeviceCheckProtocol");
            controlTranslator.TranslateToolTipOfButton(NewButton, "ToolTipDeviceCheckProtocolNewButton");

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            // Edit, the search box and the group heading use article keys.
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipArticleEditButton");

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // This tooltip is set after the child's TranslateControls call, so it is the last
            // value this method writes to the search box.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipArticleFilterTextBox");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleArticle");
            // The limit field gets the same ToolTipLimit text as on the protocol ribbon.
            NumericUpDownLimit.ToolTip = controlTranslator.TranslateCode("ToolTipLimit");
        }
        #endregion Methods
    }
}
