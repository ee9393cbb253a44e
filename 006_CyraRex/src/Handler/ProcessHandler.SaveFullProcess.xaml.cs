/*
 * Writes a process edited in this handler window back to storage and updates the UI around it.
 * SaveFullProcess may first replace an exported offer with a new revision and copy the release
 * checkboxes onto the process. It then runs each tab's save in a fixed order and stops at the
 * first one that reports failure. Only after all of them succeed does it register and store the
 * process, write history and run follow-up steps such as cash book payments, archiving old
 * revisions and reserving positions. SaveProcessPostPrint is a narrower path that stores a few
 * general fields after validation, and ResetHasChangedFlag clears change flags across the
 * handler's collections.
 */
using AvalonDock;
using Hardcodet.Wpf.TaskbarNotification;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Helper;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Serialization;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using GroupBox = System.Windows.Controls.GroupBox;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;
using System.Reflection.Emit;
using DataRow = System.Data.DataRow;

namespace CyraRex.Handler
{
	public partial class ProcessHandler : IStorableHandler<Process>, IStorableHandlerUserControl<Process>
	{
		private bool SaveFullProcess(ProcessHandlerSaveBehaviour saveType)
		{
			// Computed before any revision replaces _process, so it records whether the process
			// the user opened was new; the CREATED or EDITED history and the time tracking presets
			// later depend on it.
			var createNew = _process == null || !_process.IsStored;
			//Ist das ein neues Streck ...
			if (_process == null)
			{
				_process = new Process();
				_process.IsLoaded = true;

				_process.ProcessType = _processType;
			}
			// Keeps the process as opened: if a revision is created below, _process points to the
			// new revision while processBackup still refers to the old offer, which is reloaded
			// and later checked for archiving.
			Process processBackup = _process;
			//Logik für automatische Auftragsrevision
			if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning && _process.IsExported && _process.ProcessVariation == ProcessVariation.Offer)
			{
				var oldHash = _process.Hashcode;
				// Copies each position's charged amount into its counted amount before the
				// revision is built from these positions; if ChargedAmount is fractional, the int
				// cast drops the fraction, so 2.5 becomes 2.
				ProcessHandlerPositionsTabUserControl.Positions.ForEach(p => p.CountedAmount = (int)p.ChargedAmount);
				_process = ProcessController.CreateProcessRevision(_dataCollection, processBackup, ProcessHandlerPositionsTabUserControl.Positions.ToList(), ProcessHandlerPositionsTabUserControl.PositionSubGroups.ToList());
				ProcessHandlerGeneralTabUserControl.Process = _process;
				ProcessHandlerGeneralTabUserControl.TextBoxIdentifier.Text = _process.Identifier;
				// The flag is on only while AugmentForm refills the working days control with the
				// revision's values and is switched off again afterwards, so later edits in that
				// control are handled as before.
				ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.NumericUpDownFactor.PauseValueChangedEvent = true;
				ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.AugmentForm(_process.WorkingDays, _process.DayFactorType, _process.OverwrittenDayFactor, _process.Client, _process.Person, false);
				ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.NumericUpDownFactor.PauseValueChangedEvent = false;
				ProcessHandlerTimeTableTabUserControl.AugmentForm(_process);
				ProcessHandlerPositionsTabUserControl.AugmentForm(_process);
				// The event is raised only when a handler is attached, passing the positions of
				// the new revision.
				if (ProcessHandlerPositionsTabUserControl.SubGroupsChanged != null) ProcessHandlerPositionsTabUserControl.SubGroupsChanged(this, _process.Positions);
				ProcessTemplatesUserControl.AugmentForm(_process.Client, _process);
				ProcessUserUserControl.AugmentForm(_process.Client, _process);
				ProcessTargetWarehousesUserControl.AugmentForm(_process);
				ProcessHandlerSharepointUserControl.AugmentForm(_process, DirectoryDocumentsUserControl);				
				RenderFormDocuments(_process);
				RenderFormImages(_process);
				RenderFormNotices(_process);
				RenderFormProcesses(_process);
				RenderFormExpenditures(_process);
				RenderFormMails(_process);
				// Reloads the old offer after its positions were used for the revision, so
				// processBackup reflects its stored state rather than the values edited in the
				// form.
				processBackup.Load();
			}
			//Logik für automatisches Reservieren der Positonen
			if (saveType == ProcessHandlerSaveBehaviour.OnExit && _dataCollection.IxriNoSettings.AutomaticReservingOfPositions && !_automaticReservingOfPositionsInProgress)
			{
				// On exit with automatic reserving, the disposed quantities of a confirmation are
				// zeroed before saving; the reservation itself runs after a successful save
				// further down. While that reservation is in progress the flag makes this block
				// skip.
				if (_process.ProcessVariation == ProcessVariation.Confirmation)
				{
					Positions.ForEach(p => p.DisposedQuantity = 0);
				}
			}
			//Handle Release Abilities ...
			if (!_process.LimitReleased && CheckBoxLimitReleased.IsChecked == true)
			{
				// Each release flag follows one pattern: newly checked sets the flag and records
				// the current user, and unchecking clears both. Example: checked while
				// LimitReleased is false gives true and the current user; unchecked while true
				// gives false and null.
				_process.LimitReleased = true;
				_process.ReleasedBy = _dataCollection.CurrentUser;
			}
			else if (_process.LimitReleased && CheckBoxLimitReleased.IsChecked != true)
			{
				_process.LimitReleased = false;
				_process.ReleasedBy = null;
			}

