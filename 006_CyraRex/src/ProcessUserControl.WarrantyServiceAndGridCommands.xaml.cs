/*
 * Command handlers for the process tab, run against the rows selected in DataGridProcesses and the
 * shared _dataCollection. The largest handler turns selected service confirmations with warranty
 * articles into new service processes, one per warranty supplier, and links each source process to
 * them. The other handlers select or edit processes, open dialogs, toggle the highlighting chart,
 * or set and clear export flags on the selection. Every handler catches and logs its own
 * exceptions, and most re-render the grid after they change data.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace CyraRex
{
	/// <summary>
	/// Interaction logic for ProcessUserControl.xaml
	/// </summary>
	public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
	{
		#region ******* commands *******

		/// <summary>
		/// Keeps only confirmed service processes that have warranty positions, drops those already
		/// linked by a WarrantyServiceForSupplier connection, and collects a block of positions per
		/// source position and warranty supplier into one new process per supplier, which is stored
		/// at the end.
		/// </summary>
		private void CommandCreateWarrantyServiceForSupplierExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingControls);
				_dataCollection.AppendArchivedProcesses();
				List<Process> selectedProcesses = DataGridProcesses.SelectedItems.Cast<Process>().ToList();
				selectedProcesses = selectedProcesses.Where(p => p.ProcessType == ProcessType.ServiceProcess && p.ProcessVariation == ProcessVariation.Confirmation && p.ServiceHasWarrantyPositions).ToList();
				// A fresh, empty node network is assigned before Load, so that afterwards it holds
				// only the WarrantyServiceForSupplier connections found for the selected
				// processes.
				ProcessNodeNetworkStorer nodeNetworkStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
				BasicNodeNetworkController<Process, ProcessNodeConnection> remove = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
				nodeNetworkStorer.NodeNetwork = new BasicNodeNetwork<Process, ProcessNodeConnection>();
				nodeNetworkStorer.NodeNetwork.NodeConnections = new List<ProcessNodeConnection>();
				nodeNetworkStorer.NodeNetwork.Nodes = new List<Process>();
				nodeNetworkStorer.Load(selectedProcesses, ProcessNodeConnectionType.WarrantyServiceForSupplier);

				// A process that appears as either node of a loaded connection already has a
				// warranty process. Removing it here stops a second run of the command from
				// creating another one for it.
				selectedProcesses = selectedProcesses.Where(p => !nodeNetworkStorer.NodeNetwork.NodeConnections.Any(pnc => pnc.Node1Hashcode == p.Hashcode || pnc.Node2Hashcode == p.Hashcode)).ToList();
				bool hasValidProcesses = false;

                // The dictionary is keyed by supplier across all selected processes. If two source
                // processes have warranty articles for the same supplier, both feed their
                // positions into a single new process.
                Dictionary<Supplier, Process> newWarrantyServiceProcesses = new Dictionary<Supplier, Process>();
                // Holds only the most recently reserved number, so that the catch below can log it
                // if storing fails.
                GenericNumber reservedNumber = null;

                try
				{
					if (selectedProcesses.Count > 0)
					{
						// Flags are read once for the whole list. New processes get
						// IsAutomatedServiceProcess below, so a process this command created is
						// skipped if it is selected later.
						FlagCollection flagsAutomatedServices = FlagsController.GetFlags(selectedProcesses.ToList(), FlagType.IsAutomatedServiceProcess);
						foreach (Process process in selectedProcesses)
						{
							if (!flagsAutomatedServices.IsSet(process))
							{
								// The process is loaded and augmented before
								// ServiceDevicePositions and article data are read from it.
								process.Load(false, true);
								process.AugmentAll(_dataCollection);
								// Null when the process has no service device positions. Otherwise
								// these are the positions with at least one warranty article.
								List<Position> warrantyServicePositions = process.ServiceDevicePositions?.Where(pos => pos.Articles.Any(pa => pa.IsWarranty)).ToList();

								// if a position has multi sources, each source probably has its own service rates and no warranty.
								// next block creates a list of key value pairs where the service supplier is the key, to get for each distinct warranty service supplier one key.

								if (warrantyServicePositions != null)
								{
									// Each article of each position is paired with its article's
									// warranty supplier and grouped by position and supplier. A
									// position holding warranty articles of suppliers X and Y
									// therefore yields one group for X and one for Y.
									foreach (var group in warrantyServicePositions.SelectMany(pos => pos.Articles.Select(pa => new { Position = pos, Supplier = pa.Article?.ServiceWarrantyForSupplier, ProcessArticle = pa })).GroupBy(d => new { d.Position, d.Supplier }))
									{
										Supplier serviceWarrantySupplier = group.Key.Supplier;
										Position warrantyServicePosition = group.Key.Position;

										// Articles with no article or no warranty supplier fall
										// into a group with a null key, which is ignored.
										if (serviceWarrantySupplier != null)
										{
											if (!newWarrantyServiceProcesses.ContainsKey(serviceWarrantySupplier))
											{
												// A number is reserved only when a supplier gets its
												// first new process.
												reservedNumber = _dataCollection.GenericNumberAssignments.GetGenericNumber(process.Client, ProcessType.ServiceProcess, ProcessVariation.Confirmation);
                                                Process newWarrantyServiceProcess = ProcessController.CreateWarrantyServiceProcess(_dataCollection, process.Client, serviceWarrantySupplier, reservedNumber, process.Project, process.EventName);
                                                FlagsController.SetFlag(newWarrantyServiceProcess, FlagType.IsAutomatedServiceProcess);
                                                newWarrantyServiceProcesses.Add(serviceWarrantySupplier, newWarrantyServiceProcess);
											}

											if (newWarrantyServiceProcesses.ContainsKey(serviceWarrantySupplier))
											{
												Process newWarrantyServiceProcess = newWarrantyServiceProcesses[serviceWarrantySupplier];
												// Set once any group produces positions. If it stays
												// false, an information dialog is shown instead.
												hasValidProcesses = true;
												// This connection is what the filter above finds on
												// later runs.
												OrderConnectionController.Connect(_dataCollection, process, newWarrantyServiceProcess, ProcessNodeConnectionType.WarrantyServiceForSupplier);

												List<Position> newPositions = new List<Position>();
												// Header text position for the block, left out of
												// totals. Its name fills the translation template
												// with the source position name and the comma-joined
												// serial numbers of that position's warranty
												// articles, for example "A1, B2".
												Position newTextPositionForWarrantyDevice = new Position();
												newTextPositionForWarrantyDevice.PositionType = PositionType.Text;
												newTextPositionForWarrantyDevice.WorkingDays = newWarrantyServiceProcess.WorkingDays;
												newTextPositionForWarrantyDevice.ConsiderInTotalCalculation = false;
												newTextPositionForWarrantyDevice.IsLoaded = true;
												newTextPositionForWarrantyDevice.NameTranslated = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("WarrantyServiceDeviceTextPosition"), warrantyServicePosition.NameTranslated, string.Join(", ", warrantyServicePosition.Articles.Where(pa => pa.IsWarranty).Select(pa => pa.Article?.SerialNumber)));
												newTextPositionForWarrantyDevice.FormattedTextTranslated = newTextPositionForWarrantyDevice.NameTranslated;
												newTextPositionForWarrantyDevice.PositionSubtotalType = PositionSubtotalType.Undefined;
												newTextPositionForWarrantyDevice.ResetsSubtotal = false;
                                                newTextPositionForWarrantyDevice.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                                                newTextPositionForWarrantyDevice.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    							newPositions.Add(newTextPositionForWarrantyDevice);

												// One copy of the source position is made for each
												// article in the group, and the counter numbers them
												// in their names. Two articles for supplier X give
												// copies numbered 1 and 2.
												int counter = 0;
												foreach (var item in group)
                                                {
													Position newWarrantyPosition = new Position();
													item.Position.Clone(ref newWarrantyPosition);
													newWarrantyPosition.Process = newWarrantyServiceProcess;
													newWarrantyPosition.Name = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("WarrantyServicePositionPlaceholder"), newWarrantyPosition.Name, (++counter).ToString());
													// In each copy, RemoveAll keeps only the warranty
													// articles of this supplier.
													newWarrantyPosition.Pos = -1;
													// Non-warranty articles and warranty articles of
													// other suppliers are removed from the copy only;
													// the source position keeps them.
													newWarrantyPosition.Articles.RemoveAll(pa => !pa.IsWarranty || !Equals(pa.Article?.ServiceWarrantyForSupplier, serviceWarrantySupplier));
													newPositions.Add(newWarrantyPosition);
                                                }

												// Each block ends with a line position whose
												// formatted text is the RTF page break.
												Position newAuxiliaryPositionForDividingPage = new Position();
												newAuxiliaryPositionForDividingPage.PositionType = PositionType.Line;
												newAuxiliaryPositionForDividingPage.IsLoaded = true;
												newAuxiliaryPositionForDividingPage.Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("HorizontalLine");
												newAuxiliaryPositionForDividingPage.NameTranslated = newAuxiliaryPositionForDividingPage.Name;
												newAuxiliaryPositionForDividingPage.FormattedText = RtfController.RtfPageBreak;
												// Name translations for the line position are saved
												// before it is inserted.
												ProcessController.SaveNameTranslationsForAuxiliaryPosition(_dataCollection, newAuxiliaryPositionForDividingPage, newAuxiliaryPositionForDividingPage.Name);
												newPositions.Add(newAuxiliaryPositionForDividingPage);
												// The header, the copies and the line are inserted
												// in that order.
												InsertNewPositions(newWarrantyServiceProcess, newPositions);
											}
										}
									}
								}
							}
						}
					}

					// New processes are stored only after every source process has been handled.
					// They are then added to the collection and get a CREATED history entry.
					foreach (Process newProcess in newWarrantyServiceProcesses.Values)
					{
						StoringProcessor.HandleStorable(newProcess);
						_dataCollection.Processes.Add(newProcess);
						HistoryHandlerController.AddHistory(_dataCollection, ProcessController.CreateHistoryForProcess(_dataCollection, newProcess, HistoryAction.GetAction(_dataCollection.Configuration, "CREATED")), true);
					}
				}
				catch (Exception)
				{
					// The reserved number is logged and the exception rethrown, so the outer catch
					// logs it again and finally closes the splash screen.
					ExceptionLog.Log("Identifier " + reservedNumber?.ToPatternString() + "reserved but process not saved.", _dataCollection.Configuration.LogPath);
					throw;
				}

				// The splash screen is stopped before the information dialog opens. Finally stops
				// it again on every path, including exceptions.
				SplashScreenFactory.StopSplashScreen();

				if (!hasValidProcesses)
				{
					PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoWarrantyProcessesCreated"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Info"));
				}

				ReRenderDataGrid();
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
		/// Passes the selected items that are processes to the shared rental helper. Finally stops
		/// the splash screen whether the helper returns or throws.
		/// </summary>
		private void CommandLackQuantitiesCreateNewRentalProcessExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.LackQuantitiesCreateNewRentalProcess_Executed(this, e, SelectedItems.OfType<Process>());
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
		/// Same as the rental variant, but calls the selling helper.
		/// </summary>
		private void CommandLackQuantitiesCreateNewSellingProcessExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ProcessCommands.LackQuantitiesCreateNewSellingProcess_Executed(this, e, SelectedItems.OfType<Process>());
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
		/// Does nothing when no main grid process is remembered. Otherwise selects it in
		/// DataGridProcesses.
		/// </summary>
		private void CommandSelectProcessInMainGridExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_selectedMainGridProcess != null)
				{
					SelectProcessInDataGrid(_dataCollection, _owner, DataGridProcesses, _selectedMainGridProcess, true);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// The process is selected first. CommandEditProcess then runs with no parameter or target,
		/// so it has only the current state to go on.
		/// </summary>
		private void CommandEditProcessInMainGridExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_selectedMainGridProcess != null)
				{
					SelectProcess((Process)_selectedMainGridProcess);
					CommandEditProcess.Execute(null, null);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CommandShowHideHighlighting_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Flips the chart between Collapsed and Visible.
				GridHightlightingChart.Visibility = GridHightlightingChart.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

				// The configuration setting follows the new visibility, and the toggle button text
				// is then refreshed to match.
				_dataCollection.Configuration.ShowProcessHightlightingChart = !(GridHightlightingChart.Visibility == Visibility.Collapsed);
				TranslateHighlightingChartToggleButton();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CommandSelectProcessInChildrenGridExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_rootProcessForConnectedProcesses != null)
				{
					SelectProcessInDataGrid(_dataCollection, _owner, DataGridProcesses, _rootProcessForConnectedProcesses, true);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// _selectedItem may not be a process, in which case null is passed on to AugmentForm. The
		/// grid is re-rendered after the dialog closes.
		/// </summary>
		private void CommandShowUnplannedPositionsForTransportExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var selectedProcess = _selectedItem as Process;
				var handler = new ShowUnplannedPositionsForTransportHandler(_dataCollection, TabManager.GetInstantiatedTabManager());
				handler.AugmentForm(selectedProcess);
				handler.Owner = _owner;
				handler.ShowDialog();

				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CommandCashDiscountCalculatorExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var selectedProcess = _selectedItem as Process;
				// The calculator opens with the precalculated total, currency and tax, and uses a
				// discount of 0 when the process has no payment.
				var window = new CashDiscountCalculator(_dataCollection, selectedProcess.TotalPrecalculated, selectedProcess.Payment?.Discount ?? 0, selectedProcess.Currency, selectedProcess.Tax, true);
				window.Owner = _owner;
				window.ShowDialog();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// CommandSetReleasedForFAExportExecuted
		/// </summary>
		private void CommandSetReleasedForFAExportExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Runs only when the user confirms with OK.
				if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("MessageReleaseForFAExportQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("MessageReleaseForFAExportQuestionHeadline")) == MessageBoxResult.OK)
				{
					foreach (var item in _selectedItems)
					{
						var process = item as Process;

						// A new synchronizing log object is created for each selected item.
						var syncLogger = new SynchronizingLogDataAccessObject(_dataCollection);

						// Processes locked elsewhere are skipped without notice. The others are
						// locked, flagged, stored through SetReleasedForFAExport and released, in
						// that order.
						if (!syncLogger.ObjectIsLocked(process))
						{
							syncLogger.LockObject(process);

							process.ReleasedForFAExport = true;
							process.SetReleasedForFAExport();

							syncLogger.ReleaseObject(process);
						}
					}

					ReRenderDataGrid();
				}
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}

		/// <summary>
		/// CommandEditCancellationDetailsExecuted
		/// </summary>
		private void CommandEditCancellationDetailsExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var selectedProcess = _selectedItem as Process;

				// Allows updates to an archived process while the dialog is open. The flag is
				// reset after the dialog closes.
				selectedProcess.CanUpdateWhileIsArchived = true;

				var handler = new CancellationDetailsHandler(_dataCollection) { Owner = _owner };
				handler.AugmentForm(selectedProcess);
				handler.ShowDialog();

				selectedProcess.CanUpdateWhileIsArchived = false;

				ReRenderDataGrid();
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}

		/// <summary>
		/// CommandResetFlagDATEV2Executed
		/// </summary>
		private void CommandResetFlagDATEV2Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Runs only on Yes. For each selected process it removes the InvoiceExported flag
				// and writes a DATEV2EXPORTUNLOCKED history entry.
				if (MessageBoxResult.Yes == PopupControls.YesNoDialogue(_owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.GetTranslation("PopupReleaseDATEV2"), DataCollection.CurrentInstance.GetTranslation("GridDATEV2"), MessageBoxResult.None))
				{
					foreach (Process process in _selectedItems)
					{
						FlagsController.RemoveFlag(process, FlagType.InvoiceExported);
						HistoryHandlerController.CreateHistory(_dataCollection, "DATEV2EXPORTUNLOCKED", HistoryParticipatorType.Process, process);
					}

					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// CommandCreateProcessReminderExecuted
		/// </summary>
		private void CommandCreateProcessReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The reminder dialog is filled from the selected process before it is shown.
				if (_selectedItem != null)
				{
					var reminderWindow = new NewReminderHandler(_owner, _dataCollection, ReminderType.Reminder) { Owner = _owner };
					reminderWindow.SetValuesFromProcess(_dataCollection, _selectedItem as Process);
					reminderWindow.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Works like the main-grid edit command, but on the root of the connected-processes view.
		/// </summary>
		private void CommandEditProcessInChildrenGridExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_rootProcessForConnectedProcesses != null)
				{
					SelectProcess((Process)_rootProcessForConnectedProcesses);
					CommandEditProcess.Execute(null, null);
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
