/*
 * Runs a stock conversion window: the user picks source articles whose stock is taken out and
 * target articles whose stock is put in, and one save commits both sides. Articles are picked
 * through ArticleChooseHandler dialogs or AugmentForm. Each pick becomes a ConversionArticle
 * holding the article summary and selection lists for its instances, serials and warehouse storage
 * places, and the detail grids bind straight to those lists, so grid edits land on the objects
 * that save reads. On save, the check-out methods archive or reduce input stock and the check-in
 * methods create or raise output stock, each choosing its path by the summary's management type
 * and queueing changed objects and history entries in StorablesToStore. ArticleController and
 * StoringProcessor then write that queue, and the window closes with Saved set.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CyraRex.Buttons;
using CyraRex.Resources;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using CyraRex.Handler;

namespace CyraRex.Handler
{
	/// <summary>
	/// Interaction logic for ArticleConversionHandler.xaml
	/// </summary>
	public partial class ArticleConversionHandler : System.Windows.Window
	{
		#region Members

		#region Commands

		/// <summary>
		/// Window-local routed commands, one per button; HandleCommandBindings binds each one to
		/// its handler on this window and assigns it to its button.
		/// </summary>
		RoutedCommand CommandSave = new RoutedCommand();

		RoutedCommand CommandCancel = new RoutedCommand();

		RoutedCommand CommandAddSourceArticle = new RoutedCommand();

		RoutedCommand CommandDeleteSourceArticle = new RoutedCommand();

		RoutedCommand CommandAddTargetArticle = new RoutedCommand();

		RoutedCommand CommandDeleteTargetArticle = new RoutedCommand();

		RoutedCommand CommandAddTargetSerial = new RoutedCommand();

		RoutedCommand CommandDeleteTargetSerial = new RoutedCommand();

		#endregion Commands

		/// <summary>
		/// Shared data source: it supplies configuration, translations, storage places and
		/// summaries, and it receives new history entries and articles during save.
		/// </summary>
		DataCollection _dataCollection;

		/// <summary>
		/// Source rows shown in DataGridInputArticles. A List raises no change notifications, so
		/// the grid has to be rebound in ReRenderDataGrids after every change.
		/// </summary>
		List<ConversionArticle> InputArticles { get; set; }

		/// <summary>
		/// Target rows shown in DataGridOutputArticles; save puts stock into these.
		/// </summary>
		List<ConversionArticle> OutputArticles { get; set; }

		/// <summary>
		/// Everything the check-in and check-out passes changed or created, in queue order. The
		/// same summary can be queued several times, and only the quantity-write pass in save
		/// filters it with Distinct.
		/// </summary>
		List<IStorableBase> StorablesToStore { get; set; }

		/// <summary>
		/// Set once both check passes finish, so a repeated save does not apply the stock moves a
		/// second time.
		/// </summary>
		bool _conversionApplied;

		/// <summary>
		/// True only after a save ran to the end; it stays false on cancel or when save throws.
		/// </summary>
		public bool Saved { get; set; }

		#endregion Members

		#region Construct(s) & Initialize

		/// <summary>
		/// InitializeComponent must run first so the named controls exist. The three lists must
		/// exist before Initialize, because ReRenderDataGrids binds them and reads their Count.
		/// </summary>
		public ArticleConversionHandler(DataCollection dataCollection)
		{
			this.InitializeComponent();

			_dataCollection = dataCollection;

			InputArticles = new List<ConversionArticle>();

			OutputArticles = new List<ConversionArticle>();

			StorablesToStore = new List<IStorableBase>();

			Initialize();
		}

		/// <summary>
		/// Binds the commands, translates texts, builds the main grid columns from configuration
		/// and shows the empty lists. It also fills the storage place combo box that new target
		/// serials take their place from.
		/// </summary>
		private void Initialize()
		{
			HandleCommandBindings();

			TranslateControls();

			InitializeDataGridColumns();

			ReRenderDataGrids();

			this.ComboBoxSerialWarehouseStoragePlace.ItemsSource = _dataCollection.GetOrderedWarehouseStoragePlaces();
		}

		/// <summary>
		/// The input and target article grids share one configured column set, and the target
		/// serial grid has its own; the per-selection detail grids get their columns later, when a
		/// row is chosen.
		/// </summary>
		private void InitializeDataGridColumns()
		{
			DataGridControls.RenderDataGridColumns(DataGridInputArticles, _dataCollection.Configuration.ArticleConversionColumns, true);

			DataGridControls.RenderDataGridColumns(DataGridOutputArticles, _dataCollection.Configuration.ArticleConversionColumns, true);

			DataGridControls.RenderDataGridColumns(DataGridOutputArticleSerials, _dataCollection.Configuration.ArticleConversionSerialColumns, true);
		}

		#endregion Construct(s) & Initialize

		#region Public Function(s)

		/// <summary>
		/// Preloads source rows from the given instances. They are grouped by SummaryHashcode, each
		/// group's summary is looked up, and a row is added with that group's instances
		/// preselected. A group whose summary is not found is skipped, and a null or empty list
		/// changes nothing and skips the rerender. Example: five instances spread over two
		/// summaries yield two rows.
		/// </summary>
		public void AugmentForm(List<ArticleInstance> articles)
		{
			if (articles != null && articles.Count > 0)
			{
				foreach (var articleGroup in articles.GroupBy(a => a.SummaryHashcode))
				{
					var summary = _dataCollection.GetArticleSummary(articleGroup.Key);

					if (summary != null)
					{
						AddInputArticleSummary(summary, articleGroup.ToList());
					}
				}
				ReRenderDataGrids();
			}
		}

		#endregion Public Function(s)

		#region Render(ing)

		/// <summary>
		/// Collapses every detail grid, rebinds both article grids, then selects the first row of
		/// each non-empty list. Selecting that row raises a selection change the detail grids can
		/// react to.
		/// </summary>
		private void ReRenderDataGrids()
		{
			DataGridInputArticleSerials.Visibility = Visibility.Collapsed;

			DataGridInputArticleWspas.Visibility = Visibility.Collapsed;

			DataGridInputArticleInstances.Visibility = Visibility.Collapsed;

			DataGridOutputArticleSerials.Visibility = Visibility.Collapsed;

			DataGridOutputArticleWspas.Visibility = Visibility.Collapsed;

			// Clearing ItemsSource before assigning the same list again forces the grid to reread
			// it, since List<T> sends no change notice.
			DataGridInputArticles.ItemsSource = null;

			DataGridInputArticles.ItemsSource = InputArticles;

			DataGridOutputArticles.ItemsSource = null;

			DataGridOutputArticles.ItemsSource = OutputArticles;

			if (InputArticles.Count > 0)
			{
				this.DataGridInputArticles.SelectedIndex = 0;
			}
			if (OutputArticles.Count > 0)
			{
				this.DataGridOutputArticles.SelectedIndex = 0;
			}
		}

		#endregion Render(ing)

		#region Others

		/// <summary>
		/// Looks up display texts by key through the shared translator; the add and remove buttons
		/// of all three sections share the ButtonAdd and ButtonRemove keys.
		/// </summary>
		private void TranslateControls()
		{
			var ct = ControlTranslator.Instance(_dataCollection);

			ct.TranslateWindow(this, "ArticleConversionHandlerTitle");

			ct.TranslateButton(ButtonSave, "ButtonSave");

			ct.TranslateButton(ButtonCancel, "ButtonCancel");

			ct.TranslateButton(ButtonAddSourceArticle, "ButtonAdd");

			ct.TranslateButton(ButtonDeleteSourceArticle, "ButtonRemove");

			ct.TranslateButton(ButtonAddTargetArticle, "ButtonAdd");

			ct.TranslateButton(ButtonDeleteTargetArticle, "ButtonRemove");

			ct.TranslateButton(ButtonAddTargetSerial, "ButtonAdd");

			ct.TranslateButton(ButtonDeleteTargetSerial, "ButtonRemove");

			ct.TranslateLabel(NoDataLabelInputArticles, "NoDataFound");

			ct.TranslateLabel(NoDataLabelOutputArticleSummaries, "NoDataFound");

			ct.TranslateLabel(LabelInputArticles, "FormInputArticles");

			ct.TranslateLabel(LabelOutputArticles, "FormOutputArticles");
		}

		/// <summary>
		/// Only the two article delete commands get a can-execute check; the others have none, so
		/// their buttons stay enabled.
		/// </summary>
		private void HandleCommandBindings()
		{
			var bind_save = new CommandBinding(CommandSave, CommandSave_Executed);
			this.CommandBindings.Add(bind_save);
			ButtonSave.Command = CommandSave;

			var bind_cancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
			this.CommandBindings.Add(bind_cancel);
			ButtonCancel.Command = CommandCancel;

			var bind_add_source_article = new CommandBinding(CommandAddSourceArticle, CommandAddSourceArticle_Executed);
			this.CommandBindings.Add(bind_add_source_article);
			ButtonAddSourceArticle.Command = CommandAddSourceArticle;

			var bind_delete_source_article = new CommandBinding(CommandDeleteSourceArticle, CommandDeleteSourceArticle_Executed, CanDeleteSourceArticle);
			this.CommandBindings.Add(bind_delete_source_article);
			ButtonDeleteSourceArticle.Command = CommandDeleteSourceArticle;

			var bind_add_target_article = new CommandBinding(CommandAddTargetArticle, CommandAddTargetArticle_Executed);
			this.CommandBindings.Add(bind_add_target_article);
			ButtonAddTargetArticle.Command = CommandAddTargetArticle;

			var bind_delete_target_article = new CommandBinding(CommandDeleteTargetArticle, CommandDeleteTargetArticle_Executed, CanDeleteTargetArticle);
			this.CommandBindings.Add(bind_delete_target_article);
			ButtonDeleteTargetArticle.Command = CommandDeleteTargetArticle;

			var bind_add_target_serial = new CommandBinding(CommandAddTargetSerial, CommandAddTargetSerial_Executed);
			this.CommandBindings.Add(bind_add_target_serial);
			ButtonAddTargetSerial.Command = CommandAddTargetSerial;

			var bind_delete_target_serial = new CommandBinding(CommandDeleteTargetSerial, CommandDeleteTargetSerial_Executed);
			this.CommandBindings.Add(bind_delete_target_serial);
			ButtonDeleteTargetSerial.Command = CommandDeleteTargetSerial;
		}

		/// <summary>
		/// Allows deletion only while exactly one source row is selected.
		/// </summary>
		private void CanDeleteSourceArticle(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (this.DataGridInputArticles.SelectedItem != null && this.DataGridInputArticles.SelectedItems.Count == 1);
		}

		/// <summary>
		/// Same rule for target rows.
		/// </summary>
		private void CanDeleteTargetArticle(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (this.DataGridOutputArticles.SelectedItem != null && this.DataGridOutputArticles.SelectedItems.Count == 1);
		}

		private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// All inputs are checked out before any output is checked in, and stock is written
				// only after both passes. A failure anywhere jumps to the catch, which logs it and
				// leaves the window open with Saved false, but in-memory changes made before the
				// failure stay on the shared objects. Once both passes are through, a later Save
				// skips them and only writes and stores the collected storables again.
				if (!_conversionApplied)
				{
					foreach (var input in InputArticles)
					{
						CheckOutConversionInputArticle(input);
					}

					foreach (var output in OutputArticles)
					{
						CheckInConversionArticle(output);
					}
					_conversionApplied = true;
				}
				// Summaries are deduplicated here so each one's quantity changes are written once,
				// with forceWrite set.
				foreach (var storeArticleSummary in this.StorablesToStore.Where(st => st is ArticleSummary).Distinct())
				{
					ArticleController.ArticleWriteQuantityChanges(_dataCollection, storeArticleSummary as ArticleSummary, forceWrite: true);
				}
				// Every queued object, histories included, is passed to StoringProcessor in queue
				// order.
				foreach (var storable in this.StorablesToStore)
				{
					StoringProcessor.HandleStorable(storable);
				}
				Saved = true;
				Close();
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Closes without applying anything, so Saved stays false.
		/// </summary>
		private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Opens a modal chooser limited to selling and rental articles; only a confirmed choice
		/// adds a source row, and that row has no instances preselected.
		/// </summary>
		private void CommandAddSourceArticle_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var chooseArticle = new ArticleChooseHandler(_dataCollection, new List<ArticleType>() { ArticleType.Selling, ArticleType.Rental }, true);

				chooseArticle.Owner = this;

				chooseArticle.ShowDialog();

				if (chooseArticle.Saved)
				{
					AddInputArticleSummary(chooseArticle.CurrentSummary);

					ReRenderDataGrids();
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Builds a source row and appends it to InputArticles; callers must rerender afterwards.
		/// The instance list holds the summary's non-archived instances, ticking those contained in
		/// articles when that list is given. The serial list excludes archived, billed, delivered,
		/// deleted or reserved serials, so only free serials can be taken out. The place list
		/// covers only places the summary already has an entry for.
		/// </summary>
		private ConversionArticle AddInputArticleSummary(ArticleSummary summary, List<ArticleInstance> articles = null)
		{
			var input = new ConversionArticle();

			input.Summary = summary;

			if (articles != null && articles.Count > 0)
			{
				input.ArticleSelectors = SelectionHelper<ArticleInstance>.CreateSelectableObjectList(summary.ArticleInstances.Where(a => !a.IsArchived), a => articles.Contains(a), isSelectablePredicate: null);
			}
			else
			{
				input.ArticleSelectors = SelectionHelper<ArticleInstance>.CreateSelectableObjectList(summary.ArticleInstances.Where(a => !a.IsArchived), null);
			}

			input.SerialSelectors = SelectionHelper<Serial>.CreateSelectableObjectList(summary.Serials.Where(s => !s.IsArchived && !s.IsBilled && !s.IsDelivered && !s.IsDeleted && !s.IsReserved), null);

			input.WarehouseStoragePlaceSelectors = SelectionHelper<WarehouseStoragePlace>.CreateSelectableObjectList(summary.WarehouseStoragePlaces.Select(wspa => wspa.WarehouseStoragePlace), null);

			InputArticles.Add(input);

			return input;
		}
		/// <summary>
		/// Removes the selected source row; stock is only moved on save, so nothing else needs
		/// undoing.
		/// </summary>
		private void CommandDeleteSourceArticle_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (this.DataGridInputArticles.SelectedItem != null)
				{
					InputArticles.Remove(this.DataGridInputArticles.SelectedItem as ConversionArticle);

					ReRenderDataGrids();
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Builds a target row from the chosen summary. Its place list covers every storage place
		/// in the data collection rather than only the summary's own, so stock can be put into a
		/// place the article has no entry for yet. Its serial list takes all of the summary's
		/// serials without filtering.
		/// </summary>
		private void CommandAddTargetArticle_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var chooseArticle = new ArticleChooseHandler(_dataCollection, new List<ArticleType>() { ArticleType.Selling, ArticleType.Rental }, true);

				chooseArticle.Owner = this;

				chooseArticle.ShowDialog();

				if (chooseArticle.Saved)
				{
					var summary = chooseArticle.CurrentSummary;

					var output = new ConversionArticle();

					output.Summary = summary;

					output.ArticleSelectors = SelectionHelper<ArticleInstance>.CreateSelectableObjectList(summary.ArticleInstances.Where(a => !a.IsArchived), null);

					output.SerialSelectors = SelectionHelper<Serial>.CreateSelectableObjectList(summary.Serials, null);

					output.WarehouseStoragePlaceSelectors = SelectionHelper<WarehouseStoragePlace>.CreateSelectableObjectList(_dataCollection.WarehouseStoragePlaces, null);

					OutputArticles.Add(output);

					ReRenderDataGrids();
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Removes the selected target row together with any serials typed for it.
		/// </summary>
		private void CommandDeleteTargetArticle_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (this.DataGridOutputArticles.SelectedItem != null)
				{
					OutputArticles.Remove(this.DataGridOutputArticles.SelectedItem as ConversionArticle);

					ReRenderDataGrids();
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Queues the typed serial for the selected target row, together with the place chosen in
		/// the combo box, which may be none. Serial text already queued for that row is ignored and
		/// stays in the text box, while a successful add clears the box. Example: typing the same
		/// serial twice adds one row.
		/// </summary>
		private void CommandAddTargetSerial_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var conversionArticle = this.DataGridOutputArticles.SelectedItem as ConversionArticle;

				if (!conversionArticle.SelectedSerials.Any(sh => sh.Serial == TextBoxTargetSerial.Text))
				{
					var serialHelper = new SerialHelper();

					serialHelper.Serial = TextBoxTargetSerial.Text;

					serialHelper.WarehouseStoragePlace = this.ComboBoxSerialWarehouseStoragePlace.SelectedItem as WarehouseStoragePlace;

					conversionArticle.SelectedSerials.Add(serialHelper);

					ReRenderDataGridOutputArticleSerials();

					TextBoxTargetSerial.Text = string.Empty;
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Removes the selected serial from the selected target row's typed list and rebinds the
		/// serial grid.
		/// </summary>
		private void CommandDeleteTargetSerial_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (DataGridOutputArticleSerials.SelectedItem != null)
				{
					(this.DataGridOutputArticles.SelectedItem as ConversionArticle).SelectedSerials.Remove(this.DataGridOutputArticleSerials.SelectedItem as SerialHelper);

					ReRenderDataGridOutputArticleSerials();
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Chooses the path by management type. The three checks exclude each other, so at most one
		/// branch runs, and a null row or any other type does nothing.
		/// </summary>
		private void CheckInConversionArticle(ConversionArticle output)
		{
			if (output != null && output.Summary.ManagementType == ArticleManagementType.Instance)
			{
				CheckInConversionArticleInstance(output);
			}
			if (output != null && output.Summary.ManagementType == ArticleManagementType.MassArticle)
			{
				CheckInConversionArticleMass(output);
			}
			if (output != null && output.Summary.ManagementType == ArticleManagementType.NoManagement)
			{
				CheckInConversionArticleNoManagement(output);
			}
		}

		/// <summary>
		/// Puts stock in for a mass article. For serial-tracked summaries, ticked serials are
		/// detached from their previous summary and attached to this one, and AddUniqueRange keeps
		/// the list free of repeats. Each place selector then adds its quantity to the matching
		/// place entry, or to a new entry when none exists. Finally each typed serial becomes a new
		/// Serial counted into its place.
		/// </summary>
		private void CheckInConversionArticleMass(ConversionArticle output)
		{
			if (output != null && output.Summary != null && output.Summary.UseSerials)
			{
				var serials = output.SerialSelectors.Where(s => s.IsSelected).Select(s => s.Content).ToList();

				foreach (var serial in serials)
				{
					serial.Summary?.Serials.Remove(serial);

					serial.Summary = output.Summary;
				}
				output.Summary.Serials.AddUniqueRange(serials);

				StorablesToStore.AddRange(serials);
			}

			var hasChanged = false;

			// hasChanged is set for every selector whatever its quantity, so any non-empty
			// selector list queues the summary and a stock history entry. Example: an entry
			// holding 3 with 5 typed for that place becomes 8; a quantity of 0 still marks the
			// entry changed.
			foreach (var wspa in output.WarehouseStoragePlaceSelectors)
			{
				var wspaOnArticleSummary = output.Summary.WarehouseStoragePlaces.FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == wspa.Content.Hashcode);

				if (wspaOnArticleSummary != null)
				{
					wspaOnArticleSummary.Amount += wspa.SelectedQuantity;
					wspaOnArticleSummary.HasChanged = true;
				}
				else
				{
					// A new entry is made only for a positive quantity; zero or negative
					// quantities at places without an entry are dropped.
					if (wspa.SelectedQuantity > 0)
					{
						WarehouseStoragePlaceArticle newWspa = new WarehouseStoragePlaceArticle();
						newWspa.IsLoaded = true;
						newWspa.ArticleSummary = output.Summary;
						newWspa.Amount = wspa.SelectedQuantity;

						if (wspa.Content != null)
						{
							newWspa.WarehouseStoragePlace = wspa.Content;
							newWspa.WarehouseStoragePlaceHashcode = wspa.Content.Hashcode;
						}

						output.Summary.WareHouseStoragePlacesLoaded = true;
						output.Summary.WarehouseStoragePlaces.Add(newWspa);
					}
				}
				hasChanged = true;
			}
			if (hasChanged)
			{
				output.Summary.HasChanged = true;
				StorablesToStore.Add(output.Summary);

				var history = GetHistoryObject(output.Summary, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageStockChangedByConversion"));
				StorablesToStore.Add(history);
			}
			// Each typed serial adds one unit. The entry matching its place hashcode is raised by
			// one and its place is copied back onto the serial; if no entry matches, a new one
			// with amount 1 is added. The summary and a serial history entry are queued once per
			// serial.
			foreach (var serialHelper in output.SelectedSerials)
			{
				var serial = new Serial();

				serial.SerialNumber = serialHelper.Serial;

				if (serialHelper.WarehouseStoragePlace != null)
				{
					serial.WarehouseStoragePlace = serialHelper.WarehouseStoragePlace;

					serial.WarehouseStoragePlaceHashcode = serialHelper.WarehouseStoragePlace.Hashcode;
				}
				serial.Summary = output.Summary;

				output.Summary.Serials.Add(serial);

				serial.IsLoaded = true;

				StorablesToStore.Add(serial);

				var warehouseStoragePlaceArticle = output.Summary.WarehouseStoragePlaces.FirstOrDefault(wspa => wspa.WarehouseStoragePlaceHashcode == serial.WarehouseStoragePlaceHashcode);

				if (warehouseStoragePlaceArticle != null)
				{
					warehouseStoragePlaceArticle.HasChanged = true;

					warehouseStoragePlaceArticle.Amount++;

					serial.WarehouseStoragePlace = warehouseStoragePlaceArticle.WarehouseStoragePlace;

					serial.WarehouseStoragePlaceHashcode = warehouseStoragePlaceArticle.WarehouseStoragePlaceHashcode;
				}
				else
				{
					warehouseStoragePlaceArticle = new WarehouseStoragePlaceArticle();

					warehouseStoragePlaceArticle.IsLoaded = true;

					warehouseStoragePlaceArticle.Amount = 1;

					warehouseStoragePlaceArticle.WarehouseStoragePlace = serial.WarehouseStoragePlace;

					warehouseStoragePlaceArticle.WarehouseStoragePlaceHashcode = serial.WarehouseStoragePlaceHashcode;

					output.Summary.WarehouseStoragePlaces.Add(warehouseStoragePlaceArticle);
				}

				output.Summary.HasChanged = true;

				StorablesToStore.Add(output.Summary);

				var history = GetHistoryObject(serial, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSerialAddedByConversion"));

				StorablesToStore.Add(history);
			}
		}

		/// <summary>
		/// Creates an edit history entry for a serial, labelled with overrideName, marked changed
		/// and not stored, and owned by the current user. It is added to the data collection's
		/// history before being returned for queueing. The two overloads below differ only in
		/// participant type.
		/// </summary>
		private History GetHistoryObject(Serial serial, string overrideName)
		{
			var history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection, HistoryParticipatorType.Serial, serial);

			history.Source.OverrideName = overrideName;

			history.PersonUser = _dataCollection.CurrentUser;

			history.IsStored = false;

			history.IsLoaded = true;

			history.HasChanged = true;

			history.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

			_dataCollection.History.Add(history);

			return history;
		}
		/// <summary>
		/// Summary variant, used for stock-level changes and no-management conversions.
		/// </summary>
		private History GetHistoryObject(ArticleSummary summary, string overrideName)
		{
			var history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection, HistoryParticipatorType.ArticleSummary, summary);

			history.Source.OverrideName = overrideName;

			history.PersonUser = _dataCollection.CurrentUser;

			history.IsStored = false;

			history.IsLoaded = true;

			history.HasChanged = true;

			history.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

			_dataCollection.History.Add(history);

			return history;
		}

		/// <summary>
		/// Instance variant, used when instances are created or archived.
		/// </summary>
		private History GetHistoryObject(ArticleInstance article, string overrideName)
		{
			var history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection, HistoryParticipatorType.Article, article);

			history.Source.OverrideName = overrideName;

			history.PersonUser = _dataCollection.CurrentUser;

			history.IsStored = false;

			history.IsLoaded = true;

			history.HasChanged = true;

			history.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

			_dataCollection.History.Add(history);

			return history;
		}
		/// <summary>
		/// Puts stock in for an instance-managed article by creating one new instance per typed
		/// serial through a stock user control set up for the summary's article type. Each instance
		/// is added to the summary and the data collection and queued with its history. Place
		/// amounts are not changed here, and with no typed serials nothing is created.
		/// </summary>
		private void CheckInConversionArticleInstance(ConversionArticle output)
		{
			if (output != null && output.Summary != null)
			{
				var articleHandlerStockUserControl = new ArticleHandlerStockUserControl();

				articleHandlerStockUserControl.Initialize(this, _dataCollection, output.Summary.ArticleType, false, true);

				foreach (var selectedSerial in output.SelectedSerials)
				{
					var article = articleHandlerStockUserControl.CreateStockArticle(output.Summary);

					output.Summary.ArticleInstances.Add(article);

					// The typed serial number is applied to the new instance; without a typed
					// place, the instance keeps the place it was created with.
					article.SerialNumber = selectedSerial.Serial;

					if (selectedSerial.WarehouseStoragePlace != null)
					{
						article.WarehouseStoragePlace = selectedSerial.WarehouseStoragePlace;
					}
					var history = GetHistoryObject(article, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleConversion"));

					_dataCollection.AddUnique(article);

					StorablesToStore.Add(article);

					StorablesToStore.Add(history);
				}
			}
		}

		/// <summary>
		/// No-management articles carry no stock, so only a conversion history entry is made.
		/// GetHistoryObject already registers it in the data collection, and it is not added to
		/// StorablesToStore.
		/// </summary>
		private void CheckInConversionArticleNoManagement(ConversionArticle output)
		{
			if (output != null && output.Summary != null)
			{
				var history = GetHistoryObject(output.Summary, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleConversion"));
			}
		}

		/// <summary>
		/// Same exclusive choice as on check-in, here for removing input stock.
		/// </summary>
		private void CheckOutConversionInputArticle(ConversionArticle input)
		{
			if (input != null && input.Summary.ManagementType == ArticleManagementType.Instance)
			{
				CheckOutConversionInputArticleInstanceArticle(input);
			}
			if (input != null && input.Summary.ManagementType == ArticleManagementType.MassArticle)
			{
				CheckOutConversionInputArticleMassArticle(input);
			}
			if (input != null && input.Summary.ManagementType == ArticleManagementType.NoManagement)
			{
				CheckOutConversionInputArticleNoManagement(input);
			}
		}

		/// <summary>
		/// Takes stock out of a mass article. Each place with a non-zero selected quantity loses
		/// that amount, then ticked serials are archived and counted out of their place.
		/// </summary>
		private void CheckOutConversionInputArticleMassArticle(ConversionArticle input)
		{
			var hasChanged = false;
			foreach (var wspa in input.WarehouseStoragePlaceSelectors)
			{
				if (wspa.SelectedQuantity != 0)
				{
					var wspaOnArticleSummary = input.Summary.WarehouseStoragePlaces.FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == wspa.Content.Hashcode);

					if (wspaOnArticleSummary != null)
					{
						// Example: an entry of 10 with 4 selected drops to 6. Input place
						// selectors come from the summary's own entries, so a match is normally
						// found; otherwise a new entry holding the negated quantity is added.
						wspaOnArticleSummary.Amount -= wspa.SelectedQuantity;

						wspaOnArticleSummary.HasChanged = true;
					}
					else
					{
						WarehouseStoragePlaceArticle negativeWspa = new WarehouseStoragePlaceArticle();
						negativeWspa.IsLoaded = true;
						negativeWspa.ArticleSummary = input.Summary;
						negativeWspa.Amount = (wspa.SelectedQuantity * (-1));

						input.Summary.WarehouseStoragePlaces.Add(negativeWspa);
					}
				}
				// As on check-in, any selector sets hasChanged, even one with quantity 0.
				hasChanged = true;
			}
			if (hasChanged)
			{
				input.Summary.HasChanged = true;
				StorablesToStore.Add(input.Summary);

				var history = GetHistoryObject(input.Summary, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageStockChangedByConversion"));
				StorablesToStore.Add(history);
			}

			// Each ticked serial is archived, and its place entry, found by hashcode, drops by
			// one. A serial whose place has no entry is archived without any amount changing.
			foreach (var serial in input.SerialSelectors.Where(s => s.IsSelected).Select(s => s.Content))
			{
				serial.IsArchived = true;
				serial.HasChanged = true;

				var warehouseStoragePlaceArticle = input.Summary.WarehouseStoragePlaces.FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == serial.WarehouseStoragePlaceHashcode);

				if (warehouseStoragePlaceArticle != null)
				{
					warehouseStoragePlaceArticle.Amount -= 1;
					warehouseStoragePlaceArticle.HasChanged = true;

					StorablesToStore.Add(input.Summary);
				}

				StorablesToStore.Add(serial);

				var serialHistory = GetHistoryObject(serial, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSerialRemovedByConversion"));

				StorablesToStore.Add(serialHistory);
			}
		}

		/// <summary>
		/// Archives each ticked instance and queues it together with a conversion history entry;
		/// unticked instances are left alone.
		/// </summary>
		private void CheckOutConversionInputArticleInstanceArticle(ConversionArticle input)
		{
			foreach (var article in input.ArticleSelectors.Where(s => s.IsSelected).Select(s => s.Content))
			{
				article.IsArchived = true;

				article.HasChanged = true;

				StorablesToStore.Add(article);

				var history = GetHistoryObject(article, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleConversion"));

				_dataCollection.History.Add(history);

				StorablesToStore.Add(history);
			}
		}

		/// <summary>
		/// Only a history entry is made, as for no-management targets.
		/// </summary>
		private void CheckOutConversionInputArticleNoManagement(ConversionArticle input)
		{
			if (input != null && input.Summary != null)
			{
				var history = GetHistoryObject(input.Summary, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleConversion"));
			}
		}

		/// <summary>
		/// Shows one detail grid for the chosen source row: instance ticks for instance articles,
		/// serial ticks for serial-tracked mass articles, place quantities for other mass articles,
		/// and none for no-management articles. A cleared selection leaves the grids as they were.
		/// </summary>
		private void DataGridInputArticles_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				var conversionArticle = this.DataGridInputArticles.SelectedItem as ConversionArticle;

				if (conversionArticle != null)
				{
					DataGridInputArticleSerials.Visibility = Visibility.Collapsed;

					DataGridInputArticleWspas.Visibility = Visibility.Collapsed;

					DataGridInputArticleInstances.Visibility = Visibility.Collapsed;

					if (conversionArticle.Summary.ManagementType == ArticleManagementType.Instance)
					{
						DataGridInputArticleInstances.Visibility = Visibility.Visible;
						
						ReRenderDataGridInputArticleInstances();
					}

					if (conversionArticle.Summary.ManagementType == ArticleManagementType.MassArticle && conversionArticle.Summary.UseSerials)
					{
						DataGridInputArticleSerials.Visibility = Visibility.Visible;

						ReRenderDataGridInputArticleSerials();
					}
					if (conversionArticle.Summary.ManagementType == ArticleManagementType.MassArticle && !conversionArticle.Summary.UseSerials)
					{
						DataGridInputArticleWspas.Visibility = Visibility.Visible;
						
						ReRenderDataGridInputArticleWspas();
					}
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Rebuilds the columns on each call: the configured place columns plus an editable
		/// quantity column whose lost-focus handler writes back into the selector.
		/// </summary>
		private void ReRenderDataGridInputArticleWspas()
		{
			var conversionArticle = this.DataGridInputArticles.SelectedItem as ConversionArticle;

			if (conversionArticle != null)
			{
				DataGridInputArticleWspas.Columns.Clear();

				DataGridControls.RenderDataGridColumns(DataGridInputArticleWspas, _dataCollection.Configuration.SelectableWarehouseStoragePlaceColumns, true);

				var column = DataGridFactory.CreateTextBoxColumn(
					header: _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelectedQuantity"),
					binding: "SelectedQuantity",
					lostFocusHandler: this.QuantityLostFocusInput);

				this.DataGridInputArticleWspas.Columns.Add(column);

				DataGridInputArticleWspas.ItemsSource = null;

				DataGridInputArticleWspas.ItemsSource = conversionArticle.WarehouseStoragePlaceSelectors;
			}
		}
		/// <summary>
		/// Writes the typed number into the selector behind the edited row. Text that does not
		/// parse as an integer keeps the previous quantity; for example "7" sets 7 and "x" changes
		/// nothing.
		/// </summary>
		private void QuantityLostFocusInput(object sender, RoutedEventArgs e)
		{
			var textBox = sender as TextBox;

			if (textBox != null)
			{
				var article = textBox.DataContext as SelectionHelper<WarehouseStoragePlace>;

				if (article != null)
				{
					var result = 0;

					if (int.TryParse(textBox.Text, out result))
					{
						article.SelectedQuantity = result;
					}
				}
			}
		}

		/// <summary>
		/// Target-side counterpart: reads the text box from the event's original source and writes
		/// to the grid's currently selected selector rather than to the box's data context.
		/// </summary>
		private void QuantityLostFocusOutput(object sender, RoutedEventArgs e)
		{
			var textbox = e.OriginalSource as TextBox;

			int result = 0;

			if (int.TryParse(textbox.Text, out result))
			{
				(this.DataGridOutputArticleWspas.SelectedItem as SelectionHelper<WarehouseStoragePlace>).SelectedQuantity = result;
			}
		}

		/// <summary>
		/// The tick column bound to IsSelected comes first, then the configured serial columns; the
		/// save pass reads those ticks.
		/// </summary>
		private void ReRenderDataGridInputArticleSerials()
		{
			var conversionArticle = this.DataGridInputArticles.SelectedItem as ConversionArticle;

			if (conversionArticle != null)
			{
				this.DataGridInputArticleSerials.Columns.Clear();

				this.DataGridInputArticleSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, string.Empty, nameof(SelectionHelper<Serial>.IsSelected)));

				DataGridControls.RenderDataGridColumns(DataGridInputArticleSerials, _dataCollection.Configuration.SerialChooseColumns, true);

				this.DataGridInputArticleSerials.ItemsSource = null;

				this.DataGridInputArticleSerials.ItemsSource = conversionArticle.SerialSelectors;

				this.DataGridInputArticleSerials.Items.Refresh();
			}
		}

		/// <summary>
		/// Same layout for instances, using the configured selector columns; the ticked instances
		/// are the ones archived on save.
		/// </summary>
		private void ReRenderDataGridInputArticleInstances()
		{
			var conversionArticle = this.DataGridInputArticles.SelectedItem as ConversionArticle;

			if (conversionArticle != null)
			{
				this.DataGridInputArticleInstances.Columns.Clear();

				this.DataGridInputArticleInstances.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, string.Empty, nameof(SelectionHelper<ArticleInstance>.IsSelected)));

				DataGridControls.RenderDataGridColumns(DataGridInputArticleInstances, _dataCollection.Configuration.SelectorArticleColumns, true);

				this.DataGridInputArticleInstances.ItemsSource = null;

				this.DataGridInputArticleInstances.ItemsSource = conversionArticle.ArticleSelectors;

				this.DataGridInputArticleInstances.Items.Refresh();
			}
		}

		/// <summary>
		/// Instance targets and serial-tracked mass targets show the serial entry panel and list,
		/// since both receive stock as typed serials. Other mass targets show place quantities, and
		/// no-management targets show nothing.
		/// </summary>
		private void DataGridOutputArticles_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				var conversionArticle = this.DataGridOutputArticles.SelectedItem as ConversionArticle;

				if (conversionArticle != null)
				{
					DataGridOutputArticleSerials.Visibility = Visibility.Collapsed;

					DataGridOutputArticleWspas.Visibility = Visibility.Collapsed;

					StackPanelOutputArticleSerials.Visibility = Visibility.Collapsed;

					if (conversionArticle.Summary.ManagementType == ArticleManagementType.Instance)
					{
						DataGridOutputArticleSerials.Visibility = Visibility.Visible;
						StackPanelOutputArticleSerials.Visibility = Visibility.Visible;

						ReRenderDataGridOutputArticleSerials();
					}

					if (conversionArticle.Summary.ManagementType == ArticleManagementType.MassArticle && conversionArticle.Summary.UseSerials)
					{
						DataGridOutputArticleSerials.Visibility = Visibility.Visible;
						StackPanelOutputArticleSerials.Visibility = Visibility.Visible;

						ReRenderDataGridOutputArticleSerials();
					}
					if (conversionArticle.Summary.ManagementType == ArticleManagementType.MassArticle && !conversionArticle.Summary.UseSerials)
					{
						DataGridOutputArticleWspas.Visibility = Visibility.Visible;

						ReRenderDataGridOutputArticleWspas();
					}
				}
			}
			catch (Exception x)
			{
				x.Log();
			}
		}

		/// <summary>
		/// Same column layout as the source place grid, but quantities go through
		/// QuantityLostFocusOutput.
		/// </summary>
		private void ReRenderDataGridOutputArticleWspas()
		{
			var conversionArticle = this.DataGridOutputArticles.SelectedItem as ConversionArticle;

			if (conversionArticle != null)
			{
				this.DataGridOutputArticleWspas.Columns.Clear();

				DataGridControls.RenderDataGridColumns(DataGridOutputArticleWspas, _dataCollection.Configuration.SelectableWarehouseStoragePlaceColumns, true);

				var column = DataGridFactory.CreateTextBoxColumn(
					_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelectedQuantity"),
					"SelectedQuantity",
					this.QuantityLostFocusOutput);

				this.DataGridOutputArticleWspas.Columns.Add(column);

				this.DataGridOutputArticleWspas.ItemsSource = null;

				this.DataGridOutputArticleWspas.ItemsSource = conversionArticle.WarehouseStoragePlaceSelectors;
			}
		}

		/// <summary>
		/// Rebinds the typed serials of the selected target row. It reads the selection without a
		/// null check, so a target row must be selected when it is called.
		/// </summary>
		private void ReRenderDataGridOutputArticleSerials()
		{
			var conversionArticle = this.DataGridOutputArticles.SelectedItem as ConversionArticle;

			this.DataGridOutputArticleSerials.ItemsSource = null;

			this.DataGridOutputArticleSerials.ItemsSource = conversionArticle.SelectedSerials;

			this.DataGridOutputArticleSerials.Items.Refresh();
		}

		#endregion Others

		#region Converter Class(es)

		/// <summary>
		/// A serial typed on the target side with an optional place, held until save turns it into
		/// a Serial or an ArticleInstance.
		/// </summary>
		class SerialHelper
		{
			public string Serial { get; set; }

			public WarehouseStoragePlace WarehouseStoragePlace { get; set; }
		}
		/// <summary>
		/// One source or target row: the summary plus the selection lists the detail grids edit.
		/// The constructor makes every list non-null, so a row renders and saves even with empty
		/// lists.
		/// </summary>
		class ConversionArticle
		{
			public ConversionArticle()
			{
				this.SerialSelectors = new List<SelectionHelper<Serial>>();

				this.ArticleSelectors = new List<SelectionHelper<ArticleInstance>>();

				this.WarehouseStoragePlaceSelectors = new List<SelectionHelper<WarehouseStoragePlace>>();

				this.SelectedSerials = new List<SerialHelper>();
			}
			public ArticleSummary Summary { get; set; }

			public List<SelectionHelper<Serial>> SerialSelectors { get; set; }

			public List<SelectionHelper<ArticleInstance>> ArticleSelectors { get; set; }

			public List<SelectionHelper<WarehouseStoragePlace>> WarehouseStoragePlaceSelectors { get; set; }


			/// <summary>
			/// Filled only for target rows, through the serial entry panel.
			/// </summary>
			public List<SerialHelper> SelectedSerials { get; set; }
		}

		#endregion Converter Class(es)
	}
}