			if (!_process.ReleasedForConfirmation && CheckBoxReleasedForConfirmation.IsChecked == true)
			{

				_process.ReleasedForConfirmation = true;
				_process.ReleasedForConfirmationBy = _dataCollection.CurrentUser;
			}
			else if (_process.ReleasedForConfirmation && CheckBoxReleasedForConfirmation.IsChecked != true)
			{
				_process.ReleasedForConfirmation = false;
				_process.ReleasedForConfirmationBy = null;
			}

			if (!_process.ReleasedForOrder && CheckBoxReleasedForOrder.IsChecked == true)
			{
				_process.ReleasedForOrder = true;
				_process.ReleasedForOrderBy = _dataCollection.CurrentUser;
			}
			else if (_process.ReleasedForOrder && CheckBoxReleasedForOrder.IsChecked != true)
			{
				_process.ReleasedForOrder = false;
				_process.ReleasedForOrderBy = null;
			}

			if (!_process.ReleasedForFAExport && CheckBoxReleasedForFAExport.IsChecked == true)
			{
				// Unlike the flags around it, this one can only be switched on here; unchecking
				// the box leaves an already set flag unchanged.
				_process.ReleasedForFAExport = true;
			}

			_process.ReleasedForStorageMonitors = CheckBoxReleasedForStorageMonitors.IsChecked.Value;

			if (!_process.ReleasedForInvoice && CheckBoxReleasedForInvoice.IsChecked == true)
			{
				// Also one-way: invoice release is set with the current user when checked, and an
				// unchecked box does not clear it.
				_process.ReleasedForInvoice = true;
				_process.ReleasedForInvoiceBy = _dataCollection.CurrentUser;
			}

			if (!_process.ReleasedForDispo && CheckBoxReleasedForDispo.IsChecked == true)
			{
				_process.ReleasedForDispo = true;
				_process.ReleasedForDispoBy = _dataCollection.CurrentUser;
			}
			else if (_process.ReleasedForDispo && CheckBoxReleasedForDispo.IsChecked != true)
			{
				_process.ReleasedForDispo = false;
				_process.ReleasedForDispoBy = null;
			}

			if (!_process.PaymentReleased && CheckBoxPaymentReleased.IsChecked == true)
			{
				_process.PaymentReleased = true;
				_process.PaymentReleasedBy = _dataCollection.CurrentUser;
			}
			else if (_process.PaymentReleased && CheckBoxPaymentReleased.IsChecked != true)
			{
				_process.PaymentReleased = false;
				_process.PaymentReleasedBy = null;
			}

