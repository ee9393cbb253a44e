/*
 * A WPF dialog that lets the user choose how much of each position of a source process to bill
 * into a target invoice process, and which serial numbers go with it. The constructor first
 * creates an invoice position and a credited-invoice position in the target for every down payment
 * of the source. It then builds the position grid, whose helper rows are rebuilt from the target
 * process, and wires translations and commands. Edits to row quantities go through
 * HandlePropertyChanged. Save runs only after FormIsValid passes, and it writes billed quantities,
 * settles the down payments and stores the processes. Cancel only releases the down-payment links
 * before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;
using System.Text;
using System.Windows.Controls.Primitives;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using ListSortDirection = System.ComponentModel.ListSortDirection;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Handler
{
	public partial class ConvertProcessToInvoiceHandler : Window
	{
		Window _owner;
		DataCollection _dataCollection;
		Process _sourceProcess;
		Process _targetProcess;
		List<ArticleDeliveryStatusHelper> _articleStatusList;
		/// <summary>
		/// When true, FillDataGrid skips the popup that reports a process as already fully billed.
		/// </summary>
		bool _silentFullConversion;
		/// <summary>
		/// Lists each down payment of the source process once, in the same order in which its
		/// positions were added to _downPaymentPositions.
		/// </summary>
		List<DownPayment> _downPayments;
		/// <summary>
		/// Holds two target positions per down payment, an invoice one and a credited-invoice one.
		/// Save sorts them by ChargedAmount, and Cancel releases their links.
		/// </summary>
		List<Position> _downPaymentPositions;
		/// <summary>
		/// When the caller passes a list, Save appends the source and target processes to it
		/// instead of storing them itself.
		/// </summary>
		List<IStorableBase> _storablesToStore;
		public List<Position> CountedPositions { get; private set; }
		public bool Saved { get; private set; }
		/// <summary>
		/// Set by FillDataGrid from the helper rows. It stays public so a caller can read it after
		/// construction.
		/// </summary>
		public bool FullyBilled { get; set; }
		/// <summary>
		/// Passed to RemoveEmptyPositions during Save.
		/// </summary>
		public bool KeepCumulativePositions { get; set; }
		public RoutedCommand CommandSave = new RoutedCommand();
		public RoutedCommand CommandCancel = new RoutedCommand();

		public ConvertProcessToInvoiceHandler(Window owner, DataCollection dataCollection, Process sourceProcess, Process targetProcess, bool silentFullConversion = false, List<IStorableBase> storablesToStore = null)
		{
			InitializeComponent();

			_owner = owner;
			Owner = owner;
			_storablesToStore = storablesToStore;
			_dataCollection = dataCollection;
			_sourceProcess = sourceProcess;
			_targetProcess = targetProcess;
			_silentFullConversion = silentFullConversion;
			_downPayments = new List<DownPayment>();
			_downPaymentPositions = new List<Position>();
			// Each down payment yields both positions up front. This lets the user bill or credit
			// either one, and lets Save and Cancel later find the references on the down payment
			// by position hashcode.
			foreach (DownPayment downPayment in sourceProcess.DownPayments)
			{
				_downPaymentPositions.Add(DownPaymentController.CreateInvoicePosition(dataCollection, targetProcess, downPayment));
				_downPaymentPositions.Add(DownPaymentController.CreateCreditedInvoicePosition(dataCollection, targetProcess, downPayment));
				_downPayments.Add(downPayment);
			}
			// create and fill columns
			InitializeDataGrid();

			// translate controls
			TranslateControls();

			// handle command bindings
			HandleCommandBindings();
		}

		/// <summary>
		/// Routing the buttons through commands means Ctrl+S, Ctrl+Enter and Escape reach the same
		/// Save and Cancel handlers as the mouse.
		/// </summary>
		public void HandleCommandBindings()
		{
			// bind command to save method
			CommandBinding cmdSaveBinding = new CommandBinding(CommandSave, SaveButton_Click);
			CommandBindings.Add(cmdSaveBinding);
			SaveButton.Command = CommandSave;

			// bind command to cancel method
			CommandBinding cmdCancelBinding = new CommandBinding(CommandCancel, CancelButton_Click);
			CommandBindings.Add(cmdCancelBinding);
			CancelButton.Command = CommandCancel;

			// assign keyboard shortcuts
			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		void TranslateControls()
		{
			//Translate UI
			CultureControls.InitializeCulture(_dataCollection);
			var controlTranslator = ControlTranslator.Instance(_dataCollection);

			controlTranslator.TranslateWindow(this, "ProcessConvertToInvoice");
			controlTranslator.TranslateLabel(Headline, "ProcessBillingPositions");
			controlTranslator.TranslateLabel(HeadlineArticles, "FormArticles");
			controlTranslator.TranslateButton(AutomaticBillingButton, "ProcessAutomaticBilling");
			controlTranslator.TranslateCheckbox(CheckBoxFilterHideFullyBilledPositions, "GridHideFullyBilledPositions");
			controlTranslator.TranslateLabel(LabelFilterType, "FormFilterType");
			controlTranslator.TranslateComboBoxItem(ComboBoxItemOnlyArticles, "ComboBoxItemOnlyServices");
			controlTranslator.TranslateComboBoxItem(ComboBoxItemOnlyDownPayment, "ComboBoxItemOnlyDownPayments");
			controlTranslator.TranslateButton(SaveButton, "ButtonSave");
			controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
		}

		/// <summary>
		/// The row style is derived from the shared DataGridRowStyle. A data trigger swaps in
		/// HighlightingBackColor as the background whenever HighlightingBackGroundIsShown is true.
		/// The configured columns are rendered first, and the quantity column is then inserted at
		/// index 0 so it always appears leftmost.
		/// </summary>
		private void InitializeDataGrid()
		{
			//Clear and recreate Datagrid
			DataGridPositions.Columns.Clear();
			Style rowStyle = new Style(typeof(DataGridRow), (Style)FindResource("DataGridRowStyle"));
			DataTrigger dataTrigger = new DataTrigger
			{
				Value = true,
				Binding = new Binding("HighlightingBackGroundIsShown")
			};

			dataTrigger.Setters.Add(new Setter(DataGridRow.BackgroundProperty, new Binding("HighlightingBackColor")));

			rowStyle.Triggers.Add(dataTrigger);
			DataGridPositions.RowStyle = rowStyle;

			DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessConvertToInvoiceColumns);

			DataGridColumn checkColumn = DataGridFactory.CreateCustomizedCellStyleColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridBillQuantity"), (Style)FindResource("DataGridStyleColumnBillingPositionCheckbox"));

			DataGridPositions.Columns.Insert(0, checkColumn);

			DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors);

			//Fill the Datagrid with the values
			FillDataGrid();
		}

		/// <summary>
		/// The rows shown come from the target process, not from _sourceProcess. _sourceProcess is
		/// only used here to preselect amounts marked for invoicing.
		/// </summary>
		void FillDataGrid()
		{
			DataGridPositions.ItemsSource = null;
			// Reload target process positions: there might be a manually added position that needs to be loaded
			string escapedRootProcessHashcode = _targetProcess.RootProcessHashcode?.Replace("\\", "\\\\").Replace("'", "''");
			_dataCollection.AppendProcesses(string.Format(" `RootProcessHashcode`='{0}'", escapedRootProcessHashcode), null, null);
			// The order of steps matters: preselection, the fully-billed check and the serial
			// seeding all run on this freshly built list before it is split and stored in
			// _articleStatusList.
			List<ArticleDeliveryStatusHelper> articleDeliveryStatusList = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection, _targetProcess, true, false, true, true);

			// Preselect existing positions of target process in dataGrid
			DisposalController.PreSelectServicePosition(_targetProcess, articleDeliveryStatusList);
			// PreSelect MarkedForInvoice Articles
			DisposalController.PreSelectMarkedForInvoiceAmount(_sourceProcess, articleDeliveryStatusList);


			// Check if fully billed
			FullyBilled = ArticleDeliveryController.CheckIfFullyBilled(articleDeliveryStatusList);
			// With silent conversion the check still sets FullyBilled, but no dialog appears.
			if (FullyBilled && !_silentFullConversion)
			{
				PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyBilledMessage"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyBilledMessageHeadline"));
			}

			// search for persisted serials
			foreach (ArticleDeliveryStatusHelper articleStatus in articleDeliveryStatusList)
			{
				// Subscribing every row routes every later quantity edit through the clamping and
				// container logic in HandlePropertyChanged.
				articleStatus.PropertyChanged += HandlePropertyChanged;
				// Only serials that CanBillSerial accepts for the current client become selectable
				// candidates.
				List<SelectionHelper<Serial>> serialSelectorCandidates = SelectionHelper<Serial>.CreateSelectableObjectList(
					articleStatus
						.Position
						.Serials
						.Where((s) => SerialDeliveryController.CanBillSerial(_dataCollection.Client, s))
						.ToList());
				if (serialSelectorCandidates.Count > 0)
				{
					// A single empty WarehouseStoragePlaceArticle is created to carry the
					// selectors, and only when the row has no storage place articles yet. Existing
					// storage place articles are left untouched, so the candidates are not
					// attached to them.
					if (articleStatus.WarehouseStoragePlaceArticles == null || articleStatus.WarehouseStoragePlaceArticles.Count == 0)
					{
						articleStatus.WarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>()
						{
							new WarehouseStoragePlaceArticle()
						};
						articleStatus.WarehouseStoragePlaceArticles[0].SerialSelectors = serialSelectorCandidates;
					}
				}
			}

			// Down-payment rows are ordered by net total, largest first, with ties broken by name.
			// For example, totals 500, 200 and −200 appear in that order.
			List<ArticleDeliveryStatusHelper> articleDeliveryStatusListSorted = articleDeliveryStatusList
				.Where( adsh => adsh.Position?.PositionType == PositionType.DownPayment)
				.OrderByDescending(adsh => adsh.Position?.TotalNet)
				.ThenBy(adsh => adsh.Name)
				.ToList();
			List<ArticleDeliveryStatusHelper> articleDeliveryStatusListNotDownPayment = articleDeliveryStatusList
				.Where(adsh => adsh.Position?.PositionType != PositionType.DownPayment)
				.ToList();

			// Rows that are not down payments keep their original order, and the sorted
			// down-payment rows are appended after them.
			_articleStatusList = articleDeliveryStatusListNotDownPayment;
			_articleStatusList.AddRange(articleDeliveryStatusListSorted);

			FilterDataGridPositions();
		}

		/// <summary>
		/// Filters a copy, so _articleStatusList always keeps every row. Clearing ItemsSource
		/// before reassigning it makes the grid rebuild from the new list.
		/// </summary>
		public void FilterDataGridPositions()
		{
			//DataGrid filtering based on checkboxes
			if (_articleStatusList != null)
			{
				List<ArticleDeliveryStatusHelper> filteredlist = _articleStatusList.ToList();

				DataGridPositions.ItemsSource = null;

				if (CheckBoxFilterHideFullyBilledPositions.IsChecked.Value)
				{
					// A row counts as fully billed once BilledQuantity reaches WantedQuantity.
					// Credited quantity is ignored here.
					filteredlist = filteredlist.Where(adsh => adsh.BilledQuantity < adsh.WantedQuantity).ToList();
				}
				if (ComboBoxFilterType.SelectedItem == ComboBoxItemOnlyArticles)
				{
					filteredlist = filteredlist
						.Where(adsh => adsh.Position?.PositionType != PositionType.DownPayment)
						.ToList();
				}
				else if (ComboBoxFilterType.SelectedItem == ComboBoxItemOnlyDownPayment)
				{
					filteredlist = filteredlist
						.Where(adsh => adsh.Position?.PositionType == PositionType.DownPayment)
						.ToList();
				}

				DataGridPositions.ItemsSource = filteredlist;
			}
		}

		/// <summary>
		/// The open quantity is WantedQuantity minus (BilledQuantity minus CreditedQuantity). For
		/// example, wanted 10, billed 6 and credited 2 leave 6 open. For a flat-rate position, any
		/// nonzero selection other than 6 is snapped to 6, while 0 stays 0. For any other position,
		/// only a selection above 6 is lowered to 6.
		/// </summary>
		void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ArticleDeliveryStatusHelper changedArticleStatus = sender as ArticleDeliveryStatusHelper;

			// BillingType allways supposes that the total quantity needs to be billed
			if (changedArticleStatus.Position?.BillingType == BillingType.FlatRate && changedArticleStatus.SelectedQuantity != 0 && changedArticleStatus.SelectedQuantity != changedArticleStatus.WantedQuantity - (changedArticleStatus.BilledQuantity - changedArticleStatus.CreditedQuantity))
			{
				changedArticleStatus.SelectedQuantity = changedArticleStatus.WantedQuantity - (changedArticleStatus.BilledQuantity - changedArticleStatus.CreditedQuantity);
			}
			else if (changedArticleStatus.SelectedQuantity > changedArticleStatus.WantedQuantity - (changedArticleStatus.BilledQuantity - changedArticleStatus.CreditedQuantity))
			{
				changedArticleStatus.SelectedQuantity = changedArticleStatus.WantedQuantity - (changedArticleStatus.BilledQuantity - changedArticleStatus.CreditedQuantity);
			}

			// For a container, each sub-position's selection follows the container in proportion
			// to their wanted quantities. For example, container wanted 2, sub wanted 6 and
			// container selected 1 give the sub 1 × (6 / 2) = 3. The guard on WantedQuantity
			// avoids dividing by zero.
			if (changedArticleStatus.Position?.ArticleSummary?.ArticleVariation == ArticleVariation.Container)
			{
				// Sub-positions are looked up among the positions of all current rows, then
				// matched back to their row by hashcode.
				IndexedStorableDictionary<Position> sourceProcessPositions = new IndexedStorableDictionary<Position>();
				sourceProcessPositions.AddRange(_articleStatusList.Where(asl => asl.Position != null).Select(asl => asl.Position).ToList());
				foreach (Position subPosition in PositionController.GetSubPositions(sourceProcessPositions, changedArticleStatus.Position))
				{
					ArticleDeliveryStatusHelper subArticleStatus = _articleStatusList.FirstOrDefault(asl => asl.Position?.Hashcode == subPosition.Hashcode);
					if (changedArticleStatus.WantedQuantity != 0)
					{
						subArticleStatus.SelectedQuantity = changedArticleStatus.SelectedQuantity * (subArticleStatus.WantedQuantity / changedArticleStatus.WantedQuantity);
					}
				}
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			AutomateBilling();
		}

		/// <summary>
		/// Clears any down-payment references that point at the positions created in the
		/// constructor. Nothing else is stored on cancel.
		/// </summary>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				ResetDownPaymentPositionHashcodes(_downPaymentPositions, _downPayments);
				Close();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// The window closes only after a successful save. If validation fails, the popup shows the
		/// collected messages and the dialog stays open for correction.
		/// </summary>
		private void SaveButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				string errorMessage = string.Empty;
				if (FormIsValid(ref errorMessage))
				{
					Save();
					Close();
				}
				else
				{
					PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// The article and serial grids are enabled only for rows whose article uses serials and
		/// has storage place articles. Of those, only entries that are not in use and are either
		/// unassigned or assigned to the source root process are listed. Every selection change
		/// clears the article selection and the serial grid.
		/// </summary>
		private void DataGridPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				ArticleDeliveryStatusHelper selectedArticleDeliveryStatus = (ArticleDeliveryStatusHelper)DataGridPositions.SelectedItem;
				if (selectedArticleDeliveryStatus != null)
				{
					// only if article has serial numbers more than one article can be selected
					if (selectedArticleDeliveryStatus.Summary != null && selectedArticleDeliveryStatus.Summary.UseSerials && selectedArticleDeliveryStatus.WarehouseStoragePlaceArticles != null && selectedArticleDeliveryStatus.WarehouseStoragePlaceArticles.Count > 0)
					{
						DataGridSerials.Visibility = Visibility.Visible;
						DataGridArticles.IsEnabled = true;
						DataGridArticles.ItemsSource = selectedArticleDeliveryStatus.WarehouseStoragePlaceArticles
							.Where(wspa => !wspa.IsInUse && (string.IsNullOrEmpty(wspa.ProcessHashcode) || wspa.ProcessHashcode == _sourceProcess.RootProcessHashcode));
					}
					else
					{
						DataGridSerials.Visibility = Visibility.Hidden;
						DataGridArticles.ItemsSource = null;
						DataGridArticles.IsEnabled = false;
					}
					DataGridArticles.Items.Refresh();
					DataGridArticles.SelectedItem = null;
					DataGridSerials.ItemsSource = null;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Serial columns are rebuilt on every article selection, with a checkbox bound to
		/// IsSelected placed first. Serials are listed sorted by serial number.
		/// </summary>
		private void DataGridArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				DataGridSerials.Columns.Clear();
				DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, "", "IsSelected"));
				DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialChooseColumns);
				WarehouseStoragePlaceArticle selectedArticle = (WarehouseStoragePlaceArticle)DataGridArticles.SelectedItem;
				if (selectedArticle != null && selectedArticle.SerialSelectors != null)
				{
					DataGridSerials.ItemsSource = selectedArticle.SerialSelectors.OrderBy(s => s.Content.SerialNumber);
					DataGridSerials.Items.Refresh();
				}
				else
				{
					DataGridSerials.ItemsSource = null;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// TryFullBilling changes the row objects in place, so refreshing the grid's items is
		/// enough to show the new quantities.
		/// </summary>
		public void AutomateBilling()
		{
			try
			{
				ArticleDeliveryController.TryFullBilling(_articleStatusList);

				DataGridPositions.Items.Refresh();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Builds a combined message and returns whether saving may proceed. The serial check
		/// applies only to REGULAR articles that use serials, and only when the target is not an
		/// incoming invoice. With IgnoreSerialsValidationForInvoices off, the number of ticked
		/// serials must equal SelectedQuantity. With it on, the number may be lower but not higher,
		/// so 2 ticked for a quantity of 3 passes. The first failing row stops the loop, and
		/// isFullBilling only chooses which message text is used.
		/// </summary>
		public bool FormIsValid(ref string errorMessage, bool isFullBilling = false)
		{
			bool isValid = true;
			StringBuilder errorMessageBuffer = new StringBuilder();

			if (_articleStatusList.Where(h => h != null).All(h => h.SelectedQuantity == 0))
			{
				errorMessageBuffer.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToInvoiceNeedsQuantity"));
			}
			foreach (ArticleDeliveryStatusHelper articleStatus in _articleStatusList)
			{
				if (articleStatus.WarehouseStoragePlaceArticles.Count != 0)
				{
					List<SelectionHelper<Serial>> selectedSerials = articleStatus.WarehouseStoragePlaceArticles
						.Where(w => w.SerialSelectors != null)
						.SelectMany(w => w.SerialSelectors)
						.ToList();
					if (articleStatus.Summary != null && articleStatus.Summary.ArticleVariation.Value == "REGULAR" && articleStatus.Summary.UseSerials && _targetProcess.ProcessVariation != ProcessVariation.IncomingInvoice)
					{
						if (!_dataCollection.IxriNoSettings.IgnoreSerialsValidationForInvoices || selectedSerials.Count(s => s.IsSelected) <= articleStatus.SelectedQuantity)
						{
							if (_dataCollection.IxriNoSettings.IgnoreSerialsValidationForInvoices || selectedSerials.Count(s => s.IsSelected) == articleStatus.SelectedQuantity)
							{
								continue;
							}
						}
						isValid = false;
						if (isFullBilling)
						{
							errorMessageBuffer.Append(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToFullInvoiceWrongSerialQuantity"), articleStatus.Summary.Name, articleStatus.Position.PosColumn));
							break;
						}
						errorMessageBuffer.Append(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToInvoiceWrongSerialQuantity"), articleStatus.Summary.Name, articleStatus.Position.PosColumn));
						break;
					}
				}
			}

			// A selected down-payment row with a positive net total cannot be combined with a
			// selected negative down-payment row or a selected article row.
			if (_articleStatusList.Where(a => a != null && a.SelectedQuantity > 0).Any(a => a.Position.PositionType == PositionType.DownPayment && a.Position.TotalNet > 0))
			{
				if (_articleStatusList.Where(a => a != null && a.SelectedQuantity > 0).Any(a => (a.Position.PositionType == PositionType.DownPayment && a.Position.TotalNet < 0) || a.Position.PositionType == PositionType.Article))
				{
					isValid = false;
					errorMessageBuffer.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToInvoiceDownPaymentError"));
				}
			}

			// Tax validation runs only when the earlier checks passed, and it can still clear
			// isValid through the ref parameter.
			if (isValid)
			{
				errorMessageBuffer.AppendLine(CashRegisterController.ValidatePositionTaxes(_dataCollection, _targetProcess.Positions, ref isValid));
			}

			errorMessage = errorMessageBuffer.ToString();
			return isValid;
		}

		/// <summary>
		/// For each row, the selected quantity becomes the billed quantity and the position's
		/// ChargedAmount, while the delivered quantity is reset to 0. Rows with a nonzero billed
		/// quantity that are not helper positions are bulk stored. Helper positions that are not
		/// meant to be shown are removed from the target.
		/// </summary>
		public void Save()
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

			Saved = true;
			List<ArticleDeliveryStatusHelper> articleDeliveryStatusSaveList = new List<ArticleDeliveryStatusHelper>();
			foreach (ArticleDeliveryStatusHelper articleStatus in _articleStatusList)
			{
				articleStatus.BilledQuantity = articleStatus.SelectedQuantity;
				articleStatus.DeliveredQuantity = 0;
				articleStatus.HasChanged = true;
				articleStatus.Position.ChargedAmount = articleStatus.BilledQuantity;
				articleStatus.Position.HasChanged = true;

				Position markedForSource = _sourceProcess.Positions[articleStatus.SourcePositionHashcode];
				if (markedForSource != null)
				{
					// The amount marked for invoicing on the source position is reduced by the
					// billed quantity but never goes below zero. For example, 5 marked and 7
					// selected leave 0.
					markedForSource.MarkedForInvoiceAmount = Math.Max(0, markedForSource.MarkedForInvoiceAmount - articleStatus.SelectedQuantity);

				}

				if (articleStatus.Article != null)
				{
					articleStatus.ArticleInstanceHashcode = articleStatus.Article.Hashcode;
				}
				if (articleStatus.BilledQuantity != 0 && !articleStatus.IsHelperPosition)
				{
					articleDeliveryStatusSaveList.Add(articleStatus);
				}
				else if (articleStatus.IsHelperPosition && !articleStatus.ShowHelperPosition)
				{
					ArticleDeliveryPositionController.RemovePosition(_targetProcess, articleStatus.Position);
				}
			}

			ArticleDeliveryStatusHelper.BulkStore(_dataCollection.Client, articleDeliveryStatusSaveList);

			// Down-payment positions that were not billed release their links so the down payment
			// stays available. Positions with ChargedAmount 1 count as covered and are handed to
			// each down payment for settlement on this invoice.
			List<Position> uncoveredDownPaymentPositions = _downPaymentPositions.Where(p => p.ChargedAmount == 0).ToList();
			ResetDownPaymentPositionHashcodes(uncoveredDownPaymentPositions, _downPayments);

			List<Position> coveredDownpaymentPositions = _downPaymentPositions.Where(p => p.ChargedAmount == 1).ToList();
			List<ProcessPayment> addedCreditCardPayments = new List<ProcessPayment>();
			foreach (DownPayment downPayment in _sourceProcess.DownPayments)
			{
				List<ProcessPayment> addedPayments = DownPaymentController.HandleDownPaymentForTargetInvoice(_dataCollection, _targetProcess, coveredDownpaymentPositions, downPayment);
				addedCreditCardPayments.AddRange(addedPayments);
			}

			// remove zero positions
			ArticleDeliveryPositionController.RemoveEmptyPositions(_targetProcess, KeepCumulativePositions);
			// for articles with serial numbers: apply the selected serials to the positions
			SerialDeliveryController.FilterSelectedSerialsInPositions(_dataCollection, _targetProcess, _articleStatusList, _targetProcess.ProcessVariation == ProcessVariation.IncomingInvoice ? SerialDeliveryStatusHelper.ActionType.IncomingBilled : SerialDeliveryStatusHelper.ActionType.Billed);

			StoringProcessor.HandleStorable(_targetProcess);

			_sourceProcess.UpdateValidationStatus();
			_targetProcess.HasChanged = true;
			// The target is stored above in both cases, because the payments added below are
			// attached to it.
			if (_storablesToStore != null)
			{
				_storablesToStore.AddUnique(_sourceProcess);
				_storablesToStore.AddUnique(_targetProcess);
			}
			else
			{
				StoringProcessor.HandleStorable(_sourceProcess);
				StoringProcessor.HandleStorable(_targetProcess);
			}
			// Payments returned by the down-payment settlement are added to the target, stored,
			// and each one gets its own book entry.
			foreach (var payment in addedCreditCardPayments)
			{
				_targetProcess.ProcessPayments.Add(payment);
				StoringProcessor.HandleStorable(payment);
				BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(_dataCollection, payment);
			}
			StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, _sourceProcess);
		}

		/// <summary>
		/// Builds lookups from each down payment's invoice and credited-invoice position hashcodes.
		/// For each given position with a matching hashcode, it clears both the position hashcode
		/// and the process hashcode on that side. ToDictionary throws if two down payments share
		/// the same hashcode.
		/// </summary>
		private void ResetDownPaymentPositionHashcodes(List<Position> positions, List<DownPayment> downPayments)
		{
			var invoiceDownPaymentsDict = _downPayments.Where(d => !string.IsNullOrEmpty(d.InvoicePositionHashcode)).ToDictionary(d => d.InvoicePositionHashcode);
			var creditedInvoiceDownPaymentsDict = _downPayments.Where(d => !string.IsNullOrEmpty(d.CreditedInvoicePositionHashcode)).ToDictionary(d => d.CreditedInvoicePositionHashcode);

			positions.ForEach((p) =>
			{
				if (invoiceDownPaymentsDict.TryGetValue(p.Hashcode, out DownPayment dp))
				{
					dp.InvoicePositionHashcode = null;
					dp.InvoiceProcessHashcode = null;
				}
				if (creditedInvoiceDownPaymentsDict.TryGetValue(p.Hashcode, out DownPayment creditedDp))
				{
					creditedDp.CreditedInvoicePositionHashcode = null;
					creditedDp.CreditedInvoiceProcessHashcode = null;
				}
			});
		}

		private void CheckBoxFilterHideBilledPositions_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				FilterDataGridPositions();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBoxFilterArticleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				FilterDataGridPositions();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void Window_SourceInitialized(object sender, EventArgs e)
		{
			try
			{
				this.HideMinimizeButton();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Ends the loading indicator once the window is shown and brings the dialog to the front.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.StopSplashScreen();
				Activate();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Returns focus to the owner window after the dialog closes.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				if (Owner != null)
				{
					Owner.Activate();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{

		}
	}
}
