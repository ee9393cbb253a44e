/*
 * Runs a partial billing window that turns prepared processes into an invoice or, in credit-note
 * mode, a credit note, editing positions through an embedded calculation control with a PDF
 * preview beside it. Initialize must run first: it builds and translates the UI, wires the
 * commands and creates the synchronizing-log access object that AugmentForm needs. AugmentForm
 * then prepares the processes and tries to lock them. That prepared process list is shared state
 * read by the lock, the clear-lock command and preview generation. When the window closes, unsaved
 * changes are discarded and the lock is released only if this window took it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class BillingHandler
    {
        private DataCollection _dataCollection;
        private bool _isCreditNoteMode;
        /// <summary>
        /// Filled by PartialRuntimeController.PrepareProcesses in AugmentForm and null until then,
        /// which is why the lock, release and clear-lock checks test it for null and emptiness.
        /// </summary>
        private List<Process> _processProjectProcesses;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// True only while this window holds the lock it set in LockWindow, so ReleaseWindow never
        /// frees a lock that another user already held.
        /// </summary>
        private bool _lockedByMe;

        /// <summary>
        /// Each window gets its own command instances; HandleCommandBindings and
        /// InitializeWindowLock bind them to handlers on this window.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// Overwritten by every Save with the calculation control's result; Window_Closing reads it
        /// to decide whether unsaved changes must be reset.
        /// </summary>
        public bool IsSaved { get; set; }

        #region Public Methods

        public void Initialize(DataCollection dataCollection, bool isCreditNoteMode = false)
        {
            InitializeComponent();

            // The fields are set before translation and lock setup because both read
            // _dataCollection, and TranslateControls also reads _isCreditNoteMode.
            _dataCollection = dataCollection;
            _isCreditNoteMode = isCreditNoteMode;

            // Translate controls after creating UI elements
            TranslateControls();

            // Create bindings for applying and for shortcuts
            HandleCommandBindings();

            // Creates _syncLogDao, which LockWindow needs when AugmentForm runs, so Initialize
            // must precede AugmentForm.
            InitializeWindowLock();

            PositionsCalculationUserControl.Initialize(this, _dataCollection, true, _isCreditNoteMode);
            PdfPrintUserControl.Initialize(dataCollection, this);
            PdfPrintUserControl.AddWatermark = true;

            // The calculation control raises this to rebuild the preview silently; Window_Closing
            // unsubscribes it so the closed window is no longer called.
            PositionsCalculationUserControl.RefreshInvoicePreview += RefreshInvoicePreview;
        }

        public void AugmentForm(List<Process> processes, ProcessProject processProject = null)
        {
            // Replaces the shared process list; LockWindow and the clear-lock check both depend on
            // it being set first.
            _processProjectProcesses = PartialRuntimeController.PrepareProcesses(_dataCollection, processes, _isCreditNoteMode);

            // Locking happens before the combo and calculation control are filled, so a form
            // locked elsewhere is already read-only when its data appears.
            LockWindow();

            // Only proforma invoices are offered as templates, and archived or cancelled processes
            // are filtered out.
            ComboBoxPreparedProcesses.SetItems(_processProjectProcesses.Where(p => !p.IsArchived && !p.IsCancelled && p.ProcessVariation.In(ProcessVariation.ProformaInvoice)).ToList(), true);

            PositionsCalculationUserControl.AugmentForm(processProject, _processProjectProcesses);
        }

        public void HandleCommandBindings()
        {
            // Prepare save command Binding
            var saveBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(saveBinding);
            ButtonSave.Command = CommandSave;

            // Prepare cancel command Binding
            var cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cancelBinding);
            ButtonCancel.Command = CommandCancel;

            // Prepare apply command Binding
            var applyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(applyBinding);
            ApplyButton.Command = CommandApply;

            // Prepare Shortcut Bindings
            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandApply);
            this.AddKeyGesture(Key.Enter, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirrors the button's enabled state, so EnableReadOnlyForm also turns off the Ctrl+S
            // shortcut.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            ComboBoxPreparedProcesses.IsEnabled = !isReadOnly;
            PositionsCalculationUserControl.EnableReadOnlyForm(isReadOnly);
            // The notice shows only for read-only mode with a non-empty message; every other call
            // hides it, so calling with false also clears an earlier lock notice.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            ButtonSave.IsEnabled = !isReadOnly;
            ButtonCancel.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Translates all non-static strings
        /// </summary>
        private void TranslateControls()
        {
            // Checks certain Settings and initializes appropriate cultures
            CultureControls.InitializeCulture(_dataCollection);

            var translator = ControlTranslator.Instance(_dataCollection);
            // The window title and the preview button text depend on the mode; the remaining
            // labels are the same for both.
            if (_isCreditNoteMode)
            {
                translator.TranslateWindow(this, "PartialRuntimeCreditNote");
                ExpanderButtonPdfPrintUserControl.Text = translator.TranslateCode("ButtonCreditNotePreview");
            }
            else
            {
                translator.TranslateWindow(this, "PartialRuntimeInvoice");
                ExpanderButtonPdfPrintUserControl.Text = translator.TranslateCode("ButtonInvoicePreview");
            }
            translator.TranslateLabel(LabelPreparedProcesses, "FormProformaInvoice");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApplyAndRefreshInvoicePreview");
        }

        /// <summary>
        /// Handles user click on button "Save"
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes only when the calculation control reports success, so a failed
                // save leaves it open for correction.
                var success = Save();
                if (success)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves the current process, containing the partial runtime creation details.
        /// </summary>
        private bool Save()
        {
            try
            {
                // The splash screen is stopped in finally, so an exception from the save still
                // removes it before reaching the caller's catch.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                IsSaved = PositionsCalculationUserControl.Save();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }

            // Returns the flag just stored, so a failed save also resets an earlier true value of
            // IsSaved to false.
            return IsSaved;
        }

        /// <summary>
        /// Handles user click on button "Cancel"
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply saves and then builds the preview with showError true, so problems are
                // reported to the user, unlike the silent automatic refresh.
                Save();
                GenerateProcessPdfPreview(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RefreshInvoicePreview(object sender, EventArgs e)
        {
            try
            {
                // Triggered by the calculation control; passes false so automatic refreshes never
                // raise error popups.
                GenerateProcessPdfPreview(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        private void ExpanderButtonPdfUserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The window grows or shrinks by the preview's fixed 700 width, and the choice is
                // stored in the configuration for the next window. Example: a window 900 wide with
                // MinWidth 600 becomes 1600 wide with MinWidth 1300 when expanded.
                if (PdfPrintUserControl.Visibility == Visibility.Visible)
                {
                    PdfPrintUserControl.Visibility = Visibility.Collapsed;

                    var unexpandedWindowspace = Width;
                    // MinWidth is lowered before Width is reduced, so the smaller width is not
                    // clamped by the old minimum.
                    MinWidth -= 700;
                    Width = unexpandedWindowspace - 700;

                    _dataCollection.Configuration.BillingWindowPreviewIsExpanded = false;
                }
                else
                {
                    PdfPrintUserControl.Visibility = Visibility.Visible;

                    var expandedWindowSpace = Width;
                    MinWidth += 700;
                    Width = expandedWindowSpace + 700;

                    _dataCollection.Configuration.BillingWindowPreviewIsExpanded = true;

                    // Only the expand path renders, because GenerateProcessPdfPreview does nothing
                    // while the preview is collapsed.
                    GenerateProcessPdfPreview(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void GenerateProcessPdfPreview(bool showError)
        {
            // Nothing is built while the preview is collapsed, so callers can invoke this freely.
            if (PdfPrintUserControl.Visibility == Visibility.Visible)
            {
                var processVariation = ProcessVariation.Invoice;
                if (_isCreditNoteMode)
                {
                    processVariation = ProcessVariation.CreditNote;
                }

                // The calculation control builds a preview process of the chosen variation from
                // the shared list; a null result renders the empty-data PDF instead.
                var partialRuntime = PositionsCalculationUserControl.GeneratePartialRuntimeProcess(_processProjectProcesses, processVariation, isInvoicePreview: true, showError: showError);
                if (partialRuntime != null)
                {
                    var dispatchedProcesses = new List<IExportable> { partialRuntime };
                    PdfPrintUserControl.RenderDispatched(dispatchedProcesses);

                }
                else
                {
                    PdfPrintUserControl.RenderNoDataPdf();
                }
            }
        }

        private void ComboBoxPreparedProcesses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Setting the selection to null after a cancel raises this event again, but the
                // pattern match fails, so the dialogue is not shown a second time.
                if (ComboBoxPreparedProcesses.SelectedItem is Process process)
                {
                    // The user must confirm before the current selection is overwritten;
                    // cancelling clears the combo choice.
                    var dialogResult = PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionOverwriteCurrentSelection"), _dataCollection.GetTranslation("QuestionOverwriteCurrentSelectionHeadline"));
                    if (dialogResult == MessageBoxResult.OK)
                    {
                        var invalidProcessPositions = new List<Position>();
                        var invalidDatePositions = new List<Position>();
                        // Loads the chosen proforma's definition and positions.
                        process.Load(definition: true, positions: true);
                        if (invalidProcessPositions.Any() || invalidDatePositions.Any())
                        {
                            var errorLog = new StringBuilder();
                            if (invalidProcessPositions.Any())
                            {
                                errorLog.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidPreparationPosition"));
                                errorLog.AppendLine(string.Join(Environment.NewLine, invalidProcessPositions.OrderBy(pos => pos.Pos).Select(pos => $" {pos.Pos} | {pos.Name}")));
                            }
                            if (invalidDatePositions.Any())
                            {
                                if (errorLog.Length > 0)
                                {
                                    errorLog.AppendLine();
                                }
                                errorLog.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidDatePositions"));
                                errorLog.AppendLine(string.Join(Environment.NewLine, invalidDatePositions.OrderBy(pos => pos.Process?.Identifier).ThenBy(pos => pos.Pos).Select(pos => $"{pos.Process?.Identifier} | {pos.Pos} | {pos.Name}")));
                            }
                            PopupControls.ErrorDialogue(this, _dataCollection.Configuration, errorLog.ToString());
                        }

                    }
                    else
                    {
                        ComboBoxPreparedProcesses.SelectedItem = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // Prepare clear lock command Binding
            var clearLockBinding = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(clearLockBinding);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Clear-lock is offered only after AugmentForm has filled the process list, and only
            // to users who pass the ADMINISTRATION/ADMINISTRATE right check.
            e.CanExecute = _processProjectProcesses != null && _processProjectProcesses.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");

            // The can-execute check also switches visibility, so the clear-lock area appears and
            // disappears whenever WPF requeries the commands.
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                //Ask user if he is really sure
                var dialogResult = PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock"));

                if (dialogResult == MessageBoxResult.OK)
                {
                    // Unlike ReleaseWindow, this does not consult _lockedByMe, which is why it
                    // sits behind the admin right and a confirmation.
                    _syncLogDao.ReleaseObjects(_processProjectProcesses.Cast<IStorableBase>().ToList());
                }
            }
            catch (Exception ex)
            {
                ex.Log(_processProjectProcesses);
            }
        }

        private void ReleaseWindow()
        {
            // Only a lock this window took is released; with a missing or empty list nothing was
            // locked.
            if (_lockedByMe && _processProjectProcesses != null && _processProjectProcesses.Count > 0)
            {
                _syncLogDao.ReleaseObjects(_processProjectProcesses.Cast<IStorableBase>().ToList());

                // Leaves read-only mode and hides any lock notice.
                EnableReadOnlyForm(false);
                _lockedByMe = false;
            }
        }

        private void LockWindow()
        {
            if (_processProjectProcesses != null && _processProjectProcesses.Count > 0)
            {
                List<string> messages = null;
                // If the synchronizing log reports the processes as locked, the form becomes
                // read-only, its notice shows the returned messages joined by commas, and this
                // window takes no lock.
                if (_syncLogDao.ObjectsAreLocked(_processProjectProcesses.Cast<IStorableBase>().ToList(), ref messages))
                {
                    EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({string.Join(", ", messages)})");
                    _lockedByMe = false;
                    return;
                }

                // Otherwise this window takes the lock and records it in _lockedByMe, so closing
                // releases it.
                _syncLogDao.LockObjects(_processProjectProcesses.Cast<IStorableBase>().ToList());


                EnableReadOnlyForm(false);
                _lockedByMe = true;
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(force: true);
                Activate();

                // The preview width is fixed at 700, which matches the amount the expander adds to
                // or removes from the window.
                PdfPrintUserControl.Width = 700;
                // The stored expander preference sets the initial state; both branches then render
                // the empty-data PDF until a preview is generated.
                if (_dataCollection.Configuration.BillingWindowPreviewIsExpanded)
                {
                    PdfPrintUserControl.Visibility = Visibility.Visible;
                    ExpanderButtonPdfPrintUserControl.IsActive = true;

                    MinWidth += 700;
                }
                else
                {
                    PdfPrintUserControl.Visibility = Visibility.Collapsed;
                    ExpanderButtonPdfPrintUserControl.IsActive = false;
                }
                PdfPrintUserControl.RenderNoDataPdf();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Edits are discarded in the calculation control when the window closes without a
                // successful save.
                if (!IsSaved)
                {
                    PositionsCalculationUserControl.ResetUnsavedChanges();
                }
                PositionsCalculationUserControl.RefreshInvoicePreview -= RefreshInvoicePreview;
                PdfPrintUserControl.Dispose();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The release runs in finally so a failure above still frees the lock. It is
                // skipped when the close was cancelled, because the window then stays open.
                if (!e.Cancel)
                {
                    ReleaseWindow();
                }
            }

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the owning window, if there is one, once this window has
                // closed.
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
