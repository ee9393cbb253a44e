/*
 * Lets a user choose, for one client, which Smtp entry belongs to each ProcessVariation, using
 * twenty parallel combo boxes. Initialize must run first: it stores the shared DataCollection and
 * the client, then gives every combo box the same name-sorted Smtp list. AugmentForm then
 * preselects each box from the collection's existing SmtpAssignments. Save replaces the client's
 * assignments: it flags the old ones as deleted, hands them to StoringProcessor, drops them from
 * the shared list, and then creates one new assignment per box that has an Smtp selected. Both the
 * in-memory SmtpAssignments list and the StoringProcessor calls are changed by Save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for SmtpAssignmentsUserControl.xaml
    /// </summary>
    public partial class SmtpAssignmentsUserControl : UserControl
    {
        #region Attributes
        /// <summary>
        /// Shared data source holding Smtps and SmtpAssignments; it stays null until Initialize
        /// runs, so calling Save or InitializeComboboxes before that dereferences null.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        #endregion

        #region Properties

        /// <summary>
        /// The client whose assignments are shown and saved, compared with == against each
        /// assignment's Client; while it is null AugmentForm does nothing, but Save still works on
        /// the assignments whose Client equals null.
        /// </summary>
        public Client Client { get; set; } = null;

        #endregion

        #region Construtors
        /// <summary>
        /// InitializeComponent creates the XAML-named combo boxes and labels that every other
        /// method uses, so the control is not usable without it.
        /// </summary>
        public SmtpAssignmentsUserControl()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// The client parameter defaults to null; calling this again replaces the stored collection
        /// and client and rebuilds every combo box's items.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, Client client = null)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            Client = client;
            InitializeComboboxes();
        }

        private void InitializeComboboxes()
        {
            // The sorted result is turned into a list once, so all twenty boxes get the same list
            // object; OrderBy is stable, so Smtps with equal names keep their collection order.
            List<Smtp> smtps = _dataCollection.Smtps.OrderBy(s => s.Name).ToList();

            ComboBoxLetter.SetItems(smtps, true);
            ComboBoxOffer.SetItems(smtps, true);
            ComboBoxConfirmation.SetItems(smtps, true);
            ComboBoxProformaInvoice.SetItems(smtps, true);
            ComboBoxDelivery.SetItems(smtps, true);
            ComboBoxReLi.SetItems(smtps, true);
            ComboBoxInvoice.SetItems(smtps, true);
            ComboBoxReminder.SetItems(smtps, true);
            ComboBoxReminder2.SetItems(smtps, true);
            ComboBoxReminder3.SetItems(smtps, true);
            ComboBoxCreditNote.SetItems(smtps, true);
            ComboBoxInquiry.SetItems(smtps, true);
            ComboBoxOrder.SetItems(smtps, true);
            ComboBoxReceiptNote.SetItems(smtps, true);
            ComboBoxReturn.SetItems(smtps, true);
            ComboBoxIncomingInvoice.SetItems(smtps, true);
            ComboBoxIncomingCreditNote.SetItems(smtps, true);
            ComboBoxCancelledInvoice.SetItems(smtps, true);
            ComboBoxCancelledCreditNote.SetItems(smtps, true);
            ComboBoxCancelledIncomingCreditNote.SetItems(smtps, true);
        }

        public void AugmentForm()
        {
            if (Client != null)
            {
                // For each variation, the first assignment that matches both the client and the
                // variation supplies the selection; if none matches, ?. yields null and the box is
                // left with nothing selected. For example, a client with one Invoice assignment
                // pointing to Smtp A gets A in ComboBoxInvoice, while a client with none gets an
                // empty box.
                ComboBoxLetter.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Letter).FirstOrDefault()?.Smtp;
                ComboBoxOffer.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Offer).FirstOrDefault()?.Smtp;
                ComboBoxConfirmation.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Confirmation).FirstOrDefault()?.Smtp;
                ComboBoxProformaInvoice.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.ProformaInvoice).FirstOrDefault()?.Smtp;
                ComboBoxDelivery.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.DeliveryNote).FirstOrDefault()?.Smtp;
                ComboBoxReLi.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.ReLi).FirstOrDefault()?.Smtp;
                ComboBoxInvoice.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Invoice).FirstOrDefault()?.Smtp;
                ComboBoxReminder.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Reminder).FirstOrDefault()?.Smtp;
                ComboBoxReminder2.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Reminder2).FirstOrDefault()?.Smtp;
                ComboBoxReminder3.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Reminder3).FirstOrDefault()?.Smtp;
                ComboBoxCreditNote.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.CreditNote).FirstOrDefault()?.Smtp;
                ComboBoxInquiry.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Inquiry).FirstOrDefault()?.Smtp;
                ComboBoxOrder.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.Order).FirstOrDefault()?.Smtp;
                ComboBoxReceiptNote.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.ReceiptNote).FirstOrDefault()?.Smtp;
                ComboBoxReturn.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.ReturnDelivery).FirstOrDefault()?.Smtp;
                ComboBoxIncomingInvoice.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.IncomingInvoice).FirstOrDefault()?.Smtp;
                ComboBoxIncomingCreditNote.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.IncomingCreditNote).FirstOrDefault()?.Smtp;
                ComboBoxCancelledInvoice.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.CancelledInvoice).FirstOrDefault()?.Smtp;
                ComboBoxCancelledCreditNote.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.CancelledCreditNote).FirstOrDefault()?.Smtp;
                ComboBoxCancelledIncomingCreditNote.SelectedItem = _dataCollection.SmtpAssignments.Where(s => s.Client == Client && s.ProcessVariation == ProcessVariation.CancelledIncomingCreditNote).FirstOrDefault()?.Smtp;
            }
        }

        /// <summary>
        /// Each label is looked up by a translation key passed to ControlTranslator, and the key
        /// can differ from the control name (LabelConfirmation uses FormOrderConfirmation). A new
        /// variation needs matching entries here, in InitializeComboboxes, in AugmentForm and in
        /// Save.
        /// </summary>
        public void TranslateControls(ControlTranslator controlTranslator)
        {
            // TextBlock
            controlTranslator.TranslateTextBlock(TextBlockGenericNumberHeadlineProcess, "ProcessVariations");

            // Label
            controlTranslator.TranslateLabel(LabelLetter, "FormLetter");
            controlTranslator.TranslateLabel(LabelOffer, "FormOffer");
            controlTranslator.TranslateLabel(LabelConfirmation, "FormOrderConfirmation");
            controlTranslator.TranslateLabel(LabelProformaInvoice, "FormProformaInvoice");
            controlTranslator.TranslateLabel(LabelDelivery, "FormDeliveryNote");
            controlTranslator.TranslateLabel(LabelReLi, "FormReLi");
            controlTranslator.TranslateLabel(LabelInvoice, "FormInvoice");
            controlTranslator.TranslateLabel(LabelReminder, "FormPaymentReminder");
            controlTranslator.TranslateLabel(LabelReminder2, "FormPaymentReminder2");
            controlTranslator.TranslateLabel(LabelReminder3, "FormPaymentReminder3");
            controlTranslator.TranslateLabel(LabelCreditNote, "FormCreditNote");
            controlTranslator.TranslateLabel(LabelInquiry, "FormInquiry");
            controlTranslator.TranslateLabel(LabelOrder, "FormProcessOrder");
            controlTranslator.TranslateLabel(LabelReceiptNote, "FormReceiptNote");
            controlTranslator.TranslateLabel(LabelReturn, "FormReturnDelivery");
            controlTranslator.TranslateLabel(LabelIncomingInvoice, "FormIncomingInvoice");
            controlTranslator.TranslateLabel(LabelIncomingCreditNote, "FormIncomingCreditNote");
            controlTranslator.TranslateLabel(LabelCancelledInvoice, "FormCancelledInvoice");
            controlTranslator.TranslateLabel(LabelCancelledCreditNote, "FormCancelledCreditNote");
            controlTranslator.TranslateLabel(LabelCancelledIncomingCreditNote, "FormCancelledIncomingCreditNote");
        }

        /// <summary>
        /// Speichern
        /// </summary>
        public void Save()
        {
            // The step is complete once every existing assignment of the client has been flagged
            // IsDeleted and HasChanged and passed to StoringProcessor.HandleStorable, one at a
            // time, before any replacement is created.
            foreach (var item in _dataCollection.SmtpAssignments.Where(s => s.Client == Client))
            {
                item.IsDeleted = true;
                item.HasChanged = true;
                DataWarehouse.Controller.StoringProcessor.HandleStorable(item);
            }

            // Removes the client's assignments from memory by taking the set difference with
            // default equality; because Except yields distinct elements, an entry repeated among
            // the remaining assignments survives only once. Clear followed by AddRange keeps the
            // same collection object, so other code that holds a reference to it sees the change.
            List<SmtpAssignment> tempAssignments = _dataCollection.SmtpAssignments.Except(_dataCollection.SmtpAssignments.Where(s => s.Client == Client).ToList()).ToList();
            _dataCollection.SmtpAssignments.Clear();
            _dataCollection.SmtpAssignments.AddRange(tempAssignments);

            // The new assignments are appended in this call order; a box left without a selection
            // creates nothing, so clearing a box in the form removes that variation's assignment
            // for the client.
            SaveComboBoxSmtpAssignment(ComboBoxLetter, ProcessVariation.Letter);
            SaveComboBoxSmtpAssignment(ComboBoxOffer, ProcessVariation.Offer);
            SaveComboBoxSmtpAssignment(ComboBoxConfirmation, ProcessVariation.Confirmation);
            SaveComboBoxSmtpAssignment(ComboBoxProformaInvoice, ProcessVariation.ProformaInvoice);
            SaveComboBoxSmtpAssignment(ComboBoxDelivery, ProcessVariation.DeliveryNote);
            SaveComboBoxSmtpAssignment(ComboBoxReLi, ProcessVariation.ReLi);
            SaveComboBoxSmtpAssignment(ComboBoxInvoice, ProcessVariation.Invoice);
            SaveComboBoxSmtpAssignment(ComboBoxReminder, ProcessVariation.Reminder);
            SaveComboBoxSmtpAssignment(ComboBoxReminder2, ProcessVariation.Reminder2);
            SaveComboBoxSmtpAssignment(ComboBoxReminder3, ProcessVariation.Reminder3);
            SaveComboBoxSmtpAssignment(ComboBoxCreditNote, ProcessVariation.CreditNote);
            SaveComboBoxSmtpAssignment(ComboBoxInquiry, ProcessVariation.Inquiry);
            SaveComboBoxSmtpAssignment(ComboBoxOrder, ProcessVariation.Order);
            SaveComboBoxSmtpAssignment(ComboBoxReceiptNote, ProcessVariation.ReceiptNote);
            SaveComboBoxSmtpAssignment(ComboBoxReturn, ProcessVariation.ReturnDelivery);
            SaveComboBoxSmtpAssignment(ComboBoxIncomingInvoice, ProcessVariation.IncomingInvoice);
            SaveComboBoxSmtpAssignment(ComboBoxIncomingCreditNote, ProcessVariation.IncomingCreditNote);
            SaveComboBoxSmtpAssignment(ComboBoxCancelledInvoice, ProcessVariation.CancelledInvoice);
            SaveComboBoxSmtpAssignment(ComboBoxCancelledCreditNote, ProcessVariation.CancelledCreditNote);
            SaveComboBoxSmtpAssignment(ComboBoxCancelledIncomingCreditNote, ProcessVariation.CancelledIncomingCreditNote);

        }

        /// <summary>
        /// Creates and stores one assignment for the given variation. Nothing happens if the box is
        /// null, has no selection, or holds a selected item that is not an Smtp.
        /// </summary>
        private void SaveComboBoxSmtpAssignment(ComboBox comboBox, ProcessVariation variation)
        {
            if (comboBox != null && comboBox.SelectedItem != null)
            {
                if (comboBox.SelectedItem is Smtp smtp)
                {
                    SmtpAssignment smtpAssignment = new SmtpAssignment();
                    smtpAssignment.IsLoaded = true;  // Da wir es explizit unten hinzufügen
                    // The current Client property is stored on the assignment, which is null if no
                    // client was given.
                    smtpAssignment.Client = this.Client;
                    smtpAssignment.ProcessVariation = variation;
                    smtpAssignment.Smtp = smtp;

                    // The new assignment joins the shared in-memory list before it goes to
                    // StoringProcessor, which keeps the collection consistent with what
                    // AugmentForm reads on the next call.
                    _dataCollection.SmtpAssignments.Add(smtpAssignment);

                    DataWarehouse.Controller.StoringProcessor.HandleStorable(smtpAssignment);
                }
            }
        }
    }
}
