/*
 * Wires the process window's conversion commands (offer, confirmation, the invoice and credit note
 * variants, delivery notes, incoming documents and others) to the shared ProcessCommands logic.
 * Each CanExecute handler hands the window, the event args and the window's _process, passed
 * through SingleObjectToList, to the matching ProcessCommands check, so the enabled state of every
 * conversion is decided there and not in this window. Each Executed handler does not convert
 * directly. It stores the ProcessCommands call as a lambda in _onClosedCallback and then closes
 * the window. All handlers share the _onClosedCallback field and the _process field, and a later
 * Executed handler overwrites any callback stored earlier.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Models;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Binding = System.Windows.Data.Binding;
using RenreTra.TransferModels;
using Microsoft.Extensions.DependencyInjection;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;


/// <summary>
/// Verwaltet den Prozess (bestehend aus CreateInquiry, CreateOffer, CreateOrder, CreateInvoice, etc) und sorgt für dessen Speicherung,
/// setzt diese final ab und verwaltet die Umwandlung in weitere Dokumente.
/// </summary>
namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Process>, IStorableHandlerUserControl<Process>, IStorableHandlerUserControl, IWindow, ICommandPostProcessor
    {
        #region --> CommandTest <--
        #region --> CanConvert <--

        #region --> Offer <--

        /// <summary>
        /// CanExecute handler for the offer conversion. It never writes e.CanExecute itself, so
        /// whether the command is enabled depends entirely on ConvertToOffer_CanExecute. If that
        /// method leaves the flag untouched, WPF treats the command as disabled. The sender is
        /// ignored and the window is passed instead.
        /// </summary>
        private void CanConvertToOffer(object sender, CanExecuteRoutedEventArgs e)
        {
            // The ProcessCommands checks take a list, so the one process shown in this window goes
            // through SingleObjectToList. WPF reruns this handler whenever it requeries commands,
            // so the result follows the current value of _process.
            ProcessCommands.ConvertToOffer_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Confirmation <--

        /// <summary>
        /// Same delegation as the offer check, but for order confirmations.
        /// </summary>
        private void CanConvertToConfirmation(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToConfirmation_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Invoice <--

        /// <summary>
        /// The invoice variants below each call their own ProcessCommands check. For example, a
        /// full invoice and a partial invoice can be enabled independently of each other for the
        /// same process.
        /// </summary>
        private void CanConvertToInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToFullInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        /// <summary>
        /// Decides whether a partial invoice can be created from this process.
        /// </summary>
        private void CanConvertToPartialInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        /// <summary>
        /// Decides whether a progress billing invoice can be created. Only the ProcessCommands
        /// method differs from the neighbouring handlers.
        /// </summary>
        private void CanConvertToProgressBillingInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToProgressBillingInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToPartialRuntimeInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialRuntimeInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToProformaInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToProformaInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        /// <summary>
        /// The fully qualified CanExecuteRoutedEventArgs here is the same type the other handlers
        /// use through the System.Windows.Input import.
        /// </summary>
        private void CanConvertToDownPaymentInvoice(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToDownPaymentInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> CreditNote <--

        /// <summary>
        /// Credit note checks follow the same pattern, with the standard, configurable and partial
        /// runtime variants each checked separately.
        /// </summary>
        private void CanConvertToCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToCreditNote_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToConfigurableCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToConfigurableCreditNote_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToPartialRuntimeCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialRuntimeCreditNote_CanExecute(this, e, _process.SingleObjectToList());
        }


        #endregion

        #region --> DeliveryNote <--

        /// <summary>
        /// Delivery note checks separate a full delivery note from a partial one.
        /// </summary>
        private void CanConvertToFullDeliveryNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToFullDeliveryNote_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToPartialDeliveryNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialDeliveryNote_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Reli <--

        /// <summary>
        /// Delegates the ReLi conversion check unchanged.
        /// </summary>
        private void CanConvertToReLi(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReLi_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Reminder <--

        /// <summary>
        /// Decides whether a reminder can be created for this process.
        /// </summary>
        private void CanConvertToReminder(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReminder_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Inquiry <--

        private void CanConvertToInquiry(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToInquiry_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Order <--

        private void CanConvertToOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToOrder_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> IncomingInvoice <--
        /// <summary>
        /// The incoming invoice checks mirror the outgoing invoice ones: full, partial and down
        /// payment.
        /// </summary>
        private void CanConvertToFullIncomingInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToFullIncomingInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToPartialIncomingInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialIncomingInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToDownPaymentIncomingInvoice(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToDownPaymentIncomingInvoice_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> IncomingCreditNote <--

        /// <summary>
        /// Incoming credit note checks, with a standard and a configurable variant.
        /// </summary>
        private void CanConvertToIncomingCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToIncomingCreditNote_CanExecute(this, e, _process.SingleObjectToList());
        }

        private void CanConvertToConfigurableIncomingCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToConfigurableIncomingCreditNote_CanExecute(this, e, _process.SingleObjectToList());
        }


        #endregion

        #region --> ReceiptNote <--

        private void CanConvertToReceiptNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReceiptNote_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> ReturnDelivery <--

        /// <summary>
        /// Return delivery check. This one has a CanExecute handler but no Executed handler in this
        /// section.
        /// </summary>
        private void CanConvertToReturnDelivery(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReturnDelivery_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Other <--

        /// <summary>
        /// Checks whether a selling process can be converted to an installation.
        /// </summary>
        private void CanConvertSellingToInstallation(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertSellingToInstallation_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        #region --> Other <--

        /// <summary>
        /// Checks whether a service process can be converted to an order.
        /// </summary>
        private void CanConvertServiceToOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertServiceToOrder_CanExecute(this, e, _process.SingleObjectToList());
        }

        #endregion

        /// <summary>
        /// Checks whether a letter can be created. Only the ProcessCommands method differs from the
        /// handlers above.
        /// </summary>
        private void CanConvertToLetter(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToLetter_CanExecute(this, e, _process.SingleObjectToList());


        }

        /// <summary>
        /// Checks whether a revision of this process can be created.
        /// </summary>
        private void CanCreateRevision(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.CreateRevision_CanExecute(this, e, _process.SingleObjectToList());
        }
        #endregion

        #region --> GestureCommandExecuted <--

        /// <summary>
        /// Executed handler for the offer conversion. The conversion is not run here. The call is
        /// stored in _onClosedCallback, and the window then closes itself. Nothing in this handler
        /// invokes the stored lambda.
        /// </summary>
        private void CommandConvertToOfferExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The lambda captures this and e, so _process and Application.Current.MainWindow
                // are read when the lambda runs, not when it is assigned. If _process is replaced
                // before then, the newer process is converted. MainWindow is passed as the owner
                // window because this window will already be closing.
                _onClosedCallback = () => ProcessCommands.ConvertToOffer_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                // The callback is assigned before Close. Close raises the Closing and Closed
                // events synchronously, so any handler that reads _onClosedCallback during them
                // sees the new value. If a Closing handler cancels the close, the callback stays
                // stored until it is overwritten.
                Close();
            }
            catch (Exception ex)
            {
                // The catch only covers the assignment and Close. An exception thrown later by the
                // conversion itself, when the stored lambda runs, is not caught here. Errors here
                // are logged and swallowed, so the command returns normally.
                ex.Log();
            }
        }

        /// <summary>
        /// Confirmation conversion, deferred in the same way as the offer.
        /// </summary>
        private void CommandConvertToConfirmationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Overwrites any callback stored earlier, so only the most recently chosen
                // conversion is pending at a time.
                _onClosedCallback = () => ProcessCommands.ConvertToConfirmation_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region --> Invoice <--

        /// <summary>
        /// Full invoice conversion, deferred until the window closes.
        /// </summary>
        private void CommandConvertToFullInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToFullInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Partial invoice conversion. Only the ProcessCommands method inside the stored lambda
        /// differs from the full invoice handler.
        /// </summary>
        private void CommandConvertToPartialInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToPartialInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Progress billing invoice conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToProgressBillingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToProgressBillingInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Partial runtime invoice conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToPartialRuntimeInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToPartialRuntimeInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Proforma invoice conversion. It uses the same store-then-close order as the other
        /// handlers.
        /// </summary>
        private void CommandConvertToProformaInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToProformaInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Down payment invoice conversion, deferred until the window closes.
        /// </summary>
        private void CommandConvertToDownPaymentInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToDownPaymentInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Credit Note <--

        /// <summary>
        /// Credit note conversion. The stored lambda receives the event args e, so ProcessCommands
        /// can still read the command parameter when the lambda runs later.
        /// </summary>
        private void CommandConvertToCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToCreditNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Configurable credit note conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToConfigurableCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToConfigurableCreditNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Partial runtime credit note conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToPartialRuntimeCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToPartialRuntimeCreditNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Delivery Note <--

        /// <summary>
        /// Full delivery note conversion, deferred until the window closes.
        /// </summary>
        private void CommandConvertToFullDeliveryNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToFullDeliveryNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Partial delivery note conversion. Like every Executed handler here, it closes the window
        /// even though the conversion has not run yet.
        /// </summary>
        private void CommandConvertToPartialDeliveryNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToPartialDeliveryNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Reli <--

        /// <summary>
        /// ReLi conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToReLiExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToReLi_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Reminder <--

        /// <summary>
        /// Reminder conversion. The blank line after Close does not change the flow, which is the
        /// same store-then-close order.
        /// </summary>
        private void CommandConvertToReminderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToReminder_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Inquiry <--

        /// <summary>
        /// Inquiry conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToInquiryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToInquiry_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Order <--

        /// <summary>
        /// Order conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToOrderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToOrder_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Incoming Invoice <--
        /// <summary>
        /// Full incoming invoice conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToFullIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToFullIncomingInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Partial incoming invoice conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToPartialIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToPartialIncomingInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Down payment incoming invoice conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToDownPaymentIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToDownPaymentIncomingInvoice_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region --> Incoming Credit Note <--

        /// <summary>
        /// Incoming credit note conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToIncomingCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToIncomingCreditNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Configurable incoming credit note conversion, deferred through _onClosedCallback.
        /// </summary>
        private void CommandConvertToConfigurableIncomingCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () => ProcessCommands.ConvertToConfigurableIncomingCreditNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        #endregion

        #region --> Receipt Note <--

        /// <summary>
        /// Receipt note conversion, the last deferred handler. It follows the same capture, store
        /// and close order.
        /// </summary>
        private void CommandConvertToReceiptNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // As in every handler here, _process and MainWindow are read only when this stored
                // call finally runs.
                _onClosedCallback = () => ProcessCommands.ConvertToReceiptNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                Close();
            }
            catch (Exception ex)
            {
                // Logs a failure from the assignment or Close without rethrowing it.
                ex.Log();
            }
        }

        #endregion

        #endregion

        #endregion


    }
}