			// An indeterminate checkbox (null) counts as no export here, while the CrewBrain value
			// is assigned as the nullable checkbox state itself.
			_process.BelvidorPartnerExport = CheckBoxBelvidorExport.IsChecked ?? false;
			_process.CrewBrainExport = CheckBoxCrewBrainExport.IsChecked;

			// Sub-saves run in this order and the first that returns false ends the method with
			// false; steps already done are not undone and later ones, including storing and
			// history, do not run. The general tab goes first so the process fields are set before
			// the dependent parts.
			if (!SaveProcess(_process)) return false;
			if (!SaveTrackingIdentifiers(_process)) return false;
			if (!SaveEvent(_process)) return false;
			if (!SaveTimeTable(_process)) return false;
			if (!SavePositions(_process)) return false;
			if (!SavePositionCalculation(_process)) return false;
			if (!SaveDocuments(_process)) return false;
			if (!SaveProcessTemplates(_process)) return false;
			if (!SaveProcessUser(_process)) return false;
			if (!SaveProcessWarehouses(_process)) return false;
			if (!SaveImages(_process)) return false;
			if (!SaveNotices(_process)) return false;
			if (!SaveExpenditures(_process)) return false;
			if (!SavePaymentPlan(_process)) return false;
			if (!SaveProcessRequiredDocumentDefinitionGroups(_process)) return false;
			// The SharePoint control receives _process by reference and may therefore replace the
			// instance used by every following step.
			ProcessHandlerSharepointUserControl.Save(ref _process);
			// Its result is not checked, so it cannot stop the save chain.
			PropertyValueUserControl.Save(_process);
			if (!SaveDirectoryDocuments(_process)) return false;
			// Speichern von importierten Prozessen -> neue Positionen?
			ProcessUIController.ExportProcessToTarget(this, _dataCollection, _process);
			var historyList = new List<History>();

