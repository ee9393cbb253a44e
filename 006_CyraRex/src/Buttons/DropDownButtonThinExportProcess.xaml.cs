/*
 * A drop-down export control for a process. After construction, a caller runs Initialize, which
 * sets translated captions and tooltips for the print, PDF, MAPI mail, direct mail and
 * convert-to-letter entries. It also gives the PDF and both mail entries their ExportType and
 * registers the listed entries with RestrictionController under OwnerType.Process and a string
 * key. Finally it lays the four export entries out as full-width, left-aligned rows. Text, Command
 * and ToolTip forward to the inner Button so the control can be handled through IButton.
 */
using IxriNo.Core;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for DropDownButtonThinExportProcess.xaml
    /// </summary>
    public partial class DropDownButtonThinExportProcess : UserControl, IButton
    {
        /// <summary>
        /// The caption lives in the inner Button's content, which must be a Grid whose second child
        /// (index 1) is a TextBlock. If the content is not a Grid, the cast throws; if that child
        /// is not a TextBlock, the as-cast yields null and reading or writing Text throws
        /// NullReferenceException.
        /// </summary>
        public string Text
        {
            get
            {
                return (((Grid)Button.Content).Children[1] as TextBlock).Text;
            }
            set
            {
                (((Grid)Button.Content).Children[1] as TextBlock).Text = value;
            }
        }

        /// <summary>
        /// Stored on the inner Button, not on this UserControl.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return Button.Command;
            }
            set
            {
                Button.Command = value;
            }
        }

        /// <summary>
        /// Hides the inherited FrameworkElement.ToolTip and reads the inner Button's tooltip
        /// instead. The direct cast returns null when no tooltip is set, but throws
        /// InvalidCastException if a non-string object such as a ToolTip control was assigned.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return (string)Button.ToolTip;
            }
            set
            {
                Button.ToolTip = value;
            }
        }

        /// <summary>
        /// Only builds the XAML tree; captions, export types and restriction checks stay unset
        /// until Initialize is called.
        /// </summary>
        public DropDownButtonThinExportProcess()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Translate runs before EnableRestrictionChecks, so by the time each entry is registered
        /// it already has its caption and, for the PDF and mail entries, its ExportType.
        /// </summary>
        public void Initialize()
        {
            Translate();
            EnableRestrictionChecks();
            // Stretch makes each of the four export entries as wide as the drop-down, and left
            // content alignment keeps their labels flush at one edge instead of centred, whatever
            // their text length.
            ButtonExportPrint.Button.HorizontalAlignment = HorizontalAlignment.Stretch;
            ButtonExportPdf.Button.HorizontalAlignment = HorizontalAlignment.Stretch;
            ButtonExportEmailMapi.Button.HorizontalAlignment = HorizontalAlignment.Stretch;
            ButtonExportEmailDirect.Button.HorizontalAlignment = HorizontalAlignment.Stretch;
            ButtonExportPrint.Button.HorizontalContentAlignment = HorizontalAlignment.Left;
            ButtonExportPdf.Button.HorizontalContentAlignment = HorizontalAlignment.Left;
            ButtonExportEmailMapi.Button.HorizontalContentAlignment = HorizontalAlignment.Left;
            ButtonExportEmailDirect.Button.HorizontalContentAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Each lookup is done by a code string. TranslateButton takes a caption code and a tooltip
        /// code together, while the other calls set Text and the tooltip separately.
        /// </summary>
        private void Translate()
        {
            // One translator, obtained for DataCollection.CurrentInstance, serves every lookup
            // below.
            ControlTranslator controlTranlate = ControlTranslator.Instance(DataCollection.CurrentInstance);
            this.Text = controlTranlate.TranslateCode("ButtonExport");

            // The PDF entry is translated first and then bound to ExportType.Pdf; the two mail
            // entries further down follow the same translate-then-Initialize order.
            controlTranlate.TranslateButton(this.ButtonExportPdf, "ButtonExportProcessPdf", "TooltipProcessButtonExportPdf");
            this.ButtonExportPdf.Initialize(ExportType.Pdf);

            // The print entry gets no ExportType. After TranslateButton, its Text is assigned
            // again from a different code, which replaces any text TranslateButton set, and its
            // tooltip is translated again as well.
            controlTranlate.TranslateButton(this.ButtonExportPrint, "ButtonExportProcessPrint", "TooltipProcessButtonExportPrint");
            this.ButtonExportPrint.Text = controlTranlate.TranslateCode("RibbonLargePrint");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint, "ToolTipProcessExportPrintButton");

            // Each print sub-entry gets a caption and then a tooltip. The summarized and
            // grouped-by-trade entries reuse the packing-list tooltip code, and the
            // grouped-by-subgroup-and-trade entry receives a caption only.
            this.ButtonExportPrint.ExportPrintProcessButton.Text = controlTranlate.TranslateCode("RibbonLargeProcessObject");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintProcessButton, "ToolTipProcessPrintProcessButton");
            this.ButtonExportPrint.ExportPrintProcessWithoutAttachmentsButton.Text = controlTranlate.TranslateCode("RibbonProcessPrintWithoutAttachments");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintProcessWithoutAttachmentsButton, "ToolTipProcessPrintProcessWithoutAttachmentsButton");
            this.ButtonExportPrint.ExportPrintNonGroupedPackingListButton.Text = controlTranlate.TranslateCode("RibbonLargePackingList");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintNonGroupedPackingListButton, "ToolTipProcessPrintNonGroupedPackingListButton");
            this.ButtonExportPrint.ExportPrintPackingListButton.Text = controlTranlate.TranslateCode("RibbonLargeGroupedPackingList");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintPackingListButton, "ToolTipProcessPrintPackingListButton");
            this.ButtonExportPrint.ExportPrintSummarizedPackingListButton.Text = controlTranlate.TranslateCode("RibbonLargeSummarizedPackingList");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintSummarizedPackingListButton, "ToolTipProcessPrintPackingListButton");
            this.ButtonExportPrint.ExportPrintGroupedBySubGroupAndTradePackingListButton.Text = controlTranlate.TranslateCode("RibbonLargeGroupedBySubGroupAndTradePackingList");
            this.ButtonExportPrint.ExportPrintGroupedByTradePackingListButton.Text = controlTranlate.TranslateCode("RibbonLargeGroupedByTradePackingList");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintGroupedByTradePackingListButton, "ToolTipProcessPrintPackingListButton");
            this.ButtonExportPrint.ExportPrintRapportButton.Text = controlTranlate.TranslateCode("RibbonLargeRapport");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintRapportButton, "ToolTipProcessPrintRapportButton");
            this.ButtonExportPrint.ExportPrintDeviceChecksButton.Text = controlTranlate.TranslateCode("RibbonLargeDeviceChecks");
            controlTranlate.TranslateToolTipOfButton(this.ButtonExportPrint.ExportPrintDeviceChecksButton, "ToolTipProcessPrintDeviceChecksButton");

            // The MAPI and direct mail entries are bound to ExportType.Mail_Mapi and
            // ExportType.Mail_Direct after their translation.
            controlTranlate.TranslateButton(this.ButtonExportEmailMapi, "RibbonExportMapi", "ToolTipExportMapi");
            this.ButtonExportEmailMapi.Initialize(ExportType.Mail_Mapi);
            controlTranlate.TranslateButton(this.ButtonExportEmailDirect, "RibbonExportDirectMail", "ToolTipExportDirectMail");
            this.ButtonExportEmailDirect.Initialize(ExportType.Mail_Direct);
            // Convert-to-letter only gets a caption and a tooltip here; no ExportType is set for
            // it.
            this.ButtonConvertToLetter.Text = controlTranlate.TranslateCode("RibbonLargeLetter");
            controlTranlate.TranslateToolTipOfButton(this.ButtonConvertToLetter, "ToolTipProcessConvertToLetterButton");
        }

        /// <summary>
        /// Registers controls with RestrictionController, each under OwnerType.Process and a string
        /// key. The key string is what identifies the control there, not its member name, so
        /// renaming a member leaves the key unchanged, while editing a key changes what is
        /// registered. This method is public and is also called from Initialize.
        /// </summary>
        public void EnableRestrictionChecks()
        {
            // Registers the print entry and seven of its sub-entries. The
            // grouped-by-subgroup-and-trade and device-checks sub-entries that Translate captions
            // are not registered here.
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint, OwnerType.Process, "ButtonExportPrint");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint.ExportPrintProcessButton, OwnerType.Process, "ExportPrintProcess");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint.ExportPrintProcessWithoutAttachmentsButton, OwnerType.Process, "ExportPrintProcessWithoutAttachments");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint.ExportPrintNonGroupedPackingListButton, OwnerType.Process, "ExportPrintNonGroupedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint.ExportPrintPackingListButton, OwnerType.Process, "ExportPrintPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint.ExportPrintSummarizedPackingListButton, OwnerType.Process, "ExportPrintSummarizedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint.ExportPrintGroupedByTradePackingListButton, OwnerType.Process, "ExportPrintGroupedByTradePackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPrint.ExportPrintRapportButton, OwnerType.Process, "ExportPrintRapport");

            // Registers the PDF entry and its seven sub-entries, all with keys prefixed ExportPdf.
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf, OwnerType.Process, "ButtonExportPdf");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf.ExportPdfProcessButton, OwnerType.Process, "ExportPdfProcess");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf.ExportPdfProcessWithoutAttachmentsButton, OwnerType.Process, "ExportPdfProcessWithoutAttachments");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf.ExportPdfNonGroupedPackingListButton, OwnerType.Process, "ExportPdfNonGroupedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf.ExportPdfPackingListButton, OwnerType.Process, "ExportPdfPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf.ExportPdfSummarizedPackingListButton, OwnerType.Process, "ExportPdfSummarizedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf.ExportPdfGroupedByTradePackingListButton, OwnerType.Process, "ExportPdfGroupedByTradePackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportPdf.ExportPdfRapportButton, OwnerType.Process, "ExportPdfRapport");

            // The mail entries expose the same ExportPdf-named sub-entries as the PDF entry, but
            // their keys use ExportEmailMapi or ExportEmailDirect prefixes. Their parent entries
            // are keyed ButtonExportPdfMapi and ButtonExportPdfDirectMail.
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi, OwnerType.Process, "ButtonExportPdfMapi");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi.ExportPdfProcessButton, OwnerType.Process, "ExportEmailMapiProcess");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi.ExportPdfProcessWithoutAttachmentsButton, OwnerType.Process, "ExportEmailMapiProcessWithoutAttachments");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi.ExportPdfNonGroupedPackingListButton, OwnerType.Process, "ExportEmailMapiNonGroupedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi.ExportPdfPackingListButton, OwnerType.Process, "ExportEmailMapiPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi.ExportPdfSummarizedPackingListButton, OwnerType.Process, "ExportEmailMapiSummarizedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi.ExportPdfGroupedByTradePackingListButton, OwnerType.Process, "ExportEmailMapiGroupedByTradePackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailMapi.ExportPdfRapportButton, OwnerType.Process, "ExportEmailMapiRapport");

            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect, OwnerType.Process, "ButtonExportPdfDirectMail");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect.ExportPdfProcessButton, OwnerType.Process, "ExportEmailDirectProcess");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect.ExportPdfProcessWithoutAttachmentsButton, OwnerType.Process, "ExportEmailDirectProcessWithoutAttachments");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect.ExportPdfNonGroupedPackingListButton, OwnerType.Process, "ExportEmailDirectNonGroupedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect.ExportPdfPackingListButton, OwnerType.Process, "ExportEmailDirectPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect.ExportPdfSummarizedPackingListButton, OwnerType.Process, "ExportEmailDirectSummarizedPackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect.ExportPdfGroupedByTradePackingListButton, OwnerType.Process, "ExportEmailDirectGroupedByTradePackingList");
            RestrictionController.EnableRestrictionChecks(this.ButtonExportEmailDirect.ExportPdfRapportButton, OwnerType.Process, "ExportEmailDirectRapport");

            // Convert-to-letter is registered as a single control, with no sub-entries.
            RestrictionController.EnableRestrictionChecks(this.ButtonConvertToLetter, OwnerType.Process, "ButtonConvertToLetter");
        }
    }
}
