#pragma warning disable CS1591
#pragma warning disable IDE0014
#pragma warning disable IDE0045
#pragma warning disable IDE0090
#pragma warning disable IDE0057
#pragma warning disable IDE0028
#pragma warning disable IDE0008
#pragma warning disable IDE0004
#pragma warning disable IDE0047
#pragma warning disable IDE1006

using System;
using System.Windows;

using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;

namespace CyraRex.Buttons
{
    public partial class DropDownButtonThinExportPdfProcess : System.Windows.Controls.UserControl, IxriNo.Visuals.Buttons.IButton, System.Windows.Markup.IComponentConnector
    {
        public IxriNo.DataWarehouse.Models.Enum.ExportType ExportType { get; private set; }
        public DropDownButtonThinExportPdfProcess()
        {
            this.InitializeComponent();
        }

        public void Initialize(IxriNo.DataWarehouse.Models.Enum.ExportType exportType)
        {
            this.ExportType = exportType;
            this.Render(exportType);
            this.Translate(exportType);
        }

        private void Render(IxriNo.DataWarehouse.Models.Enum.ExportType exportType)
        {
            if (exportType == IxriNo.DataWarehouse.Models.Enum.ExportType.Mail_Mapi
                || exportType == IxriNo.DataWarehouse.Models.Enum.ExportType.Mail_Direct)
            {
                ((System.Windows.Controls.Image)((System.Windows.Controls.Grid)Button.Content)
                .Children[0]).Visibility = System.Windows.Visibility.Collapsed;
                ((System.Windows.Controls.Image)((System.Windows.Controls.Grid)Button.Content)
                .Children[1]).Visibility = System.Windows.Visibility.Visible;
                ExportPdfDeviceChecksButton.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Translate(IxriNo.DataWarehouse.Models.Enum.ExportType exportType)
        {
            var translator = ControlTranslator.Instance(IxriNo.DataWarehouse.DataCollection.CurrentInstance);

            string addition = "";
            if (exportType == IxriNo.DataWarehouse.Models.Enum.ExportType.Mail_Direct)
            {
                addition = translator.TranslateCode("ContextMenuDirectMailAddition");
            }
            else if (exportType == IxriNo.DataWarehouse.Models.Enum.ExportType.Mail_Mapi)
            {
                addition = translator.TranslateCode("ContextMenuMapiAddition");
            }

            //Process
            ExportPdfProcessButton.Text = translator.TranslateCode("RibbonLargeProcessObject");
            translator.TranslateToolTipOfButton(ExportPdfProcessButton, "ToolTipProcessPDFProcessButton");
            ExportPdfProcessButton.ToolTip += addition;

            ExportPdfProcessWithoutAttachmentsButton.Text = translator.TranslateCode("RibbonProcessPDFWithoutAttachments");
            translator.TranslateToolTipOfButton(ExportPdfProcessWithoutAttachmentsButton, "ToolTipProcessPDFProcessWithoutAttachmentsButton");
            ExportPdfProcessWithoutAttachmentsButton.ToolTip += addition;

            ExportPdfNonGroupedPackingListButton.Text = translator.TranslateCode("RibbonLargePackingList");
            translator.TranslateToolTipOfButton(ExportPdfNonGroupedPackingListButton, "ToolTipProcessPDFNonGroupedPackingListButton");
            ExportPdfNonGroupedPackingListButton.ToolTip += addition;

            ExportPdfPackingListButton.Text = translator.TranslateCode("RibbonLargeGroupedPackingList");
            translator.TranslateToolTipOfButton(ExportPdfPackingListButton, "ToolTipProcessPDFPackingListButton");
            ExportPdfPackingListButton.ToolTip += addition;

            ExportPdfSummarizedPackingListButton.Text = translator.TranslateCode("RibbonLargeSummarizedPackingList");
            translator.TranslateToolTipOfButton(ExportPdfSummarizedPackingListButton, "ToolTipProcessPDFPackingListButton");
            ExportPdfSummarizedPackingListButton.ToolTip += addition;

            //Packing lists
            ExportPdfGroupedBySubGroupAndTradePackingListButton.Text = translator.TranslateCode("RibbonLargeGroupedBySubGroupAndTradePackingList");
            ExportPdfGroupedByTradePackingListButton.Text = translator.TranslateCode("RibbonLargeGroupedByTradePackingList");
            translator.TranslateToolTipOfButton(ExportPdfGroupedByTradePackingListButton, "ToolTipProcessPDFPackingListButton");
            ExportPdfGroupedByTradePackingListButton.ToolTip += addition;

            //Rapport
            ExportPdfRapportButton.Text = translator.TranslateCode("RibbonLargeRapport");
            translator.TranslateToolTipOfButton(ExportPdfRapportButton, "ToolTipProcessPDFRapportButton");
            ExportPdfRapportButton.ToolTip += addition;

            //Device checks
            ExportPdfDeviceChecksButton.Text = translator.TranslateCode("RibbonLargeDeviceChecks");
            translator.TranslateToolTipOfButton(ExportPdfDeviceChecksButton, "ToolTipProcessPrintDeviceChecksButton");
            ExportPdfDeviceChecksButton.ToolTip += addition;
        }


        public string Text
        { 
            get 
            {
                return ((System.Windows.Controls.TextBlock)((System.Windows.Controls.Grid)Button.Content).Children[2]).Text;
            } 
            set 
            {
                ((System.Windows.Controls.TextBlock)((System.Windows.Controls.Grid)Button.Content).Children[2]).Text = value;
            } 
        }
        public System.Windows.Input.ICommand Command
        {
            get
            {
                return this.Button.Command;
            }
            set
            {
                this.Button.Command = value;
            }
        }
        public string ToolTip
        {
            get
            {
                return (string)this.Button.ToolTip;
            }
            set
            {
                this.Button.ToolTip = value;
            }
        }


        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        bool IxriNo.Visuals.Buttons.IButton.IsEnabled
        {
            get => this.IsEnabled;
            set
            {
                this.IsEnabled = value;
            }
        }
        double IxriNo.Visuals.Buttons.IButton.Opacity
        { get { return this.Opacity; } set { this.Opacity = value; } }
    }
}