			// Cleared once all sub-saves have passed.
			_isValidated = false;
			if (!_process.IsStored)
			{
				_process.IsStored = false;
				_process.HasChanged = false;
				// A process not yet stored gets its creator set and is added to the in-memory
				// process list; a stored one is only marked as changed, so it is not added twice.
				_process.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
				_dataCollection.Processes.Add(_process);
			}
			else
			{
				_process.IsStored = true;
				_process.HasChanged = true;
			}
			_process.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
			// The order status is recalculated before HandleStorable below stores the process, so
			// the stored record holds the updated status.
			ProcessController.CalculateOrderStatus(_dataCollection, _process);
			try
			{
				// The splash screen is stopped in the finally block on every path, and explicitly
				// before each dialog so the question is not covered by it.
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.PotratoFull);
				SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
				ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, _process);
				FollowUpController.FillArticleDisposition(_dataCollection, _process);
				FollowUpController.FillFollowUpWorkingDays(_dataCollection, _process, true);
				StoringProcessor.HandleStorable(_process);
				ProcessHandlerPositionsTabUserControl.PositionSubGroupItemUserControl.Save();
				History history = null;
				if (createNew)
				{
					// Presets are generated once for a new process and the presets tab is
					// refilled; the flag prevents a second generation.
					if (!_process.AutomaticTimeTrackingPresetsCreated)
					{
						TimeTrackingController.GenerateAutomaticTimeTrackingPresets(_dataCollection, _process);
						ProcessHandlerTimeTrackingPresetsTabItemControl.AugmentForm(_process);
					}
					history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "CREATED"));


				}
				else
				{
					history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
				}
				// Compares nullable states, so a change to the indeterminate state counts as a
				// change but adds neither EXPORTLOCKED nor EXPORTUNLOCKED history.
				if (_exportLockOldValue != CheckBoxExportLocked.IsChecked)
				{
					if (CheckBoxExportLocked.IsChecked == true)
					{
						historyList.Add(ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EXPORTLOCKED")));
					}
					if (CheckBoxExportLocked.IsChecked == false)
					{
						historyList.Add(ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EXPORTUNLOCKED")));
					}
				}
				// The CREATED or EDITED entry is appended after any export lock entries, and each
				// entry gets its timestamp from the clock here before all are added together.
				historyList.Add(history);
				foreach (History hist in historyList)
				{
					hist.DateTime = DateTime.Now;
				}
				HistoryHandlerController.AddHistories(_dataCollection, historyList);

				// Only edits of an existing process set this; ForceNotice passes it on when the
				// handler closes.
				if (!createNew) CheckForcedEditNotesOnExit = true;

				// A payment is offered only when a cash book is set and claims are open, for an
				// invoice or for an incoming invoice already released for payment. Example:
				// OpenClaims 250 on an invoice, answered Yes, creates one payment of 250 with its
				// book entry, stores it and updates the paid status.
				if (_process.CashBook != null && _process.OpenClaims > 0)
				{
					if (_process.ProcessVariation == ProcessVariation.Invoice || (_process.ProcessVariation == ProcessVariation.IncomingInvoice && _process.PaymentReleased))
					{
						SplashScreenFactory.StopSplashScreen();
						MessageBoxResult result;
						if (_process.ProcessVariation == ProcessVariation.Invoice)
							result = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPayment"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPaymentHeadline"), MessageBoxResult.None);
						else
							result = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateOutgoingProcessPayment"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPaymentHeadline"), MessageBoxResult.None);
						{
							if (result == MessageBoxResult.Yes)
							{
								ProcessPayment tempProcessPayment = ProcessController.CreateProcessPaymentForProcess(_dataCollection, _process, _process.OpenClaims, _process.CashBook.ToString(), _process.CashBook.BankAccount, false);
								tempProcessPayment.HasChanged = true;
								_process.ProcessPayments.Add(tempProcessPayment);
								BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(_dataCollection, tempProcessPayment);
								StoringProcessor.HandleStorable(tempProcessPayment);
								ProcessController.UpdateProcessPaidStatus(_dataCollection, new List<Process>() { _process });

								TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.BookEntry);
								TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Ressources);
							}
						}
					}
				}
				// The condition is checked again on the old offer kept in processBackup, not on the
				// new revision, which is not exported. Archiving works on that old offer too.
				if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning && processBackup.IsExported && processBackup.ProcessVariation == ProcessVariation.Offer)
				{
					// The user decides whether the older revisions of the offer kept in
					// processBackup are archived.
					SplashScreenFactory.StopSplashScreen();
					if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveOldRevisions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
					{
						ProcessController.ArchiveOldRevisions(_dataCollection, processBackup);
					}
				}
				//Articleaufträgen die Zugänge neu Berechnen
				if (CurrentStorable.ProcessVariation == ProcessVariation.Order)
				{
					// For orders, the incoming quantity of each position's article summary is
					// recalculated, and the summary is stored only if the value moved, e.g. 10
					// becoming 14; unchanged summaries are not written.
					foreach (Position pos in _process.Positions)
					{
						if (pos.ArticleSummary != null)
						{
							var orgCount = pos.ArticleSummary.ComingQuantity;
							pos.ArticleSummary.CalculatedComingQuantity(null);
							var changedCount = pos.ArticleSummary.ComingQuantity;
							if (orgCount != changedCount)
							{
								pos.ArticleSummary.HasChanged = true;
								StoringProcessor.HandleStorable(pos.ArticleSummary);
							}
						}
					}
					TabManager.Instance(Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
				}
				//e-Mails die zugeordnet wurden von der Warteliste zurücksetzen.
				ProcessMailController.SaveFromWaitingList(_dataCollection, CurrentStorable.Hashcode);
				// A failure while refreshing the process grid is only logged and does not turn a
				// completed save into false. A new process reloads the whole tab; an edited one
				// only redraws the existing grid rows.
				try
				{
					if (createNew)
						TabManager.Instance(Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Process);
					else
					{
						TabManager.Instance(Owner, null, _dataCollection).ProcessUserControlInstance.DataGridProcesses.Items.Refresh();
					}
				}
				catch (Exception ex)
				{
					ex.Log(_process);
				}
				if (saveType == ProcessHandlerSaveBehaviour.OnExit && _dataCollection.IxriNoSettings.AutomaticReservingOfPositions && !_automaticReservingOfPositionsInProgress)
				{
					if (_process.ProcessVariation == ProcessVariation.Confirmation)
					{
						// The flag is set for the duration of ReservePositions so that, if
						// reserving saves this process again, both reservation blocks in this
						// method are skipped on that inner call.
						_automaticReservingOfPositionsInProgress = true;
						ProcessHandlerPositionsTabUserControl.ReservePositions(true);
						_automaticReservingOfPositionsInProgress = false;
					}
				}
				if(_dataCollection.IxriNoSettings.AutomaticCommissionCalculation)
				{
					ExpendituresUserControl.CalculateKickbacks();
				}

				// Writes the stored process's identifier back into the general tab, since the save
				// steps above may have changed it.
				ProcessHandlerGeneralTabUserControl.TextBoxIdentifier.Text = _process.Identifier;

				if (CheckBoxBelvidorExport.IsChecked == true) {
					AsyncTransferController.MarkChangesFromRevisionBeforeForBelvidorExport(_dataCollection, _process);
				}

				return true;
			}
			catch (Exception e)
			{
				// Any exception in the storing and follow-up steps is logged and reported as
				// false; changes stored before the exception remain.
				e.Log(CurrentStorable);
				return false;
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// Stores only general fields, status, comments, receipt data, tracking identifiers,
		/// notices and templates. It returns true when no process is loaded, and false on a
		/// validation failure, leaving the process untouched, or when an exception is raised.
		/// </summary>
		private bool SaveProcessPostPrint()
		{
			var returnValue = true;
			if (_process != null)
			{
				var errorMessage = String.Empty;
				// Validation runs in post-print mode, and errorMessage is filled by reference for
				// the popup.
				var valid = ProcessHandlerGeneralTabUserControl.TabProcessIsValid(ref errorMessage, postPrintValidation: true);
				if (!valid)
				{
					PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
					returnValue = false;
				}
				if (valid)
				{
					_process.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
					// The change time comes from the server, not the local clock.
					_process.Changed = SynchronizingLogDataAccessObject.GetServerTime(_dataCollection);
					try
					{
						SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.PotratoFull);
						SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
						// Applies the status chosen in the combo box; the direct cast requires a
						// ProcessStatus item, and anything else throws into the catch below.
						_process.ChangeStatus((ProcessStatus)ProcessHandlerGeneralTabUserControl.ComboBoxStatus.SelectedItem);
						_process.UpdateStatus();
						// Return values of this and the later SaveNotices, SaveProcessTemplates
						// and SaveDirectoryDocuments calls are not checked, so their failures do
						// not change the result.
						SaveTrackingIdentifiers(_process);
						_process.StoreAndUpdateTrackingIdentifier();
						_process.Comment = ProcessHandlerGeneralTabUserControl.TextBoxCommentary.Text;
						_process.Comment2 = ProcessHandlerGeneralTabUserControl.TextBoxCommentary2.Text;
						_process.Comment3 = ProcessHandlerGeneralTabUserControl.TextBoxCommentary3.Text;
						_process.ReceiptDocument = ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocument;
						_process.RemovedReceipt = ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.RemovedDocument;
						_process.ReceiptDate = ProcessHandlerGeneralTabUserControl.DatePickerReceiptDate.SelectedDate;
						_process.ReceiptNumber = ProcessHandlerGeneralTabUserControl.TextBoxReceiptNumber.Text;
						_process.CostCenter = ProcessHandlerGeneralTabUserControl.ComboBoxCostCenter.SelectedItem as CostCenter;
						_process.CounterCostCenter = ProcessHandlerGeneralTabUserControl.ComboBoxCounterCostCenter.SelectedItem as CostCenter;
                        // The date is taken from the form only for a cancelled invoice or credit
                        // note that has not been exported.
                        if(_process != null && _process.IsExported == false && _process.ProcessVariation.In(ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote))
						{
							_process.Date = ProcessHandlerGeneralTabUserControl.DatePickerDate.SelectedDate;
						}
                        // As in the full save, FA export release can only be switched on here.
                        if (!_process.ReleasedForFAExport)
                        {
                            if (CheckBoxReleasedForFAExport.IsChecked.Value)
                            {
                                _process.ReleasedForFAExport = CheckBoxReleasedForFAExport.IsChecked.Value;
							}
						}
						_process.ReleasedForStorageMonitors = CheckBoxReleasedForStorageMonitors.IsChecked.Value;

                        // The identifier from the text box is applied only while the process has
                        // none, so an existing identifier is kept.
                        if (string.IsNullOrEmpty(_process.Identifier) && !string.IsNullOrEmpty(ProcessHandlerGeneralTabUserControl.TextBoxIdentifier.Text))
						{
							_process.Identifier = ProcessHandlerGeneralTabUserControl.TextBoxIdentifier.Text;
						}		
						StoringProcessor.HandleStorable(_process);
						var syncObject = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
						// An EDIT synchronizing log entry is written for the stored process
						// alongside the EDITED history.
						syncObject.CreateSynchronizingLog(_process, "EDIT");
						var history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
						//eine History erstellen...
						HistoryHandlerController.AddHistory(_dataCollection, history);
						TabManager tm = TabManager.Instance(Owner, null, _dataCollection);
						SaveNotices(_process);
						SaveProcessTemplates(_process);
                        // Directory documents are saved on this path only for cancelled invoices.
                        if(_process.ProcessVariation == ProcessVariation.CancelledInvoice)
						{
							SaveDirectoryDocuments(_process);
						}
						tm.RefreshDataGrid(TabManagerTabs.Process);
						tm.RefreshDataGrid(TabManagerTabs.Dashboard);
					}
					catch (Exception e)
					{
						e.Log(CurrentStorable);
						returnValue = false;
					}
					finally
					{
						SplashScreenFactory.StopSplashScreen();
					}
				}
			}
			return returnValue;
		}

		private bool SavePositions(Process process)
		{
			return ProcessHandlerPositionsTabUserControl.SavePositions(process);
		}

		private bool SavePositionCalculation(Process process)
		{
			return PositionCalculationUserControl.Save(process);
		}

		private bool SaveEvent(Process process)
		{


			// The event tab gets the process together with the handler's process type.
			var result = ProcessHandlerEventTabUserControl.SaveEvent(process, _processType);
			if (!result)
			{
				// On failure the event tab is brought to the front so the user sees where the save
				// stopped.
				TabControl.SelectedItem = TabItemEvent;
			}
			return result;
		}

		private bool SaveTimeTable(Process process)
		{
			return ProcessHandlerTimeTableTabUserControl.Save(process);
		}

		private bool SaveProcess(Process process)
		{
			return ProcessHandlerGeneralTabUserControl.SaveProcess(process);			
		}

		private void ResetHasChangedFlag()
		{
			// Clears change flags after a save or load; the positions are copied to a list before
			// the static overload walks them.
			ResetHasChangedFlag(_process, _positions.ToList());
			for (var i = 0; i < _workingDays.Count; i++)
			{
				_workingDays[i].HasChanged = false;
			}

			for (var i = 0; i < ImageUserControl.Images.Count; i++)
			{
				ImageUserControl.Images[i].HasChanged = false;
			}

			for (var i = 0; i < DocumentUserControl.Documents.Count; i++)
			{
				DocumentUserControl.Documents[i].HasChanged = false;
			}

			for (var i = 0; i < NoticeUserControl.Notices.Count; i++)
			{
				NoticeUserControl.Notices[i].HasChanged = false;
			}
		}

		/// <summary>
		/// Either argument may be null, in which case that part is skipped.
		/// </summary>
		public static void ResetHasChangedFlag(Process process, IEnumerable<Position> positions)
		{
			if (process != null) process.HasChanged = false;

			if (positions != null)
			{
				foreach (var position in positions)
				{
					position.HasChanged = false;
				}
			}
		}

		private void ForceNotice()
		{
			// Forwards the handler's state; CheckForcedEditNotesOnExit is set by SaveFullProcess
			// after an existing process was edited.
			ForceNotice(this, _dataCollection, _process, _processType, CheckForcedEditNotesOnExit);
		}
	}
}
