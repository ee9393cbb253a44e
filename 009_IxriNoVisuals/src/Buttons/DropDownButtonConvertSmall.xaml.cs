/*
 * Shows a drop-down button whose header caption and menu entry captions are filled in from a
 * translator, while the IButton members pass straight through to the inner button or to the
 * control itself. The constructor builds the named entries from markup, and TranslateControls must
 * run after it. The header caption lives in the second child of the grid that forms the button's
 * content, so the markup must keep that shape for Text to work.
 */
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class DropDownButtonConvertSmall : UserControl, IButton
    {
        public DropDownButtonConvertSmall()
        {
            // Creates the inner button and every ConvertTo entry used below; before this call
            // those fields are null.
            InitializeComponent();
        }

        /// <summary>
        /// Looks up one translation code per caption and assigns the result, so calling it again
        /// relabels the whole menu. The translator is used without a null check.
        /// </summary>
        public void TranslateControls(ControlTranslator controlTranslator)
        {
            // Goes through the Text property, which casts the button content to a grid and takes
            // its second child, so changing that content in markup breaks this line.
            Text = controlTranslator.TranslateCode("RibbonLargeProcess");
            ConvertToOffer.Text = controlTranslator.TranslateCode("Offer");
            ConvertToConfirmation.Text = controlTranslator.TranslateCode("Confirmation");
            ConvertToFullInvoice.Text = controlTranslator.TranslateCode("FullInvoice");
            ConvertToPartialInvoice.Text = controlTranslator.TranslateCode("PartialInvoice");
            ConvertToPartialRuntimeInvoice.Text = controlTranslator.TranslateCode("PartialRuntimeInvoice");
            ConvertToDownPaymentInvoice.Text = controlTranslator.TranslateCode("DownPaymentInvoice");
            ConvertToProgressBillingInvoice.Text = controlTranslator.TranslateCode("ProgressBillingInvoice");
            ConvertToFullDeliveryNote.Text = controlTranslator.TranslateCode("FullDeliveryNote");
            ConvertToPartialDeliveryNote.Text = controlTranslator.TranslateCode("PartialDeliveryNote");
            ConvertToReminder.Text = controlTranslator.TranslateCode("Reminder");
            ConvertToProformaInvoice.Text = controlTranslator.TranslateCode("ProformaInvoice");
            // The credit note entries use codes with a Ribbon prefix rather than their own names.
            ConvertToCreditNote.Text = controlTranslator.TranslateCode("RibbonCreditNote");
            ConvertToConfigurableCreditNote.Text = controlTranslator.TranslateCode("RibbonConfigurableCreditNote");
            ConvertToPartialRuntimeCreditNote.Text = controlTranslator.TranslateCode("RibbonPartialRuntimeCreditNote");
            // The code here is spelled "ReLi", which differs in case from the control name.
            ConvertToReli.Text = controlTranslator.TranslateCode("ReLi");

            ConvertToInquiry.Text = controlTranslator.TranslateCode("Inquiry");
            ConvertToOrder.Text = controlTranslator.TranslateCode("Order");
            ConvertToFullIncomingInvoice.Text = controlTranslator.TranslateCode("FullIncomingInvoice");
            ConvertToPartialIncomingInvoice.Text = controlTranslator.TranslateCode("PartialIncomingInvoice");
            ConvertToDownPaymentIncomingInvoice.Text = controlTranslator.TranslateCode("DownPaymentIncomingInvoice");
            ConvertToReceiptNote.Text = controlTranslator.TranslateCode("ReceiptNote");
            ConvertToReturnDelivery.Text = controlTranslator.TranslateCode("ReturnDelivery");
            // This entry's code has a Button prefix and does not follow the ConvertTo naming.
            ConvertServiceToOrder.Text = controlTranslator.TranslateCode("ButtonServiceToOrder");


            // The letter and incoming credit note codes also carry the Ribbon prefix.
            ConvertToLetter.Text = controlTranslator.TranslateCode("RibbonLargeLetter");
            ConvertToIncomingCreditNote.Text = controlTranslator.TranslateCode("RibbonIncomingCreditNote");
            ConvertToConfigurableIncomingCreditNote.Text = controlTranslator.TranslateCode("RibbonConfigurableIncomingCreditNote");
        }

        #region public properties
        /// <summary>
        /// Text in button
        /// </summary>
        public string Text { get => ((TextBlock)((Grid)Button.Content).Children[1]).Text; set => ((TextBlock)((Grid)Button.Content).Children[1]).Text = value; }

        /// <summary>
        /// Execute command control.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Tooltip property
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// 'Enables' part of ibutton, direct transferd to enabled
        /// </summary>
        bool IButton.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }

        /// <summary>
        /// 'Opacity' part of ibutton, direct transferd to opacity
        /// </summary>
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
        #endregion
    }
}
