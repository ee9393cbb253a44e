/*
 * Handles the process list's routed commands for open payments, dunning blocks, grid selection,
 * position insertion and document conversion, using the shared fields _dataCollection, _owner and
 * _selectedItems or the SelectedItems property. The three open-payment exports gather export
 * objects from the current selection. The PDF path wraps them in one transient letter Process,
 * while the CSV and Excel paths hand them to a CSVAndExcelHandler dialog. The conversion, revision
 * and follow-up handlers only pass the selected Process items to the matching ProcessCommands
 * method. Every handler catches and logs its own exceptions instead of letting them leave the
 * command.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System;
using System.ComponentModel;
using System.Collections.Concurrent;
using IxriNo.DataWarehouse.Models.Helper;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;

namespace CyraRex
{
	public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
	{
		/// <summary>
		/// Builds a single letter-type Process that carries all open payments of the selection and
		/// sends it to PDF print. The splash screen is shown before any work and stopped in
		/// finally, so it also closes when an exception is logged.
		/// </summary>
		private void CommandExportOpenPaymentPdfExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Export);
				var openPaymentHelpers = new List<IExportable>();
				// The result is enumerated twice below, once by OrderBy and once by Max.
				var openPaymentObjects = ProcessOpenPaymentHelperController.GetOpenPaymentExportObjects(_dataCollection, _selectedItems);
				// Sorted ascending by InvoiceDueDate, so the payment due first comes first. For
				// payments due on days 20, 5 and 12 the list becomes 5, 12, 20.
				openPaymentHelpers.AddRange(openPaymentObjects.OrderBy(h => h.InvoiceDueDate));
				// With no open payments nothing is exported and the splash screen just closes.
				// This guard also means Max only ever runs on a non-empty set.
				if (openPaymentHelpers.Count > 0)
				{
					// Person and Agent come from the first selected item only, even when several
					// processes are selected. If that item is not a Process, the cast throws and
					// the catch block logs it. In the example above, OpenPaymentsLastDueDate is
					// 20, the latest due date.
					var p = new Process
					{
						Person = ((Process)_selectedItems[0]).Person,
						Agent = ((Process)_selectedItems[0]).Agent,
						OpenPayments = openPaymentHelpers,
						ProcessVariation = ProcessVariation.Letter,
						ProcessType = ProcessType.LetterProcess,
						OpenPaymentsLastDueDate = openPaymentObjects.Max(h => h.InvoiceDueDate)
					};
					// The transient process is passed as the only exportable; it is not added to
					// _dataCollection here.
					ExportHandlerController.ExportPdfPrint(_owner, _dataCollection, new List<IExportable>() { p }, 0, true, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
				}

			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(false);
			}
		}

		/// <summary>
		/// Exports the open payments of the selection in CSV mode. Unlike the PDF export, the
		/// objects are passed unsorted and no splash screen is shown.
		/// </summary>
		private void CommandExportOpenPaymentCSVExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var openPaymentHelpers = new List<IExportable>();
				openPaymentHelpers.AddRange(ProcessOpenPaymentHelperController.GetOpenPaymentExportObjects(_dataCollection, _selectedItems));
				if (openPaymentHelpers.Count > 0)
				{
					var csvAndExcelHandler = new CSVAndExcelHandler();
					// The handler is initialised with the data and its owner set before ShowDialog
					// blocks until the dialog is closed.
					csvAndExcelHandler.InitializeCsvMode(_dataCollection, openPaymentHelpers);
					csvAndExcelHandler.Owner = _owner;
					csvAndExcelHandler.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Same flow as the CSV export, but the handler is initialised in Excel mode. An empty
		/// result opens no dialog.
		/// </summary>
		private void CommandExportOpenPaymentXLSXExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var openPaymentHelpers = new List<IExportable>();
				openPaymentHelpers.AddRange(ProcessOpenPaymentHelperController.GetOpenPaymentExportObjects(_dataCollection, _selectedItems));
				if (openPaymentHelpers.Count > 0)
				{
					var csvAndExcelHandler = new CSVAndExcelHandler();
					csvAndExcelHandler.InitializeExcelMode(_dataCollection, openPaymentHelpers);
					csvAndExcelHandler.Owner = _owner;
					csvAndExcelHandler.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Opens the dunning block handler for the first selected item only, and only when that
		/// item is a Process. Any other item type does nothing. An exception from indexing the
		/// selection is caught and logged.
		/// </summary>
		private void CommandDunningBlockExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_selectedItems[0] is Process p)
				{
					var handler = new DunningBlockHandler(_dataCollection, p) { Owner = _owner };
					// The grid refresh runs right after Show returns. If Show does not wait for
					// the handler to close, the refresh happens at opening time rather than after
					// the edits.
					handler.Show();
					DataGridProcesses.Items.Refresh();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Selects and focuses a process in a JTDataGrid. A null grid does nothing, a null process
		/// clears the selection, and a process the grid does not contain only triggers a translated
		/// OK dialog when showMessageProcessNotFoundInGrid is true.
		/// </summary>
		private static void SelectProcessInDataGrid(DataCollection dataCollection, Window owner, JTDataGrid dataGrid, object process, bool showMessageProcessNotFoundInGrid = true)
		{
			if (dataGrid is null) return;

			if (process is not null)
			{
				if (dataGrid.Items.Contains(process))
				{
					// The row is scrolled into view and the layout updated first, so that a
					// container exists for a virtualized row before ContainerFromItem is asked for
					// it.
					dataGrid.ScrollIntoView(process);
					dataGrid.UpdateLayout();
					dataGrid.SelectedItem = process;
					
					var row = (ListViewItem)dataGrid.ItemContainerGenerator.ContainerFromItem(process);
					// ContainerFromItem can still return null if no container was generated; in
					// that case the row stays selected but unfocused.
					if (row != null)
					{
						// Focus has no effect on an element that is not focusable, so Focusable is
						// set first.
						row.Focusable = true;
						row.Focus();
					}
				}
				else if (showMessageProcessNotFoundInGrid)
				{
					PopupControls.OkDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("MessageProcessNotFoundInGrid"),
						dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineProcessNotFoundInGrid"));
				}
			}
			else
			{
				dataGrid.SelectedItem = null;
			}
		}

		/// <summary>
		/// Same steps as the JTDataGrid overload, for a plain DataGrid. Here the pattern match
		/// skips focusing when the container is missing or is not a DataGridRow.
		/// </summary>
		private static void SelectProcessInDataGrid(DataCollection dataCollection, Window owner, DataGrid dataGrid, object process, bool showMessageProcessNotFoundInGrid = true)
		{
			if (dataGrid is null) return;

			if (process is not null)
			{
				if (dataGrid.Items.Contains(process))
				{
					dataGrid.ScrollIntoView(process);
					dataGrid.UpdateLayout();
					dataGrid.SelectedItem = process;

					if (dataGrid.ItemContainerGenerator.ContainerFromItem(process) is DataGridRow row)
					{
						row.Focusable = true;
						row.Focus();
					}
				}
				else if (showMessageProcessNotFoundInGrid)
				{
					PopupControls.OkDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("MessageProcessNotFoundInGrid"),
						dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineProcessNotFoundInGrid"));
				}
			}
			else
			{
				dataGrid.SelectedItem = null;
			}
		}

		/// <summary>
		/// Appends positions to the end of process.Positions, numbering them on from the current
		/// count. If the process already has 3 positions, two new ones get Pos 3 and Pos 4.
		/// </summary>
		private void InsertNewPositions(Process process, IEnumerable<Position> positions)
		{
			int posI = process.Positions.Count;
			foreach (var pos in positions)
			{
				process.Positions.Add(pos);
				pos.Pos = posI;
				posI++;
				// The display index is recalculated after every single insertion, so it runs once
				// per new position over the whole list, and the last run covers all of them.
				Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, process.Positions);
			}
			// Every already stored position, not just the appended ones, is flagged as changed.
			// New positions that are not stored yet keep their flag untouched.
			foreach (var pos in process.Positions)
			{
				if (pos.IsStored)
				{
					pos.HasChanged = true;
				}
			}
		}

		#region Convert to ...

		/// <summary>
		/// Shows follow-ups for the selected processes. Unlike the conversion handlers, it passes
		/// no owner window.
		/// </summary>
		private void CommandShowFollowUpsExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// OfType drops selected items that are not Process instances, including nulls,
				// before they reach ProcessCommands.
				ProcessCommands.ShowFollowUps_Executed(this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				// The splash screen is stopped with true even after a logged exception.
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// Each conversion handler below follows the same pattern: it forwards _owner, this
		/// control, the event args and the selected processes to one ProcessCommands method, logs
		/// any exception, and stops the splash screen in finally.
		/// </summary>
		private void CommandConvertToOfferExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToOffer_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToConfirmationExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToConfirmation_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}

			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToFullInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToFullInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToPartialInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToPartialInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		#region Expand InvoiceHandling

		/// <summary>
		/// Belongs to the expanded invoice-handling group and follows the same forwarding pattern
		/// as the other conversions.
		/// </summary>
		private void CommandConvertToPartialRuntimeInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToPartialRuntimeInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToProformaInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToProformaInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToDownPaymentInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToDownPaymentInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToProgressBillingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToProgressBillingInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		#endregion

		/// <summary>
		/// Forwards credit-note conversion of the selected processes, with the same logging and
		/// splash-screen shutdown.
		/// </summary>
		private void CommandConvertToCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToCreditNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToConfigurableCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToConfigurableCreditNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToPartialRuntimeCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToPartialRuntimeCreditNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// Delivery-note conversions, full and partial, use the same forwarding pattern.
		/// </summary>
		private void CommandConvertToFullDeliveryNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToFullDeliveryNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToPartialDeliveryNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToPartialDeliveryNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// ReLi is the ProcessCommands target name used as it stands.
		/// </summary>
		private void CommandConvertToReLiExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToReLi_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// Unlike most neighbouring handlers, this one has no finally block, so no splash screen is
		/// stopped here.
		/// </summary>
		private void CommandConvertToReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToReminder_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CommandConvertToInquiryExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToInquiry_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToOrderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToOrder_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToFullIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToFullIncomingInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// As with the reminder conversion, no finally stops the splash screen in this handler.
		/// </summary>
		private void CommandConvertToPartialIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToPartialIncomingInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CommandConvertToDownPaymentIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToDownPaymentIncomingInvoice_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}

			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToIncomingCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToIncomingCreditNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToConfigurableIncomingCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToConfigurableIncomingCreditNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToReceiptNoteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToReceiptNote_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		private void CommandConvertToReturnDeliveryExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToReturnDelivery_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// This handler also has no finally block that stops the splash screen.
		/// </summary>
		private void CommandConvertServiceToOrder_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertServiceToOrder_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}


		/// <summary>
		/// Converts the selected processes to a letter through ProcessCommands. Splash-screen
		/// shutdown matches the other conversions.
		/// </summary>
		private void CommandConvertToLetter_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertToLetter_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		#endregion

		/// <summary>
		/// Creates a revision of the selected processes. It sits outside the conversion region but
		/// uses the same forwarding, logging and splash-screen shutdown.
		/// </summary>
		private void CommandCreateRevisionExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.CreateRevision_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// Forwards the selected processes for conversion from selling to installation, following
		/// the same pattern.
		/// </summary>
		private void CommandConvertSellingToInstallation_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.ConvertSellingToInstallation_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}

		/// <summary>
		/// Forwards the selection to CreateConfirmationRevisionType1_Executed, which decides how
		/// the revision is made.
		/// </summary>
		private void CommandCreateConfirmationRevisionType1Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.CreateConfirmationRevisionType1_Executed(_owner, this, e, SelectedItems.OfType<Process>());
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true);
			}
		}
	}
}
