/*
 * A WPF user control that assigns individual article instances to one position of a process,
 * either by ticking rows in a grid of candidate pieces or by scanning a code into the barcode
 * input. Initialize must run first to wire configuration, translations, commands and the grid.
 * AugmentForm then loads a process and position, takes the position lock and fills the grid. Ticks
 * and scans both end in AddArticleToPositionRecursive or RemoveArticleFromPositionRecursive, which
 * share the lock helper and the session lists of disposed articles. Save finally runs
 * device-check, reminder, client-order and time-request follow-ups and releases the locks.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using CyraRex.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
	/// <summary>
	/// Interaction logic for InstanceChooseUserControl.xaml
	/// </summary>
	public partial class InstanceChooseUserControl : UserControl
	{
		/// <summary>
		/// Host-supplied factory for new positions. AskAddNewPosition calls it with the article
		/// summary (whose ChargedAmount was first set to the scanned amount) and the
		/// additional-booking subgroup. A null handler, or a null or empty result, makes the scan
		/// fail with the create-position error text.
		/// </summary>
		public Func<ArticleSummary, PositionSubGroup, List<Position>> OnCreateNewPosition;

		/// <summary>
		/// Stays false while Initialize runs, so the checkbox Checked/Unchecked handlers neither
		/// write PlaySounds back nor refresh the grid before any position is loaded.
		/// </summary>
		private bool _isInitialized = false;
		private DataCollection _dataCollection;
		private Window _owner;
		/// <summary>
		/// Restricted articles the user chose to dispose anyway (No, then Yes, in
		/// NotifyAboutRestrictedDisposalArticle). Save creates a notification reminder for each
		/// entry whose Hashcode is not among the Hashcodes of the positions' PositionArticle
		/// entries.
		/// </summary>
		private List<ArticleInstance> _disposedRestrictedArticles;
		/// <summary>
		/// Every instance added through AddArticleToPosition in this session, removed again by
		/// RemoveArticleFromPosition. Save scans it for articles of other clients before offering a
		/// client order.
		/// </summary>
		private List<ArticleInstance> _disposedArticles;
		/// <summary>
		/// Set for the duration of a scan so that any IsSelected change raised on the selection
		/// helpers meanwhile is ignored by ArticleSelectionHelper_PropertyChanged and cannot
		/// re-enter the add/remove logic.
		/// </summary>
		private bool _preventArticleSelectionHelperPropertyChanged;
		/// <summary>
		/// Starts as MessageBoxResult.None, the enum default, which means "ask". After the user
		/// ticks the don't-show-again box, the Yes or No answer is kept here and reused by every
		/// later non-save device check for the lifetime of this control.
		/// </summary>
		private MessageBoxResult _dontAskForDeviceCheckAgain;

		#region Properties

		//Something very useful to synchronize overall used locking objects
		public SynchronizingLockObjectHelper LockObjectHelper { get; set; } = null;

		/// <summary>
		/// Filled by AugmentForm, as are the properties below. DeviceIsBroken_Click and
		/// StealAssignment read its Hashcode.
		/// </summary>
		public ProcessProject ProcessProject { get; private set; } = null;

		public Process Process { get; set; } = null;

		public List<WorkingDay> WorkingDays { get; private set; } = null;

		public bool UseSubGroups { get; private set; } = false;

		public List<PositionSubGroup> PositionSubGroups { get; private set; } = null;

		/// <summary>
		/// All positions of the process. Availability checks, container-child lookups and
		/// dropped-article positions search this set, not only Position.
		/// </summary>
		public IEnumerable<Position> Positions { get; private set; } = null;

		/// <summary>
		/// The position being disposed. RefreshDataGridArticles and the scan handler dereference
		/// it, so it must be set by AugmentForm before the grid is refreshed or a scan arrives.
		/// </summary>
		public Position Position { get; private set; } = null;

		public Warehouse SourceWarehouse { get; private set; } = null;

		public ArticleSummary ArticleSummary { get; private set; } = null;

		/// <summary>
		/// Rebuilt on every RefreshDataGridArticles. Each helper wraps one candidate instance and
		/// is subscribed to ArticleSelectionHelper_PropertyChanged.
		/// </summary>
		public List<SelectionHelper<ArticleInstance>> ArticleSelectionHelper { get; private set; } = null;

		/// <summary>
		/// Setting this property directly does not touch the grid or the barcode input;
		/// EnableReadOnlyForm sets it and updates both at once.
		/// </summary>
		public bool IsReadOnly { get; set; } = false; //Is readonly will not allow to edit articles on instance choose masks, because the window may be launched just to enrich information

		#endregion

		#region Commands
		/// <summary>
		/// Each command is a per-control instance, connected to its handlers and CanExecute checks
		/// in HandleCommandBindings.
		/// </summary>
		public RoutedCommand CommandEditSourceArticle = new RoutedCommand();
		public RoutedCommand CommandAddSourceArticle = new RoutedCommand();
		public RoutedCommand CommandEditPosition = new RoutedCommand();

		public RoutedCommand CommandAssignScanCode = new RoutedCommand();
		/// <summary>
		/// No button is assigned this command here; it is handed to the article context menu
		/// through rightDictionary.
		/// </summary>
		public RoutedCommand CommandDeviceIsBroken = new RoutedCommand();

		public RoutedCommand CommandPdfLabel = new RoutedCommand();
		/// <summary>
		/// Has a binding but no button; it runs the same handler as CommandPdfLabel.
		/// </summary>
		public RoutedCommand CommandExportPrintBarcodeShort = new RoutedCommand();

		public RoutedCommand CommandEditMileage = new RoutedCommand();
		#endregion

		/// <summary>
		/// Loads only the XAML; the control needs Initialize before AugmentForm or any handler can
		/// run.
		/// </summary>
		public InstanceChooseUserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must precede every other call. Calling it again attaches a second EnterText handler, so
		/// each scan would then be handled twice.
		/// </summary>
		public void Initialize(Window owner, DataCollection dataCollection, SynchronizingLockObjectHelper lockObjectHelper = null)
		{
			// Cleared first so that checkbox events raised while the controls are set up below are
			// ignored.
			_isInitialized = false;
			_dataCollection = dataCollection;

			_owner = owner;

			_disposedArticles = new List<ArticleInstance>();
			_disposedRestrictedArticles = new List<ArticleInstance>();


			// A helper passed in by a host shares its lock bookkeeping with this control; without
			// one, a private helper over the same data collection is created.
			if (lockObjectHelper == null)
			{
				LockObjectHelper = new SynchronizingLockObjectHelper(dataCollection);
			}
			else
			{
				LockObjectHelper = lockObjectHelper;
			}

			// Any Checked/Unchecked event raised here finds _isInitialized still false, so the
			// configuration value is not written back.
			CheckBoxPlaySounds.IsChecked = _dataCollection.Configuration.PlaySounds;
			BarcodeInputPieces.Initialize(_dataCollection);

			BarcodeInputPieces.EnterText += new Action<BarcodeInputUserControl, string, decimal>(HandleBarcodeInputPieces);

			TranslateControls();
			HandleCommandBindings();
			// Builds the columns without an article type; RefreshDataGridArticles rebuilds them
			// once AugmentForm knows the summary's type.
			InitializeDataGridArticles();
			_isInitialized = true;
		}

		/// <summary>
		/// Column order is the configured columns, then the selection checkbox inserted at index 0,
		/// then for crew or transport one extra column at index 1. Example: configured [Name,
		/// Number] with Crew gives [CheckBox, Person.Name, Name, Number].
		/// </summary>
		private void InitializeDataGridArticles(ArticleType articleType = null)
		{
			DataGridArticles.Columns.Clear();
			DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.InstanceChooseArticleColumns, true);
			// The checkbox binds to IsSelected and is enabled by IsSelectable, which
			// CreateSelectableObjectList fills from !IsReadOnly in RefreshDataGridArticles.
			DataGridArticles.Columns.Insert(0, DataGridFactory.CreateCheckBoxColumn(null, "IsSelected", null, null, null, null, false, "CheckBox", "IsSelectable"));

			if (articleType == ArticleType.Crew)
			{
				DataGridArticles.Columns.Insert(1, DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridCrew"), "Person.Name"));
			}
			else if (articleType == ArticleType.Transport)
			{
				DataGridArticles.Columns.Insert(1, DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridLicenceNumber"), "Transport.LicenceNumber"));
			}

		}

		/// <summary>
		/// Takes every input from the process itself; the project comes from ProcessProjects,
		/// indexed by the process's ProcessProjectHashcode.
		/// </summary>
		public void AugmentForm(Process process, Position position = null)
		{
			AugmentForm(_dataCollection.ProcessProjects[process.ProcessProjectHashcode], process, process.UsePositionSubGroups, process.PositionSubGroups, process.WorkingDays, process.Positions, process.SourceWarehouse, position);
		}

		/// <summary>
		/// Stores the context, takes or checks the position lock, sets the labels and visibility,
		/// and fills the grid; a null position or a position without summary resets the UI instead.
		/// </summary>
		public void AugmentForm(ProcessProject processProject, Process process, bool useSubGroups, List<PositionSubGroup> positionSubGroups, List<WorkingDay> workingDays, IEnumerable<Position> positions, Warehouse sourceWarehouse, Position position)
		{
			ProcessProject = processProject;
			Process = process;
			WorkingDays = workingDays;
			UseSubGroups = useSubGroups;
			PositionSubGroups = positionSubGroups;
			Positions = positions;
			Position = position;

			SourceWarehouse = sourceWarehouse;

			ArticleSummary = position?.ArticleSummary;

			// The limit only applies with RestrictCrewPositionsToSinglePerson on and a crew
			// position. ChargedAmount 2 marks it reached and the grid is disabled below;
			// ChargedAmount 1 leaves it open.
			bool crewPositionLimitReached = false;
			if (_dataCollection.IxriNoSettings.RestrictCrewPositionsToSinglePerson)
			{
				if (position?.ArticleSummary?.ArticleType == ArticleType.Crew)
				{
					if (position.ChargedAmount > 1)
					{
						crewPositionLimitReached = true;
					}
					else
					{
						crewPositionLimitReached = false;
					}
				}
			}

			// The warehouse name appears in the label only when temporary availability calculation
			// is on and a source warehouse is known.
			if (_dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation && SourceWarehouse != null)
			{
				LabelArticles.Content = string.Format(_dataCollection.GetTranslation("FormPiecesAtWarehouse"), SourceWarehouse.Name);
			}
			else
			{
				LabelArticles.Content = _dataCollection.GetTranslation("FormPieces");
			}

			if (position != null)
			{
				// The grid is editable only if this helper already holds the position lock or can
				// take it now. A lock taken here is kept until Save or CleanUpGarbage releases
				// everything locked by this helper. A position locked elsewhere leaves the grid
				// disabled.
				if (LockObjectHelper.ObjectIsLockedByMe(position) && crewPositionLimitReached == false)
				{
					EnableDataGridChildren(true);
				}
				else if (LockObjectHelper.ObjectIsLocked(position) == false && crewPositionLimitReached == false)
				{
					LockObjectHelper.LockObject(position);
					EnableDataGridChildren(true);
				}
				else
				{
					EnableDataGridChildren(false);
				}

				if (ArticleSummary != null)
				{
					LabelSourceArticleName.Content = position.ArticleSummary.Name;

					if (ArticleSummary.IsRestrictedDisposable)
					{
						LabelInfoRestrictedDispo.Visibility = Visibility.Visible;
					}
					else
					{
						LabelInfoRestrictedDispo.Visibility = Visibility.Collapsed;
					}

					// Mass and unmanaged articles have no pieces to pick, and positions ignored
					// for dispo are hidden unless they are container children. This is the same
					// filter the scan handler uses for relevantPositions.
					if (ArticleSummary.ManagementType.In(ArticleManagementType.MassArticle, ArticleManagementType.NoManagement) || (position.IgnoreForDispo == true && position.IsContainerChild == false))
					{
						GridContentDisposal.Visibility = Visibility.Collapsed;
						DisposalInfoGrid.Visibility = Visibility.Collapsed;
					}
					else
					{
						GridContentDisposal.Visibility = Visibility.Visible;
						DisposalInfoGrid.Visibility = Visibility.Visible;                        
					}

					// Offered only when the user has a warehouse other than the source one; with
					// no source warehouse, any user warehouse qualifies.
					CheckBoxShowOnlyProcessWarehouse.Visibility = _dataCollection.CurrentUser.WarehouseHashcodesList.Any(wh => !wh.Equals(SourceWarehouse?.Hashcode)) ? Visibility.Visible : Visibility.Collapsed;

					// The grid is refreshed first, so the disposed count that follows reflects the
					// position's current articles.
					RefreshDataGridArticles();
					RenderCountDisposed(position.Articles.Count);

					// Focus goes to the quick barcode box, so scanner input lands there right
					// after loading.
					BarcodeInputPieces.TextBoxSerialNewQuick.Focus();
				}
				else
				{
					ResetUI();
				}
			}
			else
			{
				ResetUI();
			}
		}

		/// <summary>
		/// Looks up each visible caption and tooltip by translation key through the
		/// ControlTranslator for this data collection.
		/// </summary>
		private void TranslateControls()
		{
			var translator = ControlTranslator.Instance(_dataCollection);

			translator.TranslateLabel(BarcodeInputPieces.LabelSerialNewQuick, "LabelFastEnter");
			translator.TranslateLabel(LabelSourceArticle, "FormSourceArticle");
			translator.TranslateLabel(LabelCountDisposed, "LabelCountDisposed");
			translator.TranslateButton(ButtonEditPosition, "ToolTipButtonEditPositions");
			translator.TranslateButton(ButtonEditSourceArticle, "ButtonEditArticle");
			translator.TranslateButton(ButtonAddSourceArticle, "ContextMenuProcessAddArticles");
			translator.TranslateButton(ButtonAssignScanCode, "ButtonAssignScanCode");
			translator.TranslateButton(ButtonPdfLabel, "BarcodeArticle", "ToolTipArticlePrintLabelButton");
			translator.TranslateButton(ButtonEditMileage, "ButtonEditMileage", "ToolTipEditMileage");
			translator.TranslateCheckbox(CheckBoxShowOnlyAvailablePieces, "CheckboxShowOnlyAvailablePieces", "ToolTipCheckBoxShowOnlyAvailablePieces");
			translator.TranslateCheckbox(CheckBoxShowOnlyProcessWarehouse, "CheckBoxShowOnlyProcessWarehouse", "ToolTipCheckBoxShowOnlyProcessWarehouse");
			translator.TranslateLabel(LabelArticles, "FormPieces");
			translator.TranslateLabel(LabelArticleAmount, "FormAmount");
			translator.TranslateCheckbox(CheckBoxPlaySounds, "CheckBoxPlaySounds", "ToolTipCheckBoxPlaySounds");
			translator.TranslateLabel(NoDataLabelArticles, "NoDataFound");
			translator.TranslateLabel(LabelInfoRestrictedDispo, "InfoNoticeArticleRestrictedDispo");
		}

		/// <summary>
		/// Read-only always wins. IsReadOnly true with isEnabled true gives a disabled grid; both
		/// operands are evaluated with the non-short-circuit &amp;.
		/// </summary>
		private void EnableDataGridChildren(bool isEnabled)
		{
			DataGridArticles.IsEnabled = !IsReadOnly & isEnabled;
		}

		/// <summary>
		/// Updates the flag, the grid and the barcode input together. Switching read-only off
		/// re-enables the grid even when AugmentForm had disabled it because of a lock.
		/// </summary>
		public void EnableReadOnlyForm(bool isReadOnly)
		{
			IsReadOnly = isReadOnly;
			EnableDataGridChildren(!isReadOnly);
			BarcodeInputPieces.IsEnabled = !IsReadOnly;
		}

		#region Event Handler

		/// <summary>
		/// Each command is added to this control's CommandBindings with its executed and CanExecute
		/// handler, then assigned to its button. rightDictionary collects some commands by name and
		/// goes to ArticleContextMenu, which builds the grid's context menu. The position-edit
		/// binding uses CanEditSourceArticle, so it needs an ArticleSummary and the ARTICLE/EDIT
		/// right.
		/// </summary>
		private void HandleCommandBindings()
		{
			var rightDictionary = new Dictionary<string, RoutedCommand>();

			var editSourceArticleBinding = new CommandBinding(this.CommandEditSourceArticle, this.EditSourceArticleButton_Click, this.CanEditSourceArticle);
			this.CommandBindings.Add(editSourceArticleBinding);
			ButtonEditSourceArticle.Command = this.CommandEditSourceArticle;

			var addSourceArticleBinding = new CommandBinding(this.CommandAddSourceArticle, this.AddSourceArticleButton_Click, this.CanEditSourceArticle);
			this.CommandBindings.Add(addSourceArticleBinding);
			ButtonAddSourceArticle.Command = this.CommandAddSourceArticle;

			var editPositionBinding = new CommandBinding(this.CommandEditPosition, this.EditPositionButton_Click, this.CanEditSourceArticle);
			this.CommandBindings.Add(editPositionBinding);
			ButtonEditPosition.Command = this.CommandEditPosition;

			var assignScanCodeBinding = new CommandBinding(CommandAssignScanCode, AssignScanCodeButton_Click, CanAssignScanCode);
			this.CommandBindings.Add(assignScanCodeBinding);
			ButtonAssignScanCode.Command = CommandAssignScanCode;
			rightDictionary.Add("CommandAssignScanCode", CommandAssignScanCode);

			var deviceIsBroken = new CommandBinding(CommandDeviceIsBroken, DeviceIsBroken_Click, CanSetDeviceIsBroken);
			this.CommandBindings.Add(deviceIsBroken);
			rightDictionary.Add("CommandDeviceIsBroken", CommandDeviceIsBroken);

			// Both the PDF-label and the short-barcode commands end in PrintPdfLabel and share the
			// ARTICLE/EXPORT check.
			var pdfLabelBinding = new CommandBinding(this.CommandPdfLabel, this.CommandExportPrintBarcodeShortExecuted, this.CanExportArticle);
			this.CommandBindings.Add(pdfLabelBinding);
			ButtonPdfLabel.Command = this.CommandPdfLabel;
			rightDictionary.Add("CommandPdfLabel", CommandPdfLabel);

			var exportPrintBarcodeShortBinding = new CommandBinding(this.CommandExportPrintBarcodeShort, this.CommandExportPrintBarcodeShortExecuted, this.CanExportArticle);
			this.CommandBindings.Add(exportPrintBarcodeShortBinding);

			var editMileageBinding = new CommandBinding(this.CommandEditMileage, this.CommandEditMileageExecuted, this.CanEditMileage);
			this.CommandBindings.Add(editMileageBinding);
			ButtonEditMileage.Command = this.CommandEditMileage;
			rightDictionary.Add("CommandEditMileage", CommandEditMileage);

			var articleContextMenu = new ContextMenu.ArticleContextMenu(_dataCollection, rightDictionary);
			var contextMenu = articleContextMenu.GetContextMenuInstanceChooseHandler(this.DataGridArticles);
			DataGridArticles.ContextMenu = contextMenu;
		}

		/// <summary>
		/// Requires write mode, a loaded summary and the ARTICLE/EDIT right in the user's combined
		/// rights mask.
		/// </summary>
		private void CanEditSourceArticle(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !IsReadOnly && ArticleSummary != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
		}

		private void CanEditPosition(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
		}

		private void CanAssignScanCode(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !IsReadOnly;
		}

		private void CanSetDeviceIsBroken(object sender, CanExecuteRoutedEventArgs e)
		{
			// Looks only at the focused row's IsBroken, although DeviceIsBroken_Click then marks
			// every selected row.
			e.CanExecute = !IsReadOnly && DataGridArticles.SelectedItem != null && !(DataGridArticles.SelectedItem as SelectionHelper<ArticleInstance>).Content.IsBroken;
		}

		private void CanExportArticle(object sender, CanExecuteRoutedEventArgs e)
		{
			// Needs at least one selected row, write mode and the ARTICLE/EXPORT right.
			e.CanExecute = !IsReadOnly && DataGridArticles.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EXPORT");
		}

		private void CanEditMileage(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !IsReadOnly && DataGridArticles.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
		}

		/// <summary>
		/// With a row selected, the assignment dialog opens preset to that instance; otherwise it
		/// opens without one. The grid is refreshed only when the dialog reports Saved.
		/// </summary>
		private void AssignScanCodeButton_Click(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ArticleScanCodeAssignmentHandler dialogArticleScanCodeAssignment;
				IArticleChooseManager articleChooseManager = Di.Get<IArticleChooseManager>();
				if (DataGridArticles.SelectedItem is SelectionHelper<ArticleInstance> sh)
				{
					dialogArticleScanCodeAssignment = new ArticleScanCodeAssignmentHandler(articleChooseManager, sh.Content);
				}
				else
				{
					dialogArticleScanCodeAssignment = new ArticleScanCodeAssignmentHandler(articleChooseManager);
				}

                dialogArticleScanCodeAssignment.Owner = _owner;
                dialogArticleScanCodeAssignment.ShowDialog();

				if (dialogArticleScanCodeAssignment.Saved)
				{
					RefreshDataGridArticles();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Opens the summary editor modally. On save, the position's name fields are copied from
		/// the edited summary, the whole process is stored, the host is notified with null position
		/// and article, and the grid is rebuilt.
		/// </summary>
		private void EditSourceArticleButton_Click(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				IArticleHandlerManager qam = Di.Get<IArticleHandlerManager>();
				var child = qam.GetArticleSummaryHandler(_dataCollection, ArticleSummary);
			
				var content = child as Window;
				content.Owner = _owner;
				content.ShowDialog();

				if (child is IStorableHandlerUserControl)
				{
					if (child.Saved)
					{
						Position.Name = ArticleSummary.Name;
						Position.FormattedName = ArticleSummary.FormattedName;
						Position.ManufacturerName = ArticleSummary.ManufacturerName;

						StoringProcessor.HandleStorable(Process);
						OnArticleAddedToPosition?.Invoke(this, null, null);

						RefreshDataGridArticles();
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Creates a new rental summary whose default storage place is the first one of the
		/// process's source warehouse. After the editor saves it, one position for it is built with
		/// the process's pricing context and net price presentation.
		/// </summary>
		private void AddSourceArticleButton_Click(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ArticleSummary newSourceArticleSummary = new ArticleSummary() { ArticleVariation = ArticleVariation.Regular, ArticleType = ArticleType.Rental, DefaultWarehouseStoragePlace = Process?.SourceWarehouse?.StoragePlaces.FirstOrDefault() };
				IArticleHandlerManager qam = Di.Get<IArticleHandlerManager>();
				var child = qam.GetArticleSummaryHandler(_dataCollection, newSourceArticleSummary);

				var content = child as Window;
				content.Owner = _owner;
				content.ShowDialog();

				if (child is IStorableHandlerUserControl && child.Saved)
				{
					var newPosition = ProcessController.CreatePositions(
						_dataCollection,
						Process.ProcessType,
						Process.WorkingDays,
						Process.DayFactorType,
						Process.OverwrittenDayFactor,
						Process.Tax,
						Process.PriceGroup,
						PricePresentation.Net,
						Process.Date,
						Process.Person,
						Process.Client,
						Process.Currency,
						Process.CurrencyExchangeFactor,
						null,
						newSourceArticleSummary.SingleObjectToList(),
						null,
						Process.CostCenter,
						Process.CounterCostCenter,
						Process.SourceWarehouse,
						null,
						null,
						Process.BillingType,
						false,
						false,
						_dataCollection.GetRentalScale(Process.Person?.RentalScaleHashcode)).FirstOrDefault();

					// The first created position gets Pos 999 and a charge of one piece before
					// being appended to the process positions.
					newPosition.Pos = 999;
					newPosition.ChargedAmount = 1;

					Process.Positions.Add(newPosition);

					// Display indexes are recalculated over all process positions and subgroups
					// before the process is stored and the host is told about newPosition.
					Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, Process.Positions, PositionSubGroups);
					StoringProcessor.HandleStorable(Process);
					OnArticleAddedToPosition?.Invoke(this, newPosition, null);

					RefreshDataGridArticles();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Opens the process editor focused on this position. The host is notified and the grid
		/// refreshed whatever the editor did.
		/// </summary>
		private void EditPositionButton_Click(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				//Edit Position
				IProcessHandlerManager qpm = Di.Get<IProcessHandlerManager>();
				qpm.GetProcessHandlerWithPosition(_owner, _dataCollection, Process, Position);
				OnArticleAddedToPosition?.Invoke(this, null, null);
				RefreshDataGridArticles();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// F7 in the grid prints labels for the selected rows, like the PDF-label command.
		/// </summary>
		private void DataGridArticles_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.Key.Equals(Key.F7))
				{
					PrintPdfLabel();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CommandExportPrintBarcodeShortExecuted(object sender, RoutedEventArgs e)
		{
			try
			{
				PrintPdfLabel();
			}
			catch (Exception ex)
			{
				ex.Log(Position);
			}
		}

		/// <summary>
		/// Collects the selected instances, builds their barcode articles, and exports them
		/// straight to PDF with the options panel hidden. Export failures are logged with the
		/// current position.
		/// </summary>
		private void PrintPdfLabel()
		{
			try
			{
				List<BarcodeArticle> barcodeArticles = new List<BarcodeArticle>();

				var articleInstances = (from sh in DataGridArticles.SelectedItems.OfType<SelectionHelper<ArticleInstance>>()
										select sh.Content).ToList();

				foreach (var articleInstance in articleInstances)
				{
					barcodeArticles.AddRange(ArticleController.CreateBarcodeArticlesForArticle(articleInstance));
				}

				// Sorted by summary name, then scan code; for example ("Cable", "B2"), ("Amp",
				// "Z1"), ("Cable", "A7") exports as Amp Z1, Cable A7, Cable B2.
				var barcodeArticlesToExport = barcodeArticles.OrderBy(ba => ba.Article.Summary.Name).ThenBy(ba => ba.ScanCode).Cast<IExportable>().ToList();

				if (barcodeArticlesToExport.Count > 0)
				{
					PdfHandler dialog = new PdfHandler(_dataCollection, _owner, barcodeArticlesToExport, true, false, false, ExportType.Pdf);
					// Nothing is exported when the dialog could not initialize; with no selected
					// rows the dialog is never created.
					if (dialog.FullyInitialized)
					{
						dialog.Owner = _owner;

						dialog.PdfPrintSelector.SelectedIndex = 1;

						// When LastUsedPrinterArticle is set, the stored barcode-article printer
						// is used; otherwise the system default printer read from a new
						// PrinterSettings.
						if (!string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterArticle))
						{
							dialog.PrinterName = _dataCollection.Configuration.LastUsedPrinterBarcodeArticle;
						}
						else
						{
							PrinterSettings ps = new PrinterSettings();
							dialog.PrinterName = ps.PrinterName;
						}

						dialog.ShowOptions = false;
						dialog.DoExport();

						// After export, the background-image choice is stored, and the printer
						// name too when it is not empty, so the next print reuses them.
						_dataCollection.Configuration.ShowBackgroundImageOnPrintoutBarcodeArticle = dialog.CheckboxPrintBackground.IsChecked.Value;
						if (!string.IsNullOrEmpty(dialog.PrinterName))
						{
							_dataCollection.Configuration.LastUsedPrinterBarcodeArticle = dialog.PrinterName;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log(Position);
			}
		}

		/// <summary>
		/// Needs both a selected instance and a loaded position; the dialog computes a surcharge
		/// from the instance's mileage difference.
		/// </summary>
		private void CommandEditMileageExecuted(object sender, RoutedEventArgs e)
		{
			try
			{
				if (DataGridArticles.SelectedItem is SelectionHelper<ArticleInstance> sh && Position != null)
				{
					ProcessUIController.DialogeCalculateSurchagePercentForMileageDifference(_dataCollection, _owner, Position, sh.Content);
				}
			}
			catch (Exception ex)
			{
				ex.Log(Position);
			}
		}

		/// <summary>
		/// Marks every selected instance broken and changed, stores them, opens the creation of a
		/// service process for them under the current project, then rebuilds the grid so their new
		/// state shows.
		/// </summary>
		private void DeviceIsBroken_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var articleInstances = DataGridArticles.SelectedItems.OfType<SelectionHelper<ArticleInstance>>().Select(sh => sh.Content).ToList();

				if (articleInstances.Any())
				{
					articleInstances.ForEach(a => a.IsBroken = true);
					articleInstances.ForEach(a => a.HasChanged = true);

					StoringProcessor.HandleStorable(articleInstances);

					ArticleUIController.CreateArticleServiceProcess(_owner, _dataCollection, articleInstances, true, ProcessProject?.Hashcode);

					RefreshDataGridArticles();
				}
			}
			catch (Exception ex)
			{
				ex.Log(Position);
			}
		}

		/// <summary>
		/// Opens the instance in its editor with the main window as owner and always refreshes
		/// afterwards, since the editor may have changed it.
		/// </summary>
		private void DataGridArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (DataGridArticles.SelectedItem != null)
				{
					if (DataGridArticles.SelectedItem is SelectionHelper<ArticleInstance> selectionHelper)
					{
						Di.Get<IArticleHandlerManager>().OpenArticle(Application.Current.MainWindow, _dataCollection, selectionHelper.Content);
						RefreshDataGridArticles();
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log(Position);
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Raised after assignments change. Position and article may be null when only a general
		/// refresh is needed, as after editing the summary or the position.
		/// </summary>
		public event ArticleAddedHandler OnArticleAddedToPosition;
		/// <summary>
		/// Carries the position that received the instance and the instance itself; either may be
		/// null.
		/// </summary>
		public delegate void ArticleAddedHandler(object sender, Position position, ArticleInstance articleInstance);

		/// <summary>
		/// Receives positions that are not yet stored, which the host is expected to add to its
		/// process.
		/// </summary>
		public event System.EventHandler<List<Position>> OnNewPositionsCreated;

		/// <summary>
		/// Raised once per removed instance with the position it was removed from.
		/// </summary>
		public event EventHandler<Position> OnArticleRemovedFromPosition;

		/// <summary>
		/// Carries the text of a failed scan; SentNotificationMessage raises it after the optional
		/// beep.
		/// </summary>
		public event EventHandler<string> OnNotificationMessageSent;

		#endregion

		#region UIControlHandling

		/// <summary>
		/// Rebuilds columns and rows. Rows are the pieces available from the chosen warehouses,
		/// plus the instances already on the position, plus other clients' articles, merged with
		/// AddUniqueRange. The position must be set, because its Articles are read without a null
		/// check.
		/// </summary>
		private void RefreshDataGridArticles()
		{
			InitializeDataGridArticles(ArticleSummary?.ArticleType);

			//Available articles(may be part or whole)
			List<ArticleInstance> articles = GetAvailableArticles();

			//Concat them with already assigned articles
			articles.AddUniqueRange(Position.Articles.Select(pa => pa.Article));

			//Add transports from other clients
			articles.AddUniqueRange(GetExternalClientArticles());

			// The amount label counts the merged candidate list, not only the assigned pieces.
			LabelArticleAmountValue.Content = articles.Count();

			// Rows start selected when the instance is already on the position and are selectable
			// unless read-only.
			ArticleSelectionHelper = articles.CreateSelectableObjectList(a => Position.Articles.Any(pa => pa.Article == a), a => !IsReadOnly);
			ArticleSelectionHelper.ForEach(sh => sh.PropertyChanged += ArticleSelectionHelper_PropertyChanged);

			// ItemsSource is cleared before the new list is set, so the grid re-reads columns and
			// rows from scratch.
			DataGridArticles.ItemsSource = null;

			// OrderByDescending on a bool puts true first, so assigned instances lead the list;
			// the sort is stable, so the rest keep their merged order.
			DataGridArticles.ItemsSource = ArticleSelectionHelper.OrderByDescending(sh => Position.Articles.Any(pa => pa.Article == sh.Content)).ToList();
		}

		/// <summary>
		/// Only with client orders active: for each supply of the position's summary that has both
		/// summaries, the instances of the external summary owned by a client whose Supplier is the
		/// supply's supplier. The result is filtered for the source warehouse.
		/// </summary>
		private List<ArticleInstance> GetExternalClientArticles()
		{
			List<ArticleInstance> articles = new List<ArticleInstance>();

			if (_dataCollection.IxriNoSettings.ActivateClientOrder)
			{
				foreach (var supply in _dataCollection.GetSuppliesByArticleSummaryHashcode(Position.ArticleSummary.Hashcode))
				{
					if (supply.ExternalSummary != null && supply.Summary != null)
					{
						var tmpArticles = _dataCollection.ArticleInstances.Where(a => a.OwningClient != null && a.SummaryHashcode == supply.ExternalSummary.Hashcode && a.OwningClient.Supplier == supply.Supplier).ToList();

						if (!_dataCollection.IxriNoSettings.ClientSpecificArticleSeparation)
						{
							// Without client-specific separation the instances are flagged as
							// external, which Save later checks to offer a client order.
							tmpArticles.ForEach(a => a.IsExternalClientArticle = true);
						}

						articles.AddRange(tmpArticles);
					}
				}
			}

			// The availability filter runs even when the list is empty or client orders are off,
			// and then returns the filtered empty input.
			articles = DisposalController.GetAvailableArticles(_dataCollection, ProcessProject, Process, Positions, Position, Position.WorkingDays, SourceWarehouse, articles, CheckBoxShowOnlyAvailablePieces.IsChecked == true);

			return articles;
		}

		private void RenderCountDisposed(int count)
		{
			LabelCountDisposedValue.Content = count.ToString();
		}

		/// <summary>
		/// Returns an empty list without a position or a summary. Otherwise the summary's instances
		/// are filtered once per warehouse: the source warehouse first, then the user's other
		/// warehouses unless the process-warehouse checkbox is ticked.
		/// </summary>
		private List<ArticleInstance> GetAvailableArticles()
		{
			List<ArticleInstance> articles = new List<ArticleInstance>();

			if (Position != null && ArticleSummary != null)
			{
				List<Warehouse> warehouses = new List<Warehouse>();

				warehouses.Add(SourceWarehouse);
				if (CheckBoxShowOnlyProcessWarehouse.IsChecked != true)
				{
					warehouses.AddUniqueRange(_dataCollection.CurrentUser.Warehouses);
				}

				foreach (var warehouse in warehouses)
				{
					articles.AddRange(DisposalController.GetAvailableArticles(_dataCollection, ProcessProject, Process, Positions, Position, Position.WorkingDays, warehouse, ArticleSummary.ArticleInstances, CheckBoxShowOnlyAvailablePieces.IsChecked == true));
				}
			}

			return articles;
		}

		/// <summary>
		/// Handles one scan: the code and an amount. Empty input only returns focus to the box.
		/// Otherwise one of three paths runs: fill free slots, offer a new position, or offer to
		/// drop an already assigned piece.
		/// </summary>
		public void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string inputScanCode, decimal inputAmount)
		{
			if (!string.IsNullOrEmpty(inputScanCode))
			{
				_preventArticleSelectionHelperPropertyChanged = true;

				try
				{
					SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
					SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

					// Only positions that take part in dispo, or are container children, count as
					// targets and as the source of already assigned instances.
					List<Position> relevantPositions = Positions.Where(p => !p.IgnoreForDispo || p.IsContainerChild).ToList();
					List<ArticleInstance> assignedArticles = relevantPositions.SelectMany(p => p.Articles).Select(pa => pa.Article).ToList();

					// Get ArticleInstances for matching scan code
					List<Warehouse> warehouses = new List<Warehouse>();

					// Instances are searched in the same warehouses the grid uses, and only for
					// the process's client.
					warehouses.Add(SourceWarehouse);
					if (CheckBoxShowOnlyProcessWarehouse.IsChecked != true)
					{
						warehouses.AddUniqueRange(_dataCollection.CurrentUser.Warehouses);
					}

					List<Client> clients = new List<Client>() { Process?.Client };
					List<ArticleInstance> dbArticles = DisposalController.GetMatchingArticles(_dataCollection, inputScanCode, warehouses, clients);

					StringBuilder errorMessage = new StringBuilder();
					// Check whether the passed scancode belongs to an article which is already position assigned
					bool anyAssigned = assignedArticles.Any(a => a.ScanCodes.Any(sc => string.Equals(sc.Code, inputScanCode, StringComparison.InvariantCultureIgnoreCase)) || string.Equals(a.ArticleNumber, inputScanCode, StringComparison.InvariantCultureIgnoreCase));

					// Not yet assigned: fill existing slots. Assigned, and exactly one match that
					// is consumable: offer another position. Any other assigned case: offer to
					// drop the assigned piece.
					if (!anyAssigned)
					{
						bool articleAdded = false;
						Position positionOfAddedArticle = null;
						// Counts down once per placement. With amount 1, the first instance that
						// gets placed brings it to 0, and every later match skips assignment;
						// archived notices still appear for them, because that check comes first.
						decimal restAmountToAdd = inputAmount;

						foreach (ArticleInstance article in dbArticles)
						{
							// The archived notice, with the reason when one is set, does not stop
							// the instance from being assigned below.
							if (article.IsArchived)
							{
								string message = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
								if (!string.IsNullOrEmpty(article.ArchivedReason))
								{
									message = $"{message} {_dataCollection.GetTranslation("FormReason")} {article.ArchivedReason}";
								}

								PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, message, article.NameAndNumber);
							}

							// Only instance-managed articles fill slots here; other kinds leave
							// articleAdded false and end in AskAddNewPosition.
							if (restAmountToAdd > 0 && article.Summary.ManagementType == ArticleManagementType.Instance)
							{
								List<Position> matchingPositions = GetPositionsWithIdenticalSummaryHashcode(relevantPositions, article);

								if (matchingPositions != null && matchingPositions.Any())
								{
									// Dictionary containing thee attribute value of quantity left to assign with key positoin
									Dictionary<Position, int> positionsToKeep = new Dictionary<Position, int>();
																		
									// Keeps positions with free slots, where free = ChargedAmount
									// - DroppedAmount - assigned pieces. Example: charged 5,
									// dropped 1, assigned 2 gives 2 free; a position with 0 free
									// is left out.
									foreach (Position pos in matchingPositions)
									{
										if (pos != null && pos.Articles.Count < pos.ChargedAmount - pos.DroppedAmount)
										{
											positionsToKeep.Add(pos, (int)(pos.ChargedAmount - (int)pos.DroppedAmount - pos.Articles.Count));
										}
									}

									// Loop for assigning single positions
									foreach (var matchingPosition in positionsToKeep)
									{
										// Availability is checked against each position's own
										// working days. The assigned-hashcode set is rebuilt on
										// every pass, so an instance placed on one position is
										// already in the set when the next position is checked.
										if (DisposalController.ArticleIsAvailable(_dataCollection, ProcessProject, Process, Positions, matchingPosition.Key, matchingPosition.Key.WorkingDays, SourceWarehouse, article, CheckBoxShowOnlyAvailablePieces.IsChecked == true, assignedArticles.Select(a=>a.Hashcode).ToHashSet()))
										{
											// An instance that is not available is released from
											// its receival first, unless the scanned code is the
											// summary's barcode.
											if (!article.IsAvailable && !string.Equals(article.Summary.Barcode, inputScanCode, StringComparison.InvariantCultureIgnoreCase))
											{
												ArticleUIController.FreeArticleReceival(_owner, _dataCollection, article, false, false, false);
											}

											// Added with per-add events suppressed and marked as
											// scanned; container children and conflicting bookings
											// are handled inside the recursive call.
											AddArticleToPositionRecursive(_owner, matchingPosition.Key, article, true, true);

											restAmountToAdd--;

											if (article.Summary.ManagementType.In(ArticleManagementType.Instance))
											{
												assignedArticles.Add(article);
											}

											articleAdded = true;
											positionOfAddedArticle = matchingPosition.Key;
										}
									}

									// Raised once per instance that had matching positions, with
									// the last position that received an instance so far; that can
									// be null when nothing was placed yet.
									OnArticleAddedToPosition?.Invoke(this, positionOfAddedArticle, article);
								}
							}
						}

						// On success the optional exclamation sound plays and the grid is rebuilt
						// to show the new assignments.
						if (articleAdded)
						{
							if (_dataCollection.Configuration.PlaySounds)
							{
								System.Media.SystemSounds.Exclamation.Play();
							}

							RefreshDataGridArticles();
						}
						else
						{
							//Something not working, try auto assignment with new position creation

							SplashScreenFactory.StopSplashScreen();

							// The splash screen was stopped just before, so the dialogs of
							// AskAddNewPosition are shown without it; the finally block stops it
							// again. A false result means no position was used, and the collected
							// reasons plus the scan code are reported.
							bool askAddNewPosition = AskAddNewPosition(_owner, relevantPositions, inputScanCode, inputAmount, dbArticles, errorMessage);

							if (askAddNewPosition == false)
							{
								errorMessage.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormScanCode") + " {0}", inputScanCode));
								SentNotificationMessage(errorMessage.ToString());
							}
						}
					}
					else if (dbArticles != null && dbArticles.Count == 1 && dbArticles.First().Summary.ArticleType.Equals(ArticleType.Consumable))
					{	//New Consumable
						// The scanned code is already on a position, but it matches a single
						// consumable, so another position with the amount is offered instead of a
						// drop.
						bool askAddNewPosition = AskAddNewPosition(_owner, relevantPositions, inputScanCode, inputAmount, dbArticles, errorMessage);
						if (askAddNewPosition == false)
						{
							errorMessage.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormScanCode") + " {0}", inputScanCode));
							SentNotificationMessage(errorMessage.ToString());
						}
					}
					else
					{
						// Finds the assigned instance by scan code or article number, ignoring
						// case, and the relevant position holding it.
						ArticleInstance article = assignedArticles.FirstOrDefault(
							a => a.ScanCodes.Any(sc => string.Equals(sc.Code, inputScanCode, StringComparison.InvariantCultureIgnoreCase))
							|| string.Equals(a.ArticleNumber, inputScanCode, StringComparison.InvariantCultureIgnoreCase));

                        Position matchingPosition = null;
						if (article != null)
						{
							matchingPosition = relevantPositions.FirstOrDefault(p => p.Articles.Any(pa => pa.Article == article));
						}

						// Declining the drop, or finding no instance, reports the
						// duplicate-assignment message with the scan code.
						if (!AskDropArticle(matchingPosition, article))
						{
							errorMessage.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageBarcodeInputDeviceAssignmentDuplicated"), string.Empty, inputScanCode));
							SentNotificationMessage(errorMessage.ToString());
						}
					}

					// The input is cleared only when no exception occurred; after a logged failure
					// the scanned text stays in the box.
					sender?.Clear();
				}
				catch (Exception ex)
				{
					ex.Log(Position);
				}
				finally
				{
					SplashScreenFactory.StopSplashScreen();
				}

				// Reset after the finally block; exceptions are caught above, so this line is
				// always reached for non-empty input.
				_preventArticleSelectionHelperPropertyChanged = false;
			}

			BarcodeInputPieces.TextBoxSerialNewQuick.Focus();
		}

		/// <summary>
		/// Lets the host raise the added event with null arguments, for example after it changed
		/// positions itself.
		/// </summary>
		public void OnArticleAddedToPositionInvoke()
		{
			OnArticleAddedToPosition?.Invoke(this, null, null);
		}

		/// <summary>
		/// Beeps only when sounds are enabled, then hands the text to the host.
		/// </summary>
		private void SentNotificationMessage(string text)
		{
			if (_dataCollection.Configuration.PlaySounds)
			{
				System.Media.SystemSounds.Beep.Play();
			}

			OnNotificationMessageSent?.Invoke(this, text);
		}

		/// <summary>
		/// Looks up the summary by the instance's SummaryHashcode and returns the positions whose
		/// ArticleSummary == that summary; an unknown summary gives an empty list.
		/// </summary>
		private List<Position> GetPositionsWithIdenticalSummaryHashcode(List<Position> positions, ArticleInstance article)
		{
			var summary = _dataCollection.GetArticleSummary(article.SummaryHashcode);

			if (summary != null)
			{
				return positions.Where(p => p.ArticleSummary == summary).ToList();
			}

			return new List<Position>();
		}

		/// <summary>
		/// Adds the instance, then for a container fills the child positions, then checks for
		/// bookings on other processes. The result reports only the top-level add. Child adds are
		/// never marked scanned but pass skipOnArticleAddedToPosition along.
		/// </summary>
		public bool AddArticleToPositionRecursive(Window owner, Position selectedPosition, ArticleInstance article, bool skipOnArticleAddedToPosition = false, bool isScanned = false)
		{
			bool addedSelectedArticle = AddArticleToPosition(owner, selectedPosition, article, skipOnArticleAddedToPosition, isScanned);

			// Container handling runs only when the parent add was not refused.
			if (addedSelectedArticle == true && article.Summary.ArticleVariation == ArticleVariation.Container)
			{
				// Child positions are picked from all Positions by summary hashcode, not by
				// ParentPositionHashcode as in RemoveArticleFromPositionRecursive.
				foreach (Position childPosition in Positions.Where(p => article.ContainerArticleChildren.Any(c => c.ChildArticle?.SummaryHashcode == p.ArticleSummary?.Hashcode)))
				{
					// First the concrete child instances bound to this container instance are
					// added to the child position of their summary.
					foreach (ContainerArticleChild child in article.ContainerArticleChildren.Where(c => c.ChildArticle?.SummaryHashcode == childPosition.ArticleSummary?.Hashcode).ToList())
					{
						AddArticleToPositionRecursive(owner, childPosition, child.ChildArticle, skipOnArticleAddedToPosition);
					}

					// Then summary-level children marked for automatic disposal are filled from
					// stock by the child summary's barcode for the process client.
					foreach (ContainerArticleChild child in article.Summary.ContainerArticleChildren.Where(c => c.ChildSummary?.Hashcode == childPosition.ArticleSummary?.Hashcode).ToList())
					{
						var summaryBarcode = child.ChildSummary?.GetBarcode(Process.Client);

						if (child.ChildSummary != null && child.ChildSummary.IsAutomaticDisposal)
						{
							var availablePositionArticles = Positions.Where(p => !p.IgnoreForDispo || p.IsContainerChild).SelectMany(p => p.Articles).Select(a => a.Article).ToList();

							List<Warehouse> warehouses = new List<Warehouse>();

							warehouses.Add(SourceWarehouse);
							if (CheckBoxShowOnlyProcessWarehouse.IsChecked != true)
							{
								warehouses.AddUniqueRange(_dataCollection.CurrentUser.Warehouses);
							}

							List<ArticleInstance> dbArticles = DisposalController.GetMatchingArticles(_dataCollection, summaryBarcode, warehouses, new List<Client>() { Process?.Client });

							// Skipped when any instance already on a relevant position carries
							// that barcode as scan code or article number.
							if (!availablePositionArticles.Any(a => a.ScanCodes.Any(sc => string.Equals(sc.Code, summaryBarcode, StringComparison.InvariantCultureIgnoreCase)) || string.Equals(a.ArticleNumber, summaryBarcode, StringComparison.InvariantCultureIgnoreCase)))
							{
								var assignedArticles = availablePositionArticles.Select(a => a.Hashcode).ToHashSet();
								// The set of assigned hashcodes is built once before this loop.
								// Free slots are recomputed for each candidate, so the child
								// position stops receiving pieces once its charged amount minus
								// dropped amount is reached.
								decimal restAmountToAdd = childPosition.ChargedAmount;

								foreach (ArticleInstance article2 in dbArticles)
								{
									if (restAmountToAdd > 0)
									{
										Dictionary<Position, int> positionsToKeep = new Dictionary<Position, int>();

										if (childPosition != null && childPosition.Articles.Count < childPosition.ChargedAmount - childPosition.DroppedAmount)
										{
											positionsToKeep.Add(childPosition, (int)(childPosition.ChargedAmount - (int)childPosition.DroppedAmount - childPosition.Articles.Count));
										}

										foreach (var matchingPosition in positionsToKeep)
										{
											if (DisposalController.ArticleIsAvailable(_dataCollection, ProcessProject, Process, Positions, matchingPosition.Key, matchingPosition.Key.WorkingDays, SourceWarehouse, article2, CheckBoxShowOnlyAvailablePieces.IsChecked == true, assignedArticles))
											{
												AddArticleToPositionRecursive(owner, matchingPosition.Key, article2, skipOnArticleAddedToPosition);
												restAmountToAdd--;
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// Runs after the children, so the question about other bookings concerns the top-level
			// instance only.
			if (addedSelectedArticle)
			{
				StealAssignment(selectedPosition, article);
			}

			return addedSelectedArticle;
		}

		/// <summary>
		/// When the instance is booked by other processes, lists them with their working-day ranges
		/// and asks. Yes removes it from those positions and writes an ASSIGNMENTSTOLEN history
		/// entry. No keeps both bookings. Cancel removes it from the selected position again.
		/// </summary>
		private void StealAssignment(Position selectedPosition, ArticleInstance article)
		{
			if (DisposalController.BookedStatusList != null && selectedPosition != null)
			{
				var disposedAndAssignedByOtherPositions = DisposalController.BookedStatusList.Where(b => b.ArticleHashcode == article.Hashcode).ToList();

				if (disposedAndAssignedByOtherPositions.Count() > 0)
				{
					List<Process> processes = new List<Process>();

					processes.AddUniqueRange(disposedAndAssignedByOtherPositions.Select(b => _dataCollection.GetProcess(b.RootProcessHashcode)));
					// Loads the positions of the affected processes, so the filter below can see
					// which of them hold this instance.
					Position.LoadPositionsForProcesses(_dataCollection.Configuration, _dataCollection.Client, processes, false, false,true);

					var positions = processes.SelectMany(p => p.Positions.Where(pos => pos.Articles != null && pos.Articles.Any(a => a.Article == article))).ToList();

					string message = _dataCollection.GetTranslation("ArticleAlreadyDisposedText");
					message = string.Format(message, article.NameAndNumber);

					StringBuilder messageText = new StringBuilder();

					messageText.AppendLine(message);

					foreach (var position in positions)
					{
						messageText.AppendLine(position.Process.EventName + " - " + position.Process.Identifier + " (" + position.FirstWorkingDay.ToString() + " - " + position.LastWorkingDay.ToString() + " )");
					}

					string title = _dataCollection.GetTranslation("ArticleAlreadyDisposed");
					string customYesNo = _dataCollection.GetTranslation("ArticleAlreadyDisposedConfirmation");

					// No is the default answer.
					MessageBoxResult messageBoxResult =
						PopupControls.YesNoCancelDialogue(
							_owner,
							_dataCollection.Configuration,
							messageText.ToString(),
							title,
							MessageBoxResult.No,
							700,
							customYesNo);

					if (messageBoxResult == MessageBoxResult.Yes)
					{
						foreach (var position in positions)
						{
							var positionArticle = position.Articles.FirstOrDefault(pa => pa.Article == article);
							if (positionArticle != null)
							{
								// Each foreign PositionArticle is marked deleted, detached and
								// stored; its position is only flagged HasChanged and is not
								// stored here.
								positionArticle.IsDeleted = true;
								positionArticle.Position = null;
								position.Articles.Remove(positionArticle);
								position.HasChanged = true;
								StoringProcessor.HandleStorable(positionArticle);
							}
						}

						StringBuilder stolenFromList = new StringBuilder();
						foreach (var position in positions)
						{
							stolenFromList.Append(position.Process.EventName + " - " + position.Process.Identifier + " | ");
						}

						string processHistory = _dataCollection.GetTranslation("HistoryAssignmentStolenDetail");
						// The history text names all positions the instance was taken from,
						// followed by the receiving process's event name and identifier.
						processHistory = string.Format(processHistory, stolenFromList.ToString(), selectedPosition.Process.EventName + " - " + selectedPosition.Process.Identifier);

						var history = HistoryHandlerController.PrepareHistory(_dataCollection, "ASSIGNMENTSTOLEN", HistoryParticipatorType.Article, article);
						history.Source.OverrideName = processHistory;

						HistoryHandlerController.AddHistory(_dataCollection, history, true);
					}
					else if (messageBoxResult == MessageBoxResult.Cancel)
					{
						// Undoes the add; RemoveArticleFromPosition applies the same lock check as
						// the add.
						RemoveArticleFromPosition(selectedPosition, article);
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when the position is locked or the restricted-article questions
		/// refuse. It returns true without changing anything when the position is null, the
		/// instance is already on it, or the article is not instance-managed, so true means "not
		/// refused" rather than "added".
		/// </summary>
		private bool AddArticleToPosition(Window owner, Position selectedPosition, ArticleInstance article, bool skipOnArticleAddedToPosition, bool isScanned = false)
		{
			bool updateSuccessful = true;

			if (selectedPosition != null)
			{
				if (LockObjectHelper.ObjectIsLocked(selectedPosition))
				{
					updateSuccessful = false;
				}

				if (updateSuccessful && !selectedPosition.Articles.Any(pa => pa.Article == article) && article.Summary.ManagementType == ArticleManagementType.Instance)
				{
					// Restricted summaries need the DISPOSE_RESTRICTED_ARTICLES right; without it,
					// the user decides through NotifyAboutRestrictedDisposalArticle.
					if (article.Summary.IsRestrictedDisposable && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "DISPOSE_RESTRICTED_ARTICLES"))
					{
						updateSuccessful = NotifyAboutRestrictedDisposalArticle(owner, article);
					}

					// The lock is checked again before the position is locked and marked changed.
					// The new PositionArticle carries the scanned flag, and the instance is
					// tracked for Save.
					if (updateSuccessful && !LockObjectHelper.ObjectIsLocked(selectedPosition))
					{
						LockObjectHelper.LockObject(selectedPosition);

						selectedPosition.HasChanged = true;
						selectedPosition.Articles.Add(new PositionArticle(article, isScanned));

						_disposedArticles.Add(article);
						PositionDisposalChanged(selectedPosition);

						// After the optional added event, a device check is requested in non-save
						// mode; its outcome does not change the return value.
						if (!skipOnArticleAddedToPosition)
						{
							OnArticleAddedToPosition?.Invoke(this, selectedPosition, article);
						}

						//Check device test
						ValidateArticlesDeviceCheckBeforeGoodsIssue(owner, new List<ArticleInstance> { article });
					}
				}
			}

			return updateSuccessful;
		}

		/// <summary>
		/// Yes creates a reminder requesting disposal and refuses. No asks again: Yes there allows
		/// the disposal and records the article, anything else refuses. Cancel refuses. Only No
		/// followed by Yes returns true.
		/// </summary>
		private bool NotifyAboutRestrictedDisposalArticle(Window owner, ArticleInstance article)
		{
			var overallResult = true;
			var result = PopupControls.YesNoCancelDialogue(owner, _dataCollection.Configuration, string.Format(_dataCollection.GetTranslation("QuestionAskForDisposalOfRestrictedArticle"), article.NameAndNumber), _dataCollection.GetTranslation("HeadlineQuestionAskForDisposalOfRestrictedArticle"));

			if (result == MessageBoxResult.Yes)
			{
				ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification,DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationTitleDisposeOfRestrictedArticleRequested"), null, string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationContentDisposeOfRestrictedArticleRequested"),article.NameAndNumber,Process.Identifier),DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs=>srs.SettingName.Value == "RESTRICTED_ARTICLE_DISPOSED").SettingName, Process, null, null, null, article);
				overallResult = false;
			}
			else if (result == MessageBoxResult.No)
			{
				if (PopupControls.YesNoDialogue(owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionDisposeRestrictedArticleAnyway"), _dataCollection.GetTranslation("HeadlineQuestionDisposeRestrictedArticleAnyway"), MessageBoxResult.No) == MessageBoxResult.Yes)
				{
					_disposedRestrictedArticles.Add(article);
				}
				else
				{
					overallResult = false;
				}
			}
			else
			{
				overallResult = false;
			}

			return overallResult;
		}

		/// <summary>
		/// Validates the passed articles if they needs to be device checked before they may be disposed, depending on their DeviceCheckBeforeGoodsIssue report templates.
		/// </summary>
		/// <param name="owner">The owner window initiating the check</param>
		/// <param name="articles">List of articles to check</param>
		/// <param name="forSave">Extended process moment of check. Means it is checked while saving this form, so this is the last chance to validate.</param>
		/// <returns>True, if a device check is needed. In this case nothing will be saved, and this function will request a device check.</returns>
		public bool ValidateArticlesDeviceCheckBeforeGoodsIssue(Window owner, List<ArticleInstance> articles, bool forSave = false)
		{
			// Nothing is validated, and false is returned, when the process is null or has no
			// device-check protocols, even if templates demand a check.
			bool anyDeviceCheckRequired = false;

			if (Process != null)
			{
				List<DeviceCheckArticle> articlesToValidate = new List<DeviceCheckArticle>();

				List<DeviceCheckProtocol> deviceCheckProtocols = _dataCollection.DeviceCheckProtocols.Where(dcp => Process != null && Process.Hashcode == dcp.ProcessHashcode).ToList();

				if (deviceCheckProtocols.Count > 0)
				{
					DeviceCheckProtocol.LoadDeviceCheckArticles(_dataCollection, deviceCheckProtocols);

					foreach (var article in articles)
					{
						if (article != null)
						{
							List<ArticleSummaryDeviceCheckTemplate> templatesRequiringValidation = new List<ArticleSummaryDeviceCheckTemplate>();

							foreach (var template in article.Summary.ArticleSummaryDeviceCheckTemplates)
							{
								if (template.DeviceCheckBeforeGoodsIssue)
								{
									// A before-issue template still needs a check unless a
									// protocol has a finished entry for this same instance that
									// lists the template. Example: a finished entry with {T}
									// satisfies T, while an unfinished entry does not.
									if (!deviceCheckProtocols.Any(dcp => dcp.DeviceCheckArticles.Any(dca => { if (dca.IsDone) { if (dca.ArticleInstance?.Hashcode == article?.Hashcode) { return dca.ArticleSummaryDeviceCheckTemplates.Contains(template); } } return false; })))
									{
										templatesRequiringValidation.Add(template);
									}
								}
							}

							if (templatesRequiringValidation.Count > 0)
							{
								var articleToValidate = DeviceCheckController.CreateDeviceCheckArticle(_dataCollection, article, templatesRequiringValidation);
								articlesToValidate.Add(articleToValidate);
							}
						}
					}
				}

				// The message lists each instance's NameAndNumber on its own line and uses the
				// single or multi text depending on the count.
				if (articlesToValidate.Count() > 0)
				{
					StringBuilder messageDeviceCheckBeforeGoodsIssue = new StringBuilder();

					articlesToValidate.ForEach(atv => messageDeviceCheckBeforeGoodsIssue.AppendLine(atv.ArticleInstance.NameAndNumber));

					string message;

					if (articlesToValidate.Count() == 1)
					{
						message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("NoteDeviceCheckBeforeGoodsIssueSingle"), messageDeviceCheckBeforeGoodsIssue);
					}
					else
					{
						message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("NoteDeviceCheckBeforeGoodsIssueMulti"), messageDeviceCheckBeforeGoodsIssue);
					}

					// On save the question is asked every time; earlier checks honour the
					// remembered don't-show-again answer. The result is true only when the user
					// agreed and the device-check dialog was not saved, so answering No lets Save
					// continue.
					if (forSave == true)
					{
						if (PopupControls.YesNoDialogue(owner, _dataCollection.Configuration, message, _dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceCheckBeforeGoodsIssue"), MessageBoxResult.None) == MessageBoxResult.Yes)
						{
							anyDeviceCheckRequired = !StartDeviceCheck(owner, articlesToValidate);
						}
					}
					else
					{
						MessageBoxResult deviceCheckAnswer;

						if (_dontAskForDeviceCheckAgain == MessageBoxResult.None)
						{
							PopupYesNoHandler popupYesNoHandler = new PopupYesNoHandler(_dataCollection.Configuration, message, _dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceCheckBeforeGoodsIssue"));
							popupYesNoHandler.Owner = owner;
							popupYesNoHandler.CheckBox.Visibility = Visibility.Visible;
							popupYesNoHandler.CheckBox.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("DontShowAgain");
							popupYesNoHandler.ShowDialog();

							deviceCheckAnswer = popupYesNoHandler.Yes ? MessageBoxResult.Yes : MessageBoxResult.No;

							if (popupYesNoHandler.CheckBox.IsChecked == true)
							{
								_dontAskForDeviceCheckAgain = deviceCheckAnswer;
							}
						}
						else
						{
							deviceCheckAnswer = _dontAskForDeviceCheckAgain;
						}

						if (deviceCheckAnswer == MessageBoxResult.Yes)
						{
							anyDeviceCheckRequired = !StartDeviceCheck(owner, articlesToValidate);
						}
					}
				}
			}

			return anyDeviceCheckRequired;
		}

		/// <summary>
		/// Opens the device-check dialog for the listed instances of this process, owned by this
		/// control's window, and reports whether it was saved.
		/// </summary>
		private bool StartDeviceCheck(Window owner, List<DeviceCheckArticle> articlesToValidate)
		{
			IStorableHandler<DeviceCheckProtocol> dialogueDeviceCheck = Di.Get<IDeviceCheckProtocolManager>().GetDeviceCheckHandler(_dataCollection, articlesToValidate, Process.Hashcode);
			dialogueDeviceCheck.Owner = _owner;
			dialogueDeviceCheck.ShowDialog();

			return dialogueDeviceCheck.Saved;
		}

		/// <summary>
		/// Removes the instance, then for a container summary removes each bound child instance
		/// from the child positions linked by ParentPositionHashcode. It reads
		/// selectedPosition.ArticleSummary, so the position needs a summary.
		/// </summary>
		public void RemoveArticleFromPositionRecursive(Position selectedPosition, ArticleInstance article)
		{
			RemoveArticleFromPosition(selectedPosition, article);

			if (selectedPosition.ArticleSummary.ArticleVariation == ArticleVariation.Container)
			{
				foreach (Position childPosition in Positions.Where(p => p.IsContainerChild && p.ParentPositionHashcode == selectedPosition.Hashcode))
				{
					foreach (ContainerArticleChild child in article.ContainerArticleChildren.Where(c => c.ChildArticle?.SummaryHashcode == childPosition.ArticleSummary?.Hashcode))
					{
						RemoveArticleFromPositionRecursive(childPosition, child.ChildArticle);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when the position is locked or does not hold the instance. Otherwise the
		/// PositionArticle is marked deleted and stored before it leaves the list, the session
		/// lists forget the instance, and bound position columns and the host are told.
		/// </summary>
		private void RemoveArticleFromPosition(Position selectedPosition, ArticleInstance article)
		{
			if (LockObjectHelper.ObjectIsLocked(selectedPosition))
			{
				return;
			}

			if (selectedPosition.Articles.Any(pa => pa.Article == article) && !LockObjectHelper.ObjectIsLocked(selectedPosition))
			{
				LockObjectHelper.LockObject(selectedPosition);

				selectedPosition.HasChanged = true;
				var pa = selectedPosition.Articles.FirstOrDefault(pna => pna.Article == article);
				pa.IsDeleted = true;

				StoringProcessor.HandleStorable(pa);
				selectedPosition.Articles.Remove(pa);

				_disposedArticles.Remove(article);
				PositionDisposalChanged(selectedPosition);

				OnArticleRemovedFromPosition?.Invoke(this, selectedPosition);

				_disposedRestrictedArticles.Remove(article);
			}
		}

		/// <summary>
		/// Raises the property names that bound position grids use for amount and assignment state,
		/// since adding to or removing from Articles does not raise them on its own.
		/// </summary>
		private void PositionDisposalChanged(Position position)
		{
			position.OnPropertyChanged("Amount");
			position.OnPropertyChanged("NotAssignedAmountColumn");
			position.OnPropertyChanged("FullyAssignedColumn");
		}

		/// <summary>
		/// Offers to place a scanned piece on an existing position of the same summary, or else on
		/// a newly created position. The match list must not be empty, the user needs
		/// EDITPOSITIONSDURINGDISPOSITION, and some match must be available. Each refusal appends
		/// its reason to errorMessage and returns false.
		/// </summary>
		private bool AskAddNewPosition(Window owner, List<Position> positions, string inputScanCode, decimal inputAmount, List<ArticleInstance> dbArticles, StringBuilder errorMessage)
		{
			//Ask user if he want to add an article, this will create a new position, and optional a new subgroup. Or just a new position.

			//Check preconditions
			if (!dbArticles.Any())
			{
				errorMessage.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageBarcodeInputDeviceAssignmentNotFound"), string.Empty, inputScanCode));
				return false;
			}

			if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPOSITIONSDURINGDISPOSITION"))
			{
				errorMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMissingUserRights"));
				return false;
			}

			// Availability is checked with no position, against the process working days and the
			// hashcodes already assigned across all positions.
			var matchingParts = DisposalController.GetAvailableArticles(
				_dataCollection,
				ProcessProject,
				Process,
				Positions,
				null,
				WorkingDays,
				SourceWarehouse,
				dbArticles,
				CheckBoxShowOnlyAvailablePieces.IsChecked == true,
				Positions.SelectMany(p => p.Articles.Select(a => a.Hashcode)).ToHashSet()
				);

			if (!matchingParts.Any())
			{
				errorMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageBarcodeInputDeviceAssignmentArticleAvailable"));
				return false;
			}

			// Walks positions in order and offers the first available piece whose summary matches.
			// That summary is dropped from the candidates even when the user declines, so it
			// cannot reach the new-position step.
			foreach (var positionToAddPartTo in positions)
			{
				var partsMatchingForPosition = matchingParts.Where(a => a.SummaryHashcode == positionToAddPartTo.ArticleSummary?.Hashcode);

				if (partsMatchingForPosition.Any())
				{
					var selectedPart = partsMatchingForPosition.First();

					// Example: candidates A1 and B1 for summaries A and B; declining the offer for
					// A's position leaves only B1 for the later steps.
					matchingParts = matchingParts.Where(a => a.SummaryHashcode != positionToAddPartTo.ArticleSummary?.Hashcode).ToList();


					string scanCodeText = "";

					// Names which field matched: scan code first, then the summary barcode for the
					// process client, then the article number; empty when none did.
					if (selectedPart.ScanCodes.Any(sc => string.Equals(sc.Code, inputScanCode, StringComparison.InvariantCultureIgnoreCase)))
					{
						scanCodeText = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanCode");
					}
					else if (string.Equals(selectedPart.Summary.GetBarcode(Process?.Client), inputScanCode, StringComparison.InvariantCultureIgnoreCase))
					{
						scanCodeText = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridBarcode"); ;
					}
					else if (string.Equals(selectedPart.ArticleNumber, inputScanCode, StringComparison.InvariantCultureIgnoreCase))
					{
						scanCodeText = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridArticleNumber"); ;
					}

                    if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("AddAnotherPartToPositionDialogueFormat"), new object[] { selectedPart.Summary.Name, scanCodeText, inputScanCode, positionToAddPartTo.Pos, positionToAddPartTo.Name }), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineAddAnotherPartToPositionDialogue"), MessageBoxResult.None) != MessageBoxResult.No)
                    {
                        //If process is a delivery note, select article instance and remove the same article from sourceposition

                        Position sourcePosition = null;
                        // For a delivery note, the source position is looked up through the
                        // delivery status helper, and the piece is marked unavailable.
                        if (Process?.ProcessVariation == ProcessVariation.DeliveryNote)
                        {
                            var deliveryStatus = ArticleDeliveryStatusHelper.LoadHelperForPositions(_dataCollection.Configuration, _dataCollection.Client, positionToAddPartTo.SingleObjectToStorableDictionary());
                            
                            if(deliveryStatus.FirstOrDefault() != null)
                            {
                                sourcePosition = _dataCollection.GetPosition(deliveryStatus.FirstOrDefault().SourcePositionHashcode);
                            }

                            selectedPart.IsAvailable = false;
                        }

                        if (positionToAddPartTo.ArticleSummary.ManagementType == ArticleManagementType.Instance)
                        {
                            // An instance-managed position grows by one piece, and the piece is
                            // added directly rather than through AddArticleToPosition, so no lock,
                            // session tracking or device check happens. The source position
                            // mirrors the change and is stored.
                            positionToAddPartTo.ChargedAmount += 1;
                            positionToAddPartTo.Articles.Add(new PositionArticle(selectedPart));
                            selectedPart.HasChanged = true;

                            if (sourcePosition != null)
                            {
                                sourcePosition.ChargedAmount += 1;
                                sourcePosition.Articles.Add(new PositionArticle(selectedPart));
                                StoringProcessor.HandleStorable(sourcePosition);
                            }

                            StoringProcessor.HandleStorable(selectedPart);
                        }
                        else
                        {
                            // Other articles only grow by the scanned amount, mirrored on the
                            // source position, followed by a notification naming the position's
                            // article number.
                            positionToAddPartTo.ChargedAmount += inputAmount;

                            if (sourcePosition != null)
                            {
                                sourcePosition.ChargedAmount += inputAmount;
                                StoringProcessor.HandleStorable(sourcePosition);
                            }

                            SentNotificationMessage(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("NonInstanceArticleAddedDuringDispo"), string.Empty, positionToAddPartTo.ArticleNumber));
                        }

                        OnArticleAddedToPosition.Invoke(this, positionToAddPartTo, selectedPart);
                        return true;
                    }
				}
			}

			// Reached when no existing position was used; fails if no candidate is left.
			if (!matchingParts.Any())
			{
				errorMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageBarcodeInputDeviceAssignmentArticleAvailable"));
				return false;
			}

			var articleInstance = matchingParts.First();

			// The first remaining piece must have an article type allowed for the process type.
			if (!ArticleType.GetArticleTypesForProcessType(Process?.ProcessType).Contains(articleInstance.Summary.ArticleType))
			{
				errorMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageBarcodeInputDeviceAssignmentArticleType"));
				return false;
			}

			var articleSummaryForNewPosition = _dataCollection.GetArticleSummary(articleInstance.SummaryHashcode);
			// The scanned amount is written onto the summary from the collection before the host's
			// factory reads it.
			articleSummaryForNewPosition.ChargedAmount = inputAmount;

			var additionalBookingSubGroup = SubGroupController.GetOrCreateAdditionalBookingSubGroup(_dataCollection, Process, UseSubGroups, PositionSubGroups);
			var newPositionsForArticleInstance = OnCreateNewPosition?.Invoke(articleSummaryForNewPosition, additionalBookingSubGroup);

			if (newPositionsForArticleInstance == null || newPositionsForArticleInstance.Count == 0)
			{
				errorMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageBarcodeInputDeviceAssignmentCreatePosition"));
				return false;
			}
			else
			{
				// May be null if the factory returned positions of other summaries;
				// AddArticleToPosition then changes nothing.
				var matchingPositionForArticleInstance = newPositionsForArticleInstance.FirstOrDefault(p => p.ArticleSummary?.Hashcode == articleInstance.SummaryHashcode);

				string scanCodeText = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanCode");

				MessageBoxResult messageBoxResult = PopupControls.YesYesNoDialogue(
					_owner,
					_dataCollection.Configuration,
					string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("AddNewPositionDialogueFormat"), articleSummaryForNewPosition.Name, scanCodeText, inputScanCode),
					_dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineAddNewPositionDialogue"),
					_dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPositionYesForFree"));

				// No aborts. The OK result sets Discount to 100 on every new position. Any other
				// answer keeps normal pricing.
				if (messageBoxResult == MessageBoxResult.No)
				{
					return false;
				}
				else if (messageBoxResult == MessageBoxResult.OK)
				{
					foreach (var position in newPositionsForArticleInstance)
					{
						position.Discount = new decimal(100);
					}
				}

				if (additionalBookingSubGroup != null)
				{
					// Subgroup positions are ordered and renumbered 2, 4, 6, …, and the last
					// SubTotal's number is kept. Example: three positions with the SubTotal third
					// get 2, 4, 6, and the new positions get 5, just before it. Without a SubTotal
					// they get 998.
					additionalBookingSubGroup.PositionsToAdd = additionalBookingSubGroup.PositionsToAdd.OrderBy(p => p.Pos).ToList();
					int posCount = 0;
					int posSubTotal = 999;

					foreach (Position pos in additionalBookingSubGroup.PositionsToAdd)
					{
						posCount = posCount + 2;
						pos.SubGroupHashcode = additionalBookingSubGroup.Hashcode;
						pos.PositionSubGroup = additionalBookingSubGroup;
						pos.Pos = posCount;

						if (pos.PositionType == PositionType.SubTotal)
						{
							posSubTotal = pos.Pos;
						}
					}

					newPositionsForArticleInstance.ForEach(p => p.Pos = posSubTotal - 1);
					newPositionsForArticleInstance.ForEach(p => p.SubGroupHashcode = additionalBookingSubGroup.Hashcode);
					newPositionsForArticleInstance.ForEach(p => p.PositionSubGroup = additionalBookingSubGroup);

					additionalBookingSubGroup.PositionsToAdd.AddRange(newPositionsForArticleInstance);

					// The host receives all unstored subgroup positions, including the renumbered
					// ones.
					OnNewPositionsCreated?.Invoke(this, additionalBookingSubGroup.PositionsToAdd.Where(p => !p.IsStored).ToList());
				}
				else
				{
					OnNewPositionsCreated?.Invoke(this, newPositionsForArticleInstance);
				}

				// Added without the scanned flag and with events enabled.
				AddArticleToPositionRecursive(owner, matchingPositionForArticleInstance, articleInstance);

				// Selects a row from the last refresh by exact, case-sensitive scan code; the scan
				// handler does not refresh the grid on this path.
				DataGridArticles.SelectedItem = ArticleSelectionHelper?.FirstOrDefault(ash => ash.Content.ScanCodes.Any(sc => sc.Code == inputScanCode));
			}

			return true;
		}

		/// <summary>
		/// After the user confirms, moves one assigned piece into a DroppedArticle position for the
		/// same summary, creating it on the first drop, and returns whether that happened.
		/// </summary>
		private bool AskDropArticle(Position position, ArticleInstance article)
		{
			bool dropped = false;

			if (position != null && article != null)
			{
				if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionDropArticlePosition"), _dataCollection.GetTranslation("QuestionDropArticlePositionHeadline"), MessageBoxResult.No) == MessageBoxResult.Yes)
				{
					var additionalBookingSubGroup = SubGroupController.GetOrCreateAdditionalBookingSubGroup(_dataCollection, Process, UseSubGroups, PositionSubGroups);

					Position droppedPosition = Positions.FirstOrDefault(p => p.PositionType == PositionType.DroppedArticle && p.ArticleSummary?.Hashcode == article.SummaryHashcode);

					// A new dropped position is cloned from the source, has no articles, charges
					// -1, is not charged, priced or packlisted, is ignored for delivery, and gets
					// Pos 2147482647.
					if (droppedPosition == null)
					{
						droppedPosition = new Position();

						position.Clone(ref droppedPosition, true, true, false, false, false, false);
						droppedPosition.PositionType = PositionType.DroppedArticle;
						droppedPosition.SourcePositionHashcode = null;
						droppedPosition.Articles.Clear();
						droppedPosition.ChargedAmount = -1;

						droppedPosition.IgnoreForDispo = false;
						droppedPosition.IsCharged = false;
						droppedPosition.ShowPrices = false;
						droppedPosition.ShowOnPacklist = false;

						droppedPosition.IgnoreForDelivery = true;

						droppedPosition.Pos = 2147482647;

						if (additionalBookingSubGroup != null)
						{
							droppedPosition.SubGroupHashcode = additionalBookingSubGroup.Hashcode;
							droppedPosition.PositionSubGroup = additionalBookingSubGroup;
							additionalBookingSubGroup.PositionsToAdd.Add(droppedPosition);
							OnNewPositionsCreated?.Invoke(this, additionalBookingSubGroup.PositionsToAdd.Where(p => !p.IsStored).ToList());
						}
						else
						{
							OnNewPositionsCreated?.Invoke(this, droppedPosition.SingleObjectToList());
						}
					}
					else
					{
						// An existing dropped position goes one lower, e.g. -1 to -2, for each
						// further drop.
						droppedPosition.ChargedAmount--;
					}

					// The piece and its container children leave the original position before the
					// dropped quantity is counted.
					RemoveArticleFromPositionRecursive(position, article);

					// One more than the quantity already recorded as dropped; for example, 1
					// recorded gives 2 to connect.
					int droppedQuantity = PositionController.GetDroppedQuantitiy(Positions, position) + 1;

					PositionController.ConnectDroppedPosition(position, droppedPosition, droppedQuantity);

					dropped = true;
				}
			}

			return dropped;
		}

		#endregion

		#region Events

		/// <summary>
		/// Grid ticks add the instance, and unticks remove it, through the recursive methods. The
		/// disposed count is refreshed afterwards.
		/// </summary>
		private void ArticleSelectionHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				if (_preventArticleSelectionHelperPropertyChanged)
				{
					return;
				}

				if (e.PropertyName == "IsSelected")
				{
					var sh = sender as SelectionHelper<ArticleInstance>;
					if (sh != null && Position != null)
					{
						if (sh.IsSelected)
						{
							// A tick is accepted when additional instances are allowed (crew is
							// excluded under the single-person rule), or while ChargedAmount
							// exceeds the assigned count. Example: charged 2 with 2 assigned and
							// the setting off shows the notice.
							if ((_dataCollection.IxriNoSettings.AdditionalInstancesSelectable && (Position.ArticleSummary?.ArticleType != ArticleType.Crew || !_dataCollection.IxriNoSettings.RestrictCrewPositionsToSinglePerson)) || Position.ChargedAmount > Position.Articles.Count)
							{
								AddArticleToPositionRecursive(_owner, Position, sh.Content);
							}
							else
							{
								PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("PopupAllArticleSelected"), null);
								// Clearing the tick raises PropertyChanged again; that pass finds
								// the instance not on the position and only refreshes the count.
								sh.IsSelected = false;
							}
						}
						else if (Position.Articles.Any(pa => pa.Article == sh.Content))
						{
							RemoveArticleFromPositionRecursive(Position, sh.Content);
						}
						RenderCountDisposed(Position.Articles.Count);
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Availability filtering changes the candidates, so the grid is rebuilt once initialized.
		/// </summary>
		private void CheckBoxShowOnlyAvailablePieces_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (_isInitialized)
				{
					RefreshDataGridArticles();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}


		/// <summary>
		/// Toggling restricts candidates to the source warehouse or extends them to all user
		/// warehouses.
		/// </summary>
		private void CheckBoxShowOnlyProcessWarehouse_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (_isInitialized)
				{
					RefreshDataGridArticles();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Save calls this first; false shows errorMessage in the validation popup and stops
		/// saving.
		/// </summary>
		public bool Validate(ref string errorMessage)
		{
			StringBuilder message = new StringBuilder(errorMessage);

			bool valid = true;

			errorMessage = message.ToString();

			return valid;
		}

		/// <summary>
		/// Replaces Process and Positions with the arguments. Returns false when a device check is
		/// still required or the user declines the client order; both leave the locks held. Returns
		/// true after all follow-ups ran.
		/// </summary>
		public bool Save(Process process, IEnumerable<Position> positions)
		{
			bool updated = false;

			Process = process;
			Positions = positions;

			string errorMessage = string.Empty;
			if (Validate(ref errorMessage))
			{
				var allAssignedArticles = positions.SelectMany(pos => pos.Articles).Where(pa => pa.Article != null).Select(pa => pa.Article).ToList();

				// Checks every instance on every position, not only those added in this session.
				bool deviceCheckIsRequired = ValidateArticlesDeviceCheckBeforeGoodsIssue(_owner, allAssignedArticles, true);

				if (deviceCheckIsRequired == false)
				{
					// Holds the Hashcodes of all PositionArticle entries of the given positions,
					// against which the restricted articles are checked.
					var currentProcessPositionHashcodes = positions.SelectMany(p => p.Articles).Select(a => a.Hashcode).ToHashSet();

					foreach (var article in _disposedRestrictedArticles)
					{
						if (!currentProcessPositionHashcodes.Contains(article.Hashcode))
						{
							ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationTitleRestrictedArticleDisposed"), null, string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationContentRestrictedArticleDisposed"), article.NameAndNumber, process.Identifier), DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.Value == "RESTRICTED_ARTICLE_DISPOSED").SettingName, process, null, null, null, article);
						}
					}

					List<Process> additionalProcesses = new List<Process>();

					// Triggered by session articles of other clients, or flagged as external, and
					// only with client orders active. No aborts the save.
					if (_disposedArticles.Any(a => (a.OwningClient != null && a.OwningClient != Process.Client && a.CurrentClient != Process.Client) || a.IsExternalClientArticle) && _dataCollection.IxriNoSettings.ActivateClientOrder)
					{
						StringBuilder message = new StringBuilder(IxriNo.DataWarehouse.DataCollection.CurrentInstance.GetTranslation("MessageClientOrderInstanceChoose"));
						message.AppendLine();

						foreach (var article in _disposedArticles.Where(a => (a.OwningClient != null && a.OwningClient != Process.Client) || a.IsExternalClientArticle))
						{
							message.AppendLine(string.Format("{0} | {1}", article.Summary.Name, article.ArticleNumber));
						}

						if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, message.ToString(), DataCollection.CurrentInstance.GetTranslation("GridOrderNow"), MessageBoxResult.None) == MessageBoxResult.No)
						{
							return false;
						}
						else
						{
							SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
							// The created client-order processes skip recalculation from connected
							// positions, join the process list and are stored.
							additionalProcesses.AddRange(ClientOrderController.CheckAndCreateClientOrder(_dataCollection, process, positions.ToList(),_disposedArticles));
							additionalProcesses.ForEach(p => p.SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions = true);
							_dataCollection.Processes.AddUniqueRange(additionalProcesses);
							additionalProcesses.HandleStorable();
							SplashScreenFactory.StopSplashScreen();
						}
					}

					// Progress comes from the given positions; the follow-up disposition data, the
					// lock release and the crew and transport time requests run only after it.
					process.DispositionProgress = ProcessController.CalculateDispositionProgress(positions);

					IxriNo.DataWarehouse.Controller.FollowUpController.FillArticleDisposition(_dataCollection, process);

					LockObjectHelper.ReleaseAllObjectsLockedByMe();

					HandleTimeRequestForCrewAndTransport(positions.ToList());

					updated = true;
				}
			}
			else
			{
				PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage, false);
			}

			return updated;
		}

		/// <summary>
		/// Needs a process with LastWorkingDay, taken from the first position. Confirmed requests
		/// are revoked for crew and transport pieces no longer assigned, and created for newly
		/// assigned ones. Failures are logged only.
		/// </summary>
		public void HandleTimeRequestForCrewAndTransport(List<Position> positions)
		{
			try
			{
				List<TimeRequest> timeRequests = new List<TimeRequest>();

				var process = positions.FirstOrDefault()?.Process;
				if (process != null)
				{
					if (process.LastWorkingDay != null)
					{
						var existentTimeRequests = TimeRequestsController.GetTimeRequestsForPositions(_dataCollection, positions.Select(p => p.Hashcode).ToList(), process.FirstWorkingDay.Value, process.LastWorkingDay.Value, TimeRequestMode.Disposition);
						// Keeps, per position, process and article, only the most recently changed
						// request, and only if it is confirmed. Example: confirmed then later
						// revoked for the same article leaves none.
						existentTimeRequests = existentTimeRequests.Where(t => t.Hashcode == existentTimeRequests.OrderByDescending(tr => tr.Changed).FirstOrDefault(tr => tr.PositionHashcode == t.PositionHashcode && tr.Process?.Hashcode == t.Process?.Hashcode && tr.Article?.Hashcode == t.Article?.Hashcode).Hashcode && t.BookingConfirmationStatus == BookingConfirmationStatus.Confirmed).ToList();

						foreach (var position in positions)
						{
							if (position.IsCrewPosition || position.IsTransportPosition)
							{
								// Requests of this position whose article no longer appears among
								// its assigned pieces; each gets a revoking request.
								var existingTimeRequestsForPosition = existentTimeRequests.Where(t => t.PositionHashcode == position.Hashcode && position.Articles.Any(p => !string.IsNullOrEmpty(p.Article?.Hashcode) && p.Article.Hashcode == t.Article?.Hashcode) == false).ToList(); 

								if (existingTimeRequestsForPosition.Count > 0)
								{
									foreach (var tr in existingTimeRequestsForPosition)
									{
										timeRequests.Add(ProcessController.CreateTimeRequestForArticle(position, tr.Article, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Revoked));
									}
								}

								foreach (var article in position.Articles.Select(p => p.Article))
								{
									// A piece whose person or transport already has a kept request
									// on this position gets no new one.
									if (existentTimeRequests.Any(t => t.PositionHashcode == position.Hashcode && ((article?.Person != null && t.Person?.Hashcode == article.Person.Hashcode) || (article?.Transport != null && t.Transport?.Hashcode == article.Transport.Hashcode))))
									{
										continue;
									}

									timeRequests.Add(ProcessController.CreateTimeRequestForArticle(position, article, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Confirmed));
								}
							}
						}

						// New requests are merged into the collection and stored together.
						_dataCollection.TimeRequests.AddUniqueRange(timeRequests);

						timeRequests.HandleStorable();
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		#endregion

		#region Display & UI

		/// <summary>
		/// After initialization, the checkbox writes straight into the shared configuration, which
		/// the scan handler reads before each sound.
		/// </summary>
		private void CheckBoxPlaySounds_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (_isInitialized)
				{
					_dataCollection.Configuration.PlaySounds = true;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CheckBoxPlaySounds_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (_isInitialized)
				{
					_dataCollection.Configuration.PlaySounds = false;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Clears rows, counts, name and restricted notice, and disables the grid; used when no
		/// position or summary is loaded.
		/// </summary>
		public void ResetUI()
		{
			DataGridArticles.ItemsSource = null;
			LabelArticleAmountValue.Content = 0;
			LabelCountDisposedValue.Content = 0;
			LabelSourceArticleName.Content = null;
			LabelInfoRestrictedDispo.Visibility = Visibility.Collapsed;
			EnableDataGridChildren(false);
		}

		#endregion

		/// <summary>
		/// Releases every lock this helper holds; when the helper was passed in by a host, this
		/// acts on that shared helper.
		/// </summary>
		public void CleanUpGarbage()
		{
			if(LockObjectHelper != null)
			{
				LockObjectHelper.ReleaseAllObjectsLockedByMe();
			}
		}
	}
}
