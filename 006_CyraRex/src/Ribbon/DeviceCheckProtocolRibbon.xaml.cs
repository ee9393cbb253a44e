/*
 * Code-behind for the device check protocol ribbon. The constructor builds the XAML controls,
 * collects the Edit, Print, PDF, Import and Reset buttons into a private list and caps the limit
 * field's length. TranslateControls then sets captions and tooltips from protocol-related
 * translation codes. It depends on the controls that InitializeComponent creates, so it must be
 * called after construction.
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
	/// Interaction logic for DeviceCheckProcolRibbon.xaml
	/// </summary>
	public partial class DeviceCheckProcolRibbon : UserControl
    {
        #region Fields (1)
        /// <summary>
        /// Holds five buttons in insertion order: Edit, ExportPrint, ExportPDF, Import, Reset.
        /// </summary>
        private List<IButton> _unlockButtonList;
        #endregion Fields
        #region Methods (2)
        public DeviceCheckProcolRibbon()
        {
            //This call is required by the IDesigner Designer
            InitializeComponent();

            // The list is built only after InitializeComponent has created the named buttons.
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(ExportPrintButton);
            _unlockButtonList.Add(ExportPDFButton);
            _unlockButtonList.Add(ButtonImport);
            _unlockButtonList.Add(ResetButton);
            // Limits the limit control's MaxLength to 6, matching the article ribbon.
            NumericUpDownLimit.MaxLength = 6;
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialized before the translator instance is fetched, so every lookup
            // below follows it.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipDeviceCheckProtocolEditButton");

            // The print and PDF export buttons take their captions from ButtonPrint and ButtonPdf,
            // with protocol-specific tooltip keys.
            ExportPrintButton.Text = controlTranslator.TranslateCode("ButtonPrint");
            controlTranslator.TranslateToolTipOfButton(ExportPrintButton, "ToolTipExportPrintDeviceCheckProtcolButton");

            ExportPDFButton.Text = controlTranslator.TranslateCode("ButtonPdf");
            controlTranslator.TranslateToolTipOfButton(ExportPDFButton, "ToolTipExportPdfDeviceCheckProtocolButton");

            // ButtonImport receives only a caption; no tooltip is set for it in this method.
            ButtonImport.Text = controlTranslator.TranslateCode("Import");

            TextBoxSearchUserControl.TranslateControls(dataCollection);
            // Written after the child's TranslateControls call, so this protocol-specific tooltip
            // is the final value set here.
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipDeviceCheckProtocolFilterTextBox");

            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The limit field and the group heading are translated last, after the filter buttons.
            NumericUpDownLimit.ToolTip = controlTranslator.TranslateCode("ToolTipLimit");
            controlTranslator.TranslateTextBlock(this.HandleItemTextBlock, "RibbonHandleDeviceCheckProtocol");
        }
        #endregion Methods
    }
}
