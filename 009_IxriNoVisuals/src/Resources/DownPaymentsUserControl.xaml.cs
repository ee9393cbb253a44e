/*
 * Keeps a working list of down payments for one process, shows it in a grid and writes the changes
 * back to storage on Save. Initialize must run first: it creates the lists, translates the
 * buttons, binds the four routed commands and builds the grid columns. AugmentForm then loads the
 * process's positions and down payments and marks which ones are already invoiced or credited.
 * Add, Edit and Generate first work out how much value is still free, from the positions, the
 * discount, the existing down payments and the invoiced total, and pass that cap to a dialog.
 * Deleted items wait in a separate list until Save stores them, removes them from the data
 * collection and brings the process's down payments in line with the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
	public partial class DownPaymentsUserControl : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Null until AugmentForm runs, and the cap calculations then count the invoiced total as
		/// zero.
		/// </summary>
		private Process _process;
		/// <summary>
		/// Replaced as a whole by the setter, AugmentForm or RefreshPositions, and read only to
		/// work out the offered total.
		/// </summary>
		private List<Position> _positions;
		private decimal _processDiscount;
		/// <summary>
		/// The list bound to the grid; AugmentForm appends to it without clearing it first.
		/// </summary>
		private List<DownPayment> _downPayments;
		/// <summary>
		/// Holds deleted items until Save stores them as deleted, and Save empties it afterwards.
		/// </summary>
		private List<DownPayment> _removedDownPayments;
		private DataCollection _dataCollection;
		private Window _owner;
		/// <summary>
		/// Changed only through EnableReadOnlyForm; when set, all four can-execute handlers return
		/// false.
		/// </summary>
		private bool _isReadOnly;

		public List<Position> Positions
		{
			get
			{
				return _positions;
			}
			set
			{
				_positions = value;
			}
		}

		public decimal ProcessDiscount
		{
			get
			{
				return _processDiscount;
			}
			set
			{
				_processDiscount = value;
			}
		}

		public DateTime? FirstWorkingDay { get; set; }

		public DateTime? LastWorkingDay { get; set; }

		/// <summary>
		/// Public command fields; HandleCommandBindings connects them to the buttons, and the
		/// double-click handler calls CommandEdit and CommandAdd directly.
		/// </summary>
		public RoutedCommand CommandGenerateTimedDownPayments = new RoutedCommand();

		public RoutedCommand CommandAdd = new RoutedCommand();

		public RoutedCommand CommandEdit = new RoutedCommand();

		public RoutedCommand CommandDelete = new RoutedCommand();


		public DownPaymentsUserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must run before any other member, because the lists are null and the data collection is
		/// unset until now; _dataCollection is assigned first since the translation and column
		/// setup read it.
		/// </summary>
		public void Initialize(Window owner, DataCollection dataCollection)
		{
			_dataCollection = dataCollection;
			_owner = owner;
			_downPayments = new List<DownPayment>();
			_removedDownPayments = new List<DownPayment>();
			_positions = new List<Position>();
			TranslateControls();
			HandleCommandBindings();
			InitializeDataGrid();
		}

		public void TranslateControls()
		{
			var controlTranslator = ControlTranslator.Instance(_dataCollection);
			controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");
			controlTranslator.TranslateButton(ButtonGenerateTimedDownPayments, "ButtonGenerateTimedDownPayments");
			controlTranslator.TranslateButton(ButtonNewDownPayment, "ButtonNew");
			controlTranslator.TranslateButton(ButtonEditDownPayment, "ButtonEdit");
			controlTranslator.TranslateButton(ButtonDeleteDownPayment, "ButtonDelete");
		}

		private void HandleCommandBindings()
		{
			var commandBindingGenerateTimedDownPayments = new CommandBinding(CommandGenerateTimedDownPayments, CommandGenerateTimedDownPayments_Executed, CanAddDownPayment);
			CommandBindings.Add(commandBindingGenerateTimedDownPayments);
			ButtonGenerateTimedDownPayments.Command = CommandGenerateTimedDownPayments;

			var commandBindingAdd = new CommandBinding(CommandAdd, CommandAdd_Executed, CanAddDownPayment);
			CommandBindings.Add(commandBindingAdd);
			ButtonNewDownPayment.Command = CommandAdd;

			var commandBindingEdit = new CommandBinding(CommandEdit, CommandEdit_Executed, CanEditDownPayment);
			CommandBindings.Add(commandBindingEdit);
			ButtonEditDownPayment.Command = CommandEdit;

			var commandBindingDelete = new CommandBinding(CommandDelete, CommandDelete_Executed, CanDeleteDownPayment);
			CommandBindings.Add(commandBindingDelete);
			ButtonDeleteDownPayment.Command = CommandDelete;
		}

		/// <summary>
		/// Shared by Generate and Add; only the read-only flag decides.
		/// </summary>
		private void CanAddDownPayment(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !_isReadOnly;
		}

		/// <summary>
		/// Edit needs exactly one selected down payment that is neither invoiced nor credited.
		/// </summary>
		private void CanEditDownPayment(object sender, CanExecuteRoutedEventArgs e)
		{
			if (!_isReadOnly && DataGridDownPayments.SelectedItems.Count == 1 && DataGridDownPayments.SelectedItem is DownPayment downPayment && !downPayment.IsInvoiced && !downPayment.IsCredited)
				e.CanExecute = true;
			else
			{
				e.CanExecute = false;
			}
		}

		private void CanDeleteDownPayment(object sender, CanExecuteRoutedEventArgs e)
		{
			// With nothing selected, All returns true and the button stays enabled; the delete
			// handler then does nothing because Any is false.
			e.CanExecute = !_isReadOnly && DataGridDownPayments.SelectedItems.OfType<DownPayment>().All(d => !d.IsInvoiced && !d.IsCredited);
		}


		public void InitializeDataGrid()
		{
			// Clearing first lets this run again without adding the columns twice.
			DataGridDownPayments.Columns.Clear();
			var configuration = _dataCollection.Configuration;
			DataGridControls.RenderDataGridColumns(DataGridDownPayments, configuration.DownPaymentColumns, true, 0);
		}

		public void AugmentForm(Process process)
		{
			_process = process;
			_positions = process.Positions.ToList();
			_downPayments.AddRange(process.DownPayments);
			foreach (var d in _downPayments)
			{
				// Recomputed from the data collection so that the Edit and Delete checks see the
				// current billing state.
				d.IsInvoiced = DownPaymentController.CheckIfFullyInvoiceBilled(_dataCollection, d);
				d.IsCredited = DownPaymentController.CheckIfFullyCreditedInvoiceBilled(_dataCollection, d);
			}
			RefreshDataGrid();
		}

		public void RefreshPositions(List<Position> positions)
		{
			_positions = positions;
		}

		public void EnableReadOnlyForm(bool isReadOnly)
		{
			_isReadOnly = isReadOnly;
		}

		public void RefreshDataGrid()
		{
			// Setting the source to null first makes the grid drop its old view; the new source is
			// a fresh ordering with the earliest DueDate first.
			DataGridDownPayments.ItemsSource = null;
			DataGridDownPayments.ItemsSource = _downPayments.OrderBy(dp => dp.DueDate);
		}

		private void CommandEdit_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (DataGridDownPayments.SelectedItem is DownPayment downPayment)
				{
					var totalOfferedGrossPrecalculated = Process.CalculateTotalValue(_positions, _processDiscount);

					// Leaving out the edited payment frees up its own value, so it can keep or
					// change its amount within the cap.
					var sumAlreadyDownPayments = _downPayments.Where(dp => dp != downPayment).Sum(dp => dp.Value);
					var sumInvoiced = _downPayments.Where(dp => dp != downPayment && dp.IsInvoiced).Sum(dp => dp.Value);
					var sumCredited = _downPayments.Where(dp => dp != downPayment && dp.IsCredited).Sum(dp => dp.Value);
					// Example: offered 1000, other payments 300 (100 of them invoiced, none
					// credited), process invoiced total 250 gives (1000 − 300) − (250 − 100 + 0) =
					// 550. Unlike Add, no positive cap is needed before the dialog opens.
					var maxValue = (totalOfferedGrossPrecalculated - sumAlreadyDownPayments) - ((_process?.TotalInvoicedGrossPrecalculated ?? decimal.Zero) - sumInvoiced + sumCredited);
					var downPaymentPositionHandler = new DownPaymentPositionHandler(_dataCollection, _process, totalOfferedGrossPrecalculated, maxValue, downPayment)
					{
						Owner = _owner
					};
					downPaymentPositionHandler.ShowDialog();
					if (downPaymentPositionHandler.Saved)
					{
						// The list itself is not changed here; HasChanged flags the payment for
						// saving, and the refresh sorts it again by DueDate.
						downPaymentPositionHandler.DownPayment.HasChanged = true;
						RefreshDataGrid();
					}
				}
			}
			catch (Exception exception)
			{
				exception.Log(null);
			}
		}

		private void CommandGenerateTimedDownPayments_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				// Same cap as in Edit, except that every existing down payment counts against it.
				var totalOfferedGrossPrecalculated = Process.CalculateTotalValue(_positions, _processDiscount);
				var sumExistingDownPayments = _downPayments.Sum(dp => dp.Value);
				var sumInvoiced = _downPayments.Where(dp => dp.IsInvoiced).Sum(dp => dp.Value);
				var sumCredited = _downPayments.Where(dp => dp.IsCredited).Sum(dp => dp.Value);
				var maxValue = (totalOfferedGrossPrecalculated - sumExistingDownPayments) -
							 ((_process?.TotalInvoicedGrossPrecalculated ?? decimal.Zero) - sumInvoiced + sumCredited);

				// Zero or negative headroom is rejected here and does not open the
				// dialog.
				if (maxValue > decimal.Zero)
				{
					var generateTimedDownPaymentsHandler = new GenerateTimedDownPaymentsHandler(_dataCollection, FirstWorkingDay, LastWorkingDay, maxValue)
					{
						Owner = _owner
					};
					generateTimedDownPaymentsHandler.ShowDialog();
					if (generateTimedDownPaymentsHandler.Saved)
					{
						// Generated payments are added together and are stored only on Save.
						_downPayments.AddRange(generateTimedDownPaymentsHandler.DownPayments);
						RefreshDataGrid();
					}
				}
				else
				{
					PopupControls.InformationDialogue(_owner, _dataCollection.Configuration,
						_dataCollection.GetTranslation("InfoMessageNoDownPaymentValueLeft"),
						_dataCollection.GetTranslation("InfoMessageNoDownPaymentValueLeftHeadline"));
				}
			}
			catch (Exception exception)
			{
				exception.Log(null);
			}
		}

		private void CommandAdd_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				var totalOfferedGrossPrecalculated = Process.CalculateTotalValue(_positions, _processDiscount);
				var sumAlreadyDownPayments = _downPayments.Sum(dp => dp.Value);
				var sumInvoiced = _downPayments.Where(dp => dp.IsInvoiced).Sum(dp => dp.Value);
				var sumCredited = _downPayments.Where(dp => dp.IsCredited).Sum(dp => dp.Value);
				var maxValue = (totalOfferedGrossPrecalculated - sumAlreadyDownPayments) -
							   ((_process?.TotalInvoicedGrossPrecalculated ?? decimal.Zero) - sumInvoiced + sumCredited);

				// A zero or negative cap shows the "no value left" notice and is not
				// passed on to the dialog.
				if(maxValue > decimal.Zero)
				{
					var downPaymentPositionHandler = new DownPaymentPositionHandler(_dataCollection, _process, totalOfferedGrossPrecalculated, maxValue)
					{
						Owner = _owner
					};
					downPaymentPositionHandler.ShowDialog();
					if(downPaymentPositionHandler.Saved)
					{
						// The new payment has no Process set yet; Save assigns one.
						_downPayments.Add(downPaymentPositionHandler.DownPayment);
						RefreshDataGrid();
					}
				}
				else
				{
					PopupControls.InformationDialogue(_owner, _dataCollection.Configuration,
						_dataCollection.GetTranslation("InfoMessageNoDownPaymentValueLeft"),
						_dataCollection.GetTranslation("InfoMessageNoDownPaymentValueLeftHeadline"));
				}
			}
			catch (Exception exception)
			{
				exception.Log(null);
			}
		}

		private void CommandDelete_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				var downPayments = DataGridDownPayments.SelectedItems.OfType<DownPayment>();
				// The confirmation appears only when at least one down payment is selected.
				if (downPayments != null && downPayments.Any() && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "DownPayment") == MessageBoxResult.OK)
				{
					foreach (var downPayment in downPayments)
					{
						// The payment is flagged and moved to the removed list right away, but it
						// is stored as deleted only in Save.
						downPayment.IsDeleted = true;
						_removedDownPayments.Add(downPayment);
						_downPayments.Remove(downPayment);
					}

					RefreshDataGrid();
				}
			}
			catch (Exception exception)
			{
				exception.Log(null);
			}
		}

		/// <summary>
		/// A double-click inside a grid row edits the selected payment; a double-click anywhere
		/// else in the grid, such as the empty area, starts adding a new one.
		/// </summary>
		private void DataGridDownPayments_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				var source = e.MouseDevice.DirectlyOver;
				if (source != null && source is System.Windows.FrameworkElement element)
				{
					var dataGridRow = element.FindAncestor<DataGridRow>();
					if (dataGridRow != null)
					{
						CommandEdit.Execute(null, null);
					}
					else
					{
						CommandAdd.Execute(null, null);
					}
				}
			}
			catch (Exception exception)
			{
				exception.Log(null);
			}
		}


		/// <summary>
		/// Always returns true and never changes errorMessage.
		/// </summary>
		public bool IsValid(ref string errorMessage)
		{
			return true;
		}

		/// <summary>
		/// Removed items are flagged and stored first and then taken out of the data collection;
		/// the rest are attached to the process and saved; then the process list drops the removed
		/// items and gains the current ones. Clearing the removed list at the end keeps a second
		/// Save from storing them again. It always returns true, and any exception reaches the
		/// caller.
		/// </summary>
		public bool Save(Process process)
		{
			_removedDownPayments.ForEach(d => d.IsDeleted = true);
			StoringProcessor.HandleStorable(_removedDownPayments);
			foreach (var downPayment in _removedDownPayments)
			{
				_dataCollection.DownPayments.Remove(downPayment);
			}

			_downPayments.ForEach(d => d.Process = process);
			DownPaymentController.SaveDownPayments(_dataCollection, _downPayments);

			process.DownPayments.RemoveAll(d => _removedDownPayments.Contains(d));
			process.DownPayments.AddUniqueRange(_downPayments);

			_removedDownPayments.Clear();


			return true;
		}
	}
}
