/*
 * Keeps the process editor's tabs in step when the customer or client changes, and runs the
 * buttons that save the process before opening follow-up dialogs or exporting, mailing and
 * printing its documents and packing lists. CustomerChanged is the central handler: it copies
 * customer data onto _process, refreshes templates, notices, kickback partners and text blocks,
 * can pull due rentals in as positions, and then hands the person to each tab control except the
 * one that raised the event. OnClientChanged rebuilds the process templates, filtered by what the
 * new client allows, for the customer cached on the positions tab. The export handlers share one
 * pattern: Save first, and export only if saving succeeded and a process is loaded. The PDF and
 * mail exports of the process itself also wait for the data queue, and every handler here catches
 * and logs exceptions. State shared by all of them is _process, _dataCollection, _isInitialized
 * and the tab user controls.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Control = System.Windows.Controls.Control;
using ListView = System.Windows.Controls.ListView;
using MessageBox = System.Windows.MessageBox;
using Person = IxriNo.DataWarehouse.Models.Storable.Person;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Process>, IStorableHandlerUserControl<Process>, IStorableHandlerUserControl, IWindow, ICommandPostProcessor
    {
        #region ProcessHandlerGeneralTabUserControl
        /// <summary>
        /// Raised by several tab controls; sender is compared with each control further down so the
        /// new person is not pushed back into the control it came from. Passing selectionChanged as
        /// false suppresses only the question about resetting alternative addresses. A null person
        /// skips every customer-derived update, but the tail still runs and hands null to the
        /// review, general, positions and calculation controls.
        /// </summary>
        private void CustomerChanged(object sender, Person person, global::System.Boolean selectionChanged = true)
        {
            if (person != null)
            {
                if (_process != null)
                {
                    if (_process.Person != null)
                    {
                        // Writes the new customer's country into the Person object the process
                        // already holds; the process's Person reference itself is not replaced in
                        // this method.
                        _process.Person.Country = person.Country;
                    }
                    if (person.DefaultUILanguage != null)
                    {
                        // The target language is overwritten only when the customer has a default
                        // UI language; otherwise the process keeps its previous target language.
                        _process.TargetLanguage = person.DefaultUILanguage;
                    }
                }
                if (person.IsStored)
                {
                    // Archive copies are resolved to their source hashcode, so the lookup returns
                    // the live record from the data collection and not the archived snapshot.
                    Person originalPerson = _dataCollection.GetPerson(person is IArchiveCopy
                        ? (person as IArchiveCopy).SourceHashcode
                        : person.Hashcode);
                    if (originalPerson != null)
                    {
                        // The stored record is loaded before notices are shown, but the notices
                        // tab is filled from the person passed in, not from originalPerson; if the
                        // lookup finds nothing, the notices tab is left as it was.
                        originalPerson.Load();
                        RenderFormNoticesPerson(person);
                    }

                    // Skipped while the window is still initializing, so the initial load does not
                    // rebuild the process templates.
                    if (_process != null && _isInitialized)
                    {
                        RerenderProcessTemplatesUserControl(ProcessHandlerGeneralTabUserControl.CurrentClient, person);
                    }


                    // The export grid is shown when any enabled connection that is not to the own
                    // database names this customer in any of its four roles (supplier, partner
                    // supplier, customer, partner customer). Incoming inquiries never show it. The
                    // grid is only made visible here, never hidden again.
                    if (_process != null && _process.ProcessVariation != ProcessVariation.IncomingInquiry
                        && _dataCollection.BelvidorConnections.Any(j => j.IsEnabled &&
                        !j.IsConnectionToOwnDatabase &&
                        (j.Supplier?.Hashcode == originalPerson?.Hashcode ||
                        j.PartnerSupplier?.Hashcode == originalPerson?.Hashcode ||
                        j.Customer?.Hashcode == originalPerson?.Hashcode ||
                        j.PartnerCustomer?.Hashcode == originalPerson?.Hashcode)))
                    {
                        GridBelvidorExport.Visibility = Visibility.Visible;
                        // With such a connection, an unsaved Order is switched to Inquiry in the
                        // combo box; stored processes and other variations keep what they have.
                        if (_process != null && !_process.IsStored && _process.ProcessVariation == ProcessVariation.Order)
                        {
                            ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem = ProcessVariation.Inquiry;
                        }
                    }
                }
                // Thanks to short-circuiting, the dialog appears only after initialization, on a
                // real selection change, and when an alternative shipping address exists;
                // answering Yes clears both the delivery and the return address.
                if (_isInitialized && selectionChanged  && ProcessHandlerGeneralTabUserControl.HasAlternativShippingAdress() &&
                    MessageBoxResult.Yes == PopupControls.YesNoDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.GetTranslation("PopupResetDeliveryAndReturnAddress"),
                        _dataCollection.GetTranslation("HeadlineResetDeliveryAndReturnAddress")))
                {
                    ProcessHandlerGeneralTabUserControl.DeleteAlternateShippingAddres(false);
                    ProcessHandlerGeneralTabUserControl.DeleteAlternateReturnShippingAddres(false);
                }
                // Each kickback partner is applied and recalculated on its own, so a customer with
                // both partners triggers CalculateKickbacks twice. A null partner leaves the value
                // already set in the control untouched.
                if (person.KickbackPartner != null&& _isInitialized)
                {
                    ExpendituresUserControl.SetKickbackPartner(person.KickbackPartner);
                    ExpendituresUserControl.CalculateKickbacks();
                }
                if (person.Kickback2Partner != null && _isInitialized)
                {
                    ExpendituresUserControl.SetKickback2Partner(person.Kickback2Partner);
                    ExpendituresUserControl.CalculateKickbacks();
                }
                if (_isInitialized)
                {
                    // Because of the as cast, the variation is null when the combo box holds no
                    // ProcessVariation. The text blocks are then loaded for the customer's default
                    // language, which may itself be null.
                    ProcessVariation processVariation = ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem as ProcessVariation;
                    ProcessHandlerGeneralTabUserControl.GetTextBlocksForLanguage(_process, person.DefaultUILanguage, _processType, processVariation);
                    
                    // Always copied after initialization, so a customer without an alternative
                    // invoice recipient clears any value left from the previous customer.
                    ExpendituresUserControl.AlternativeInvoiceRecipient = person.AlternativeInvoiceRecipient;

                }

                // Fahrzeugauswahl bei Customer Change außer Kraft setzen - solange keine ausgegebene Waren auf dem Process sind, es noch keinen gespeicherten Datensatz gibt und wir es auf einem globalen Setting hinterlegt haben
                
                if (_process != null && !_process.IsStored && _dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && ProcessHandlerGeneralTabUserControl.ComboBoxCycle.SelectedItem == null)
                {
                    // Reached only for an unsaved process, with the global setting enabled and no
                    // cycle selected. The customer record is looked up with the same archive-copy
                    // resolution as above; without a match nothing is added.
                    var customer = _dataCollection.GetPersonCustomer(person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode);
                    if (customer != null)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                        // The picked delivery date is written onto the process before it is handed
                        // to HandleDueRentals, so the process carries the date currently shown in
                        // the form.
                        _process.DeliveryDate = ProcessHandlerGeneralTabUserControl.DatePickerDeliveryDate.SelectedDate;
                        List<Position> positions = DeviceMovementController.HandleDueRentals(_dataCollection, customer, _process, 0, 0, 0, out var process);
                        // The returned positions are appended to the existing ones, not replacing
                        // them, and OnPositionsChanged is raised so the dependent views pick up
                        // the additions.
                        Positions.AddRange(positions);
                        OnPositionsChanged(this, Positions);
                        // Kommentar 3 übernehmen und Schaltfläche für Kundenänderung deaktivieren.
                        ProcessHandlerGeneralTabUserControl.TextBoxCommentary3.Text = DeviceMovementController.GenerateReleaseGroupSummaryString(_dataCollection, customer.Hashcode);
                        ProcessHandlerGeneralTabUserControl.ProcessHandlerCustomerChooseUserControl.ImageChooseCustomer.IsEnabled = false;
                        SplashScreenFactory.StopSplashScreen(true, this);
                    }
                }
            }

            if (_process != null)
            {
                // Runs even when person is null, so the positions tab language always follows the
                // process's current target language.
                ProcessHandlerPositionsTabUserControl.ComboBoxLanguage.SelectedItem = _process.TargetLanguage;
            }

            ProcessHandlerReviewTabUserControl.Person = person;
            // Each of the three controls is updated only when it did not raise the change, which
            // prevents a control from re-processing its own selection.
            if (sender != ProcessHandlerGeneralTabUserControl)
            {
                ProcessHandlerGeneralTabUserControl.AugmentCustomerForm(person, true);
            }

            if (sender != ProcessHandlerPositionsTabUserControl)
            {
                ProcessHandlerPositionsTabUserControl.CurrentCustomer = person;
            }

            if (sender != PositionCalculationUserControl)
            {
                PositionCalculationUserControl.CurrentPerson = person;
            }

            // Only when the change came from the general tab; the rental scale is built from the
            // process's CustomerHashcode and Person, not from the person parameter.
            if (_process != null && sender == ProcessHandlerGeneralTabUserControl)
            {
                ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.AugmentRentalScale(_process.CustomerHashcode, _process.Person);
            }
        }
        
        /// <summary>
        /// A client change carries no customer, so the customer cached on the positions tab is
        /// used. Templates are rebuilt only when that customer exists and the window is
        /// initialized, while the positions tab's client is set in every case. Exceptions are
        /// logged and not shown to the user.
        /// </summary>
        private void OnClientChanged(object sender, Client client)
        {
            try
            {
                if (_isInitialized && _process != null)
                {
                    Person cachedCustomer = ProcessHandlerPositionsTabUserControl.CurrentCustomer;
                    if (cachedCustomer != null)
                    {
                        RerenderProcessTemplatesUserControl(client, cachedCustomer);
                    }


                    RerenderProcessUserUserControl(client);
                }

                ProcessHandlerPositionsTabUserControl.CurrentClient = client;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        
        /// <summary>
        /// Requires a non-null _process; both callers check it first. The customer's templates are
        /// reloaded, and the process's list is replaced by fresh ProcessTemplate entries for those
        /// whose TemplateHashcode the client allows. Example: the customer has templates A, B and C
        /// and the client allows A and C, so the process gets two new entries owned by the process
        /// hashcode, for A and C. Any earlier process templates are discarded.
        /// </summary>
        private void RerenderProcessTemplatesUserControl(Client client, Person customer)
        {
            customer.ProcessTemplates = _dataCollection.GetProcessTemplatesForOwnerHashcode(customer is IArchiveCopy ? (customer as IArchiveCopy).SourceHashcode : customer.Hashcode);
            _process.ProcessTemplates = new List<ProcessTemplate>();
            List<Template> allowedTemplates = ClientController.GetTemplatesByClient(client, true);
            foreach (ProcessTemplate thisProcessTemplate in customer.ProcessTemplates.Where(pt => allowedTemplates.Any(ct => ct.Hashcode == pt.TemplateHashcode)))
            {
                ProcessTemplate newProcessTemplate = new ProcessTemplate();
                newProcessTemplate.OwnerHashcode = _process.Hashcode;
                newProcessTemplate.TemplateHashcode = thisProcessTemplate.TemplateHashcode;
                _process.ProcessTemplates.Add(newProcessTemplate);
            }

            // The templates control is re-rendered only after the list is complete, so it shows
            // the filtered set.
            ProcessTemplatesUserControl.AugmentForm(client, _process);
        }
        
        /// <summary>
        /// Refreshes the process user control for the new client; called from OnClientChanged only
        /// after initialization with a loaded process.
        /// </summary>
        private void RerenderProcessUserUserControl(Client client)
        {
            ProcessUserUserControl.AugmentForm(client, _process);
        }
        

        /// <summary>
        /// Acts only when the process has a person and at least one position. The new country is
        /// stored on the person before any question is asked. Position accounts are reassigned only
        /// for a non-null country, a person that is not a fiscal unity, and a Yes answer.
        /// </summary>
        private void OnCustomerCountryChanged(object sender, CountryChangedEventArgs e)
        {
            try
            {
                Person thisPerson = _process?.Person;
                if (thisPerson != null && Positions != null && Positions.Count > 0)
                {
                    thisPerson.Country = e.Country;
                    if (thisPerson.Country != null && !thisPerson.IsFiscalUnity)
                    {
                        if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPersonAccountInPositions"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPersonAccountInPositionsHeadline")) == MessageBoxResult.Yes)
                        {
                            if (thisPerson != null) ProcessHandlerPositionsTabUserControl.SetAccountForPositionsByCustomer(thisPerson);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion
        #region ProcessHandlerCustomerRespondentTabUserControl

        /// <summary>
        /// Hands the person's notices collection to the notices control and redraws its grid so the
        /// tab shows them.
        /// </summary>
        private void RenderFormNoticesPerson(Person person)
        {
            NoticeUserControlPerson.Notices = person.Notices;
            NoticeUserControlPerson.RefreshDataGrid();
        }

        /// <summary>
        /// The reverse of RenderFormNoticesPerson: the edited notices and the removed ones are
        /// copied back onto the person in memory. It always returns true.
        /// </summary>
        private Boolean SaveNoticesPerson(Person person)
        {
            person.Notices = NoticeUserControlPerson.Notices;
            person.RemovedNotices = NoticeUserControlPerson.RemovedNotices;

            return true;
        }

        #endregion
        #region ProcessHandlerMailTabUserControl
        /// <summary>
        /// The mail tab is shown and initialized only when the user has the MAIL READ right and at
        /// least one mail account exists; otherwise its visibility is left unchanged here.
        /// </summary>
        private void RenderFormMails(Process process)
        {
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "MAIL", "READ") && _dataCollection.MailAccounts.Count > 0)
            {
                TabItemMail.Visibility = Visibility.Visible;
                MailsTabUserControl.Initialize(this, _dataCollection, process);
            }
        }
        #endregion
        #region ProcessHandlerRequiredDocumentsTabUserControl

        /// <summary>
        /// A null process does nothing. With initialize true, the document control is set up for
        /// the process first. For an unsaved process the required-document groups are cleared and
        /// the defaults applied again on every call. A stored process keeps its groups, and
        /// IsStored is passed on to the group control.
        /// </summary>
        private void RerenderFormRequiredDocuments(Process process, global::System.Boolean initialize)
        {
            if (process != null)
            {
                if (initialize)
                {
                    DocumentUserControl.Initialize(_dataCollection, this, OwnerType.Process, process);
                    DocumentUserControl.RenderForProcess();
                }

                if (!process.IsStored)
                {
                    process.ProcessRequiredDocumentDefinitionGroups.Clear();
                    RequiredDocumentController.SetDefaultRequiredDocumentDefinitionGroupsForProcess(_dataCollection, process, false);
                }

                ProcessRequiredDocumentDefinitionGroupUserControl.AugmentForm(process, process.IsStored);
                DocumentUserControl.RenderRequiredDocumentUserControls(process);
            }
        }
        #endregion

        /// <summary>
        /// A read-only editor skips saving and carries on as if the save had succeeded. After the
        /// modal employment dialog closes, the process positions are merged into Positions without
        /// duplicates and rebound to the positions tab. The splash screen is stopped in finally
        /// even when an exception occurs.
        /// </summary>
        private void ButtonEmployment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                bool saveSuccessfull = true;
                if (!IsReadOnly)
                {
                    saveSuccessfull = Save();
                }

                if (saveSuccessfull && CurrentStorable != null)
                {
                    new EmploymentOverviewHandler(_dataCollection, CurrentStorable) { Owner = this }.ShowDialog();

                    Positions.AddUniqueRange(CurrentStorable.Positions);
                    ProcessHandlerPositionsTabUserControl.Positions = CurrentStorable.Positions;
                    ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Unlike the employment button, this always saves first, and a failed save stops
        /// everything. The order dialog gets the selected grid rows, or null when the Order All
        /// button was used.
        /// </summary>
        private void ButtonOrderProposal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() && CurrentStorable != null)
                {
                    List<Process> processes = new List<Process> { CurrentStorable };
                    List<Position> selectedPosition = null;
                    if (sender != ButtonOrderProposalAll.Button && ProcessHandlerPositionsTabUserControl.DataGridArticles.SelectedItems != null)
                    {
                        selectedPosition = ProcessHandlerPositionsTabUserControl.DataGridArticles.SelectedItems.Cast<Position>().ToList();
                    }
                    OrderProcessHandler newOrder = new OrderProcessHandler(_dataCollection, processes, TabManager.GetInstantiatedTabManager(), selectedPosition)
                    {
                        Owner = this
                    };

                    newOrder.ShowDialog();
                    // No selection means every process position is used when the ordered
                    // quantities are recalculated after the dialog.
                    if (selectedPosition == null || selectedPosition.Count == 0)
                    {
                        selectedPosition = CurrentStorable.Positions.ToList();
                    }

                    OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, _process, selectedPosition);


                    ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
                    ConnectedOrdersTabUserControl.ReRenderDataGrid();
                    if (newOrder.CreatedProcesses != null)
                    {
                        // A single created process opens directly; for more, the user is asked
                        // once, with the count filled into the question. Example: three created
                        // processes and a Yes open three modal editors one after another.
                        if (newOrder.CreatedProcesses.Count == 1 || PopupControls.YesNoDialogue(this, _dataCollection.Configuration, String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOpenCreatedProcesses"), newOrder.CreatedProcesses.Count), "") == MessageBoxResult.Yes)
                        {
                            foreach (Process createdProcess in newOrder.CreatedProcesses)
                            {
                                new ProcessHandler(_dataCollection, createdProcess) { Owner = this }.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region ExportPdfPrint
        /// <summary>
        /// Saves, then waits for the data queue before exporting, so the export reads the saved
        /// state. The wait runs even when saving failed. Mode 0 is the PDF path, with the remaining
        /// parameters left at their defaults.
        /// </summary>
        private void ButtonExportPdfProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean saveResult = Save();
                _dataCollection.WaitForQueue();
                if (saveResult && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// Same flow as the PDF export, but with ExportType.Mail_Direct.
        /// </summary>
        private void ButtonExportPdfDirectMailProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean saveResult = Save();
                _dataCollection.WaitForQueue();
                if (saveResult && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true, false, ExportType.Mail_Direct);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same flow, with ExportType.Mail_Mapi.
        /// </summary>
        private void ButtonExportPdfMapiProcess_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                Boolean saveResult = Save();
                _dataCollection.WaitForQueue();
                if (saveResult && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true, false, ExportType.Mail_Mapi);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// Mode 1 is the print path; unlike the PDF and mail exports, this does not wait for the
        /// data queue after saving.
        /// </summary>
        private void ButtonExportPrintProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 1);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same as the PDF export, with the trailing argument set to false for the variant without
        /// attachments.
        /// </summary>
        private void ButtonExportPdfProcessWithoutAttachments_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean saveResult = Save();
                _dataCollection.WaitForQueue();
                if (saveResult && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true, false, ExportType.Pdf, null, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// Direct-mail export without attachments; it waits for the queue like its attachment
        /// variant.
        /// </summary>
        private void ButtonExportPdfDirectMailProcessWithoutAttachments_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean saveResult = Save();
                _dataCollection.WaitForQueue();
                if (saveResult && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true, false, ExportType.Mail_Direct, null, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// MAPI mail export without attachments, with the same save-and-wait order.
        /// </summary>
        private void ButtonExportPdfMapiProcessWithoutAttachments_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                Boolean saveResult = Save();
                _dataCollection.WaitForQueue();
                if (saveResult && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true, false, ExportType.Mail_Mapi, null, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Prints without attachments in mode 1; like the other print handler, it does not wait for
        /// the queue.
        /// </summary>
        private void ButtonExportPrintProcessWithoutAttachments_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 1, true, true, false, ExportType.Pdf, null, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// Packing lists are command handlers; they check _process but pass CurrentStorable, do not
        /// wait for the queue, and log exceptions without the storable. This one exports grouped by
        /// sub group.
        /// </summary>
        private void ButtonExportPdfPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroup, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Sub-group packing list sent with ExportType.Mail_Direct.
        /// </summary>
        private void ButtonExportPdfDirectMailPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroup, true, ExportType.Mail_Direct);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Sub-group packing list sent with ExportType.Mail_Mapi.
        /// </summary>
        private void ButtonExportPdfMapiPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroup, true, ExportType.Mail_Mapi);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The summarized packing list uses grouping by article group.
        /// </summary>
        private void ButtonExportPdfSummarizedPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByArticleGroup, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Summarized packing list sent with ExportType.Mail_Direct.
        /// </summary>
        private void ButtonExportPdfDirectMailSummarizedPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByArticleGroup, true, ExportType.Mail_Direct);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Summarized packing list sent with ExportType.Mail_Mapi.
        /// </summary>
        private void ButtonExportPdfMapiSummarizedPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByArticleGroup, true, ExportType.Mail_Mapi);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }
        /// <summary>
        /// Packing list grouped by sub group and trade, as a PDF.
        /// </summary>
        private void ButtonExportPdfGroupedBySubGroupAndTradePackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroupAndTrade, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Packing list grouped by sub group and trade, sent with ExportType.Mail_Direct.
        /// </summary>
        private void ButtonExportPdfDirectMailGroupedBySubGroupAndTradePackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroupAndTrade, true, ExportType.Mail_Direct);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Packing list grouped by sub group and trade, sent with ExportType.Mail_Mapi.
        /// </summary>
        private void ButtonExportPdfMapiGroupedBySubGroupAndTradePackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroupAndTrade, true, ExportType.Mail_Mapi);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Packing list grouped by trade only; this handler has only the PDF variant.
        /// </summary>
        private void ButtonExportPdfGroupedByTragePackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByTrade, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
