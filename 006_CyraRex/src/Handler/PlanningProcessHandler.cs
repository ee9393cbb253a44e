/*
 * Runs a WPF window for editing the positions and position subgroups of a single process, with a
 * subgroup tree on one side and a positions tab control on the other. The constructor initializes
 * controls, command bindings and events, then AugmentForm loads the process, takes or checks the
 * edit lock and registers storable-event callbacks filtered to this process. Selection, subgroup
 * and position changes are mirrored between the tree and the tab, and both are recounted whenever
 * subgroups or positions change. Save, Apply and the order, export and import commands all go
 * through Save. Window_Closed stops the timer, releases the lock and unregisters the callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using CyraRex.Resources;

namespace CyraRex.Handler
{
	public partial class PlanningProcessHandler : Window, IStorableHandlerUserControl<Process>, IStorableHandlerUserControl
	{
		private DataCollection _dataCollection;

		/// <summary>
		/// Used to check and record which users have this process open; the lock taken in
		/// AugmentForm is released again in Window_Closed.
		/// </summary>
		private SynchronizingLogDataAccessObject _syncLog;

		private ControlTranslator _controlTranslator;

		private Process _process;

		private Dictionary<string, RoutedCommand> _commandCollection;

		private Dictionary<string, Binding> _bindingCollection;

		/// <summary>
		/// Kept from construction and used when looking up the email text block.
		/// </summary>
		private ProcessType _processType;

		/// <summary>
		/// Drives the periodic refresh of the tooltip listing users who have the process open;
		/// created in Window_Loaded and stopped in Window_Closed.
		/// </summary>
		private DispatcherTimer _dispatcherTimer;

		public RoutedCommand CommandSave = new RoutedCommand();

		public RoutedCommand CommandCancel = new RoutedCommand();

		public RoutedCommand CommandApply = new RoutedCommand();

		public RoutedCommand CommandImportCsv = new RoutedCommand();

		public RoutedCommand CommandOrderProposal = new RoutedCommand();

		public Process CurrentStorable
		{
			get
			{
				return _process;
			}
		}

		public bool Saved { get; set; }

		public bool IsReadOnly { get; private set; }

		public object TabToOpen { get; set; }

		public object ObjectToSelect { get; set; }

		public PlanningProcessHandler(DataCollection dataCollection, Process process, bool hideFullToolbar)
		{
			// Passes isNew as false because this constructor always edits an existing process.
			Initialize(dataCollection, process.ProcessType, false, hideFullToolbar);
			AugmentForm(process);
			// Set after AugmentForm because TranslateControls, run inside Initialize, has already
			// set a generic title that this replaces with the process-specific one.
			Title = ProcessHandler.TranslateTitle(dataCollection, process);
		}

		private void Initialize(DataCollection dataCollection, ProcessType processType, bool isNew, bool hideFullToolbar)
		{
			InitializeComponent();
			_dataCollection = dataCollection;
			_processType = processType;
			_syncLog = new SynchronizingLogDataAccessObject(dataCollection);
			// Must run after InitializeComponent, because it compares the stored size against the
			// window's MinHeight, MaxHeight, MinWidth and MaxWidth.
			ResetWindowHeight(dataCollection);
			SubGroupTreeViewUserControl.Initialize<PositionSubGroup>(dataCollection);
			SubGroupTreeViewUserControl.SelectionChanged += SubGroupTreeViewUserControl_SelectionChanged;
			SubGroupTreeViewUserControl.DoubleClick += SubGroupTreeViewUserControl_DoubleClick;
			SubGroupTreeViewUserControl.GroupDropForCopy += SubGroupTreeViewUserControl_GroupDropForCopy;
			SubGroupTreeViewUserControl.GroupInsert += SubGroupTreeViewUserControl_GroupInsert;
			ProcessHandlerPositionsTabUserControl.SelectedGroupChanged += PositionsTab_SelectedGroupChanged;
			ProcessHandlerPositionsTabUserControl.WorkingDaysChanged += OnWorkingDaysChanged;
			_controlTranslator = ControlTranslator.Instance(_dataCollection);
			TranslateControls();
			HandleCommandBindings();
			ProcessHandlerPositionsTabUserControl.Initialize(this, _dataCollection, processType, true);
			// SubGroupsChanged and PositionsChanged both recount positions per subgroup and
			// rebuild the tree.
			ProcessHandlerPositionsTabUserControl.SubGroupsChanged += SubGroupsChanged;
			ProcessHandlerPositionsTabUserControl.PositionsChanged += PositionsChanged;
			ProcessHandlerPositionsTabUserControl.EnablePositionOnlyEditing();
			if (hideFullToolbar)
			{
				// Passing true for hideFullToolbar, as the double-click handler does, hides part
				// of the tab's UI.
				ProcessHandlerPositionsTabUserControl.HideUIForPlanning();
			}
			SubGroupTreeViewUserControl.ButtonNew.Command = ProcessHandlerPositionsTabUserControl.CommandAddSubGroupFromTree;
			SubGroupTreeViewUserControl.ButtonEdit.Command = ProcessHandlerPositionsTabUserControl.CommandEditSubGroup;
			SubGroupTreeViewUserControl.ButtonDelete.Command = ProcessHandlerPositionsTabUserControl.CommandDeleteSubGroup;
			// The tree is not inside the tab control, so the tab's command bindings are copied
			// onto it; without this, the tree's New, Edit and Delete buttons would find no handler
			// for the tab's commands.
			SubGroupTreeViewUserControl.CommandBindings.AddRange(ProcessHandlerPositionsTabUserControl.CommandBindings);
		}

		private void SubGroupTreeViewUserControl_GroupInsert(List<SubGroupBase> sourceGroupBases)
		{
			try
			{
				// Only PositionSubGroup items are taken from the dropped list. The query is
				// deferred, so each of the three uses below filters the same source list again.
				IEnumerable<PositionSubGroup> positionSubGroups = from p in sourceGroupBases.OfType<PositionSubGroup>()
					select p;
				foreach (PositionSubGroup item in positionSubGroups)
				{
					// Each group is attached to this process, added to the shared data collection
					// and stored one at a time before the tab's lists are updated.
					item.Process = _process;
					_dataCollection.PositionSubGroups.Add(item);
					StoringProcessor.HandleStorable(item);
				}
				ProcessHandlerPositionsTabUserControl.PositionSubGroups.AddRange(positionSubGroups);
				// Positions carried by the inserted groups in PositionsToAdd are appended to the
				// tab's positions so they appear without reloading.
				ProcessHandlerPositionsTabUserControl.Positions.AddRange(positionSubGroups.SelectMany((PositionSubGroup sg) => sg.PositionsToAdd));
				ProcessHandlerPositionsTabUserControl.UseSubGroups = true;
				// Raising the tab's event directly runs this window's SubGroupsChanged, which
				// recounts positions and rebuilds the tree.
				ProcessHandlerPositionsTabUserControl.SubGroupsChanged(ProcessHandlerPositionsTabUserControl, ProcessHandlerPositionsTabUserControl.Positions);
				ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}

		private void SubGroupTreeViewUserControl_GroupDropForCopy(SubGroupBase sourceGroup)
		{
			try
			{
				// A group that is not a PositionSubGroup is passed on as null by the as cast.
				ProcessHandlerPositionsTabUserControl.DropCopyPositionSubGroup(sourceGroup as PositionSubGroup);
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void RefreshUserOnline(object sender, EventArgs e)
		{
			try
			{
				SynchronizingLogDataAccessObject synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(_dataCollection);
				// Builds a fresh data access object on each tick, sorts the user names and joins
				// them with a comma and line break, so users "b" and "a" give "a, \r\nb".
				UserOnlineImage.ToolTip = string.Join(", \r\n", from s in synchronizingLogDataAccessObject.GetUserObjectOpen(_process)
					orderby s
					select s);
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void OnWorkingDaysChanged(object sender, List<WorkingDay> workingDays)
		{
			try
			{
				// Events raised by the tab itself are ignored because the tab already holds those
				// working days. AugmentForm calls this with the window as sender, so the process's
				// working days are pushed into the tab.
				if (sender != ProcessHandlerPositionsTabUserControl)
				{
					ProcessHandlerPositionsTabUserControl.WorkingDays = workingDays;
					ProcessHandlerPositionsTabUserControl.UpdateDefaultQuickAddDayFactor();
					ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void PositionsTab_SelectedGroupChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (SubGroupTreeViewUserControl != null)
				{
					// Mirrors the tab's subgroup selection into the tree; the reverse direction is
					// SubGroupTreeViewUserControl_SelectionChanged.
					SubGroupTreeViewUserControl.SelectSubGroups(Enumerable.ToList<SubGroupBase>(Enumerable.Cast<SubGroupBase>(ProcessHandlerPositionsTabUserControl.SelectedSubGroups)));
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void SubGroupTreeViewUserControl_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Opens a second planning window on the same process with the reduced toolbar,
				// owned by this window's owner rather than by this window.
				PlanningProcessHandler planningProcessHandler = new PlanningProcessHandler(_dataCollection, _process, true)
				{
					Owner = Owner
				};
				planningProcessHandler.Show();
				// Selection is applied after Show, so the new window has already run its
				// constructor and AugmentForm before its groups are selected.
				planningProcessHandler.SelectSubGroups(SubGroupTreeViewUserControl.SelectedGroups.OfType<PositionSubGroup>().ToList());
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void SelectSubGroups(List<PositionSubGroup> selectedGroups)
		{
			SubGroupTreeViewUserControl.SelectSubGroups(Enumerable.ToList<SubGroupBase>(selectedGroups.Cast<SubGroupBase>()));
			ProcessHandlerPositionsTabUserControl.SelectedSubGroups.Clear();
			// Groups are matched by Hashcode rather than by reference, so groups passed in from
			// another window's tree are still found among this tab's own instances.
			ProcessHandlerPositionsTabUserControl.SelectedSubGroups.AddRange(ProcessHandlerPositionsTabUserControl.PositionSubGroups.Where((PositionSubGroup g) => selectedGroups.Select((PositionSubGroup sg) => sg.Hashcode).Contains(g.Hashcode)));
			ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
		}

		private void SubGroupTreeViewUserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (ProcessHandlerPositionsTabUserControl != null)
				{
					// Replaces the tab's selection with the PositionSubGroups selected in the tree
					// and refreshes the grid so it shows positions for those groups.
					ProcessHandlerPositionsTabUserControl.SelectedSubGroups.Clear();
					ProcessHandlerPositionsTabUserControl.SelectedSubGroups.AddRange(SubGroupTreeViewUserControl.SelectedGroups.OfType<PositionSubGroup>().ToList());
					ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void SubGroupsChanged(object sender, IndexedStorableDictionary<Position> positions)
		{
			try
			{
				// Neither argument is used: counts are always recomputed from the tab's current
				// groups and positions, which is why AugmentForm and GroupAdded can pass null.
				PositionController.CalculatePositionCountForSubGroups(ProcessHandlerPositionsTabUserControl.PositionSubGroups, ProcessHandlerPositionsTabUserControl.Positions);
				SubGroupTreeViewUserControl.AugmentForm(ProcessHandlerPositionsTabUserControl.PositionSubGroups, false);
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void PositionsChanged(object sender, IndexedStorableDictionary<Position> positions)
		{
			try
			{
				// Position changes are handled exactly like subgroup changes, since counts per
				// subgroup depend on both.
				SubGroupsChanged(sender, positions);
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void ResetWindowHeight(DataCollection dataCollection)
		{
			// A stored size is used only if it is positive and inside the window's limits; a
			// stored 0 keeps the size from the XAML. Window_SizeChanged writes the size back to
			// the configuration.
			if (dataCollection.Configuration.PlanningProcessWindowHeight > 0.0 && dataCollection.Configuration.PlanningProcessWindowHeight >= MinHeight && dataCollection.Configuration.PlanningProcessWindowHeight <= MaxHeight)
			{
				Height = dataCollection.Configuration.PlanningProcessWindowHeight;
			}
			if (dataCollection.Configuration.PlanningProcessWindowWidth > 0.0 && dataCollection.Configuration.PlanningProcessWindowWidth >= MinWidth && dataCollection.Configuration.PlanningProcessWindowWidth <= MaxWidth)
			{
				Width = dataCollection.Configuration.PlanningProcessWindowWidth;
			}
		}

		public void HandleCommandBindings()
		{
			_commandCollection = new Dictionary<string, RoutedCommand>();
			_bindingCollection = new Dictionary<string, Binding>();
			// Save and Apply share CanSave, so both are disabled while the process is archived.
			CommandBinding commandBinding = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
			CommandBindings.Add(commandBinding);
			SaveButton.Command = CommandSave;
			CommandBinding commandBinding2 = new CommandBinding(CommandCancel, CancelButton_Click);
			CommandBindings.Add(commandBinding2);
			CancelButton.Command = CommandCancel;
			CommandBinding applyCommandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanSave);
			CommandBindings.Add(applyCommandBinding);
			ApplyButton.Command = CommandApply;
			// The tab's add-articles command is bound on the window as well, so the toolbar button
			// outside the tab can execute it.
			CommandBinding commandBinding3 = new CommandBinding(ProcessHandlerPositionsTabUserControl.CommandAddArticles, ProcessHandlerPositionsTabUserControl.CommandAddArticles_Executed, ProcessHandlerPositionsTabUserControl.CanAddArticles);
			CommandBindings.Add(commandBinding3);
			ButtonAddArticle.Command = ProcessHandlerPositionsTabUserControl.CommandAddArticles;
			CommandBindings.Add(new CommandBinding(PositionCommands.ExportExcelPositions, CommandExportExcel_Executed));
			ButtonExportExcel.Command = PositionCommands.ExportExcelPositions;
			CommandBinding commandBinding4 = new CommandBinding(CommandImportCsv, CommandImportCsv_Executed);
			CommandBindings.Add(commandBinding4);
			ButtonImportCsv.Command = CommandImportCsv;
			CommandBinding commandBinding5 = new CommandBinding(CommandOrderProposal, CommandOrderProposal_Executed);
			CommandBindings.Add(commandBinding5);
			ButtonOrderProposal.Command = CommandOrderProposal;
			// Ctrl+N adds articles, Ctrl+S applies without closing, Ctrl+Enter saves and closes,
			// and Escape closes through the cancel command.
			Auxiliaries.AddKeyGesture(this, Key.N, ModifierKeys.Control, ProcessHandlerPositionsTabUserControl.CommandAddArticles);
			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		private void CommandExportExcel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Positions are validated before export when the tab allows it; the export then
				// receives a snapshot list of the tab's positions.
				if (ProcessHandlerPositionsTabUserControl.CanValidate())
				{
					ProcessHandlerPositionsTabUserControl.ValidatePositions(true);
				}
				List<Position> positions = ProcessHandlerPositionsTabUserControl.Positions.ToList();
				PositionCommands.ExportExcelPositions_Executed(this, e, positions);
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}

		private void CommandImportCsv_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CsvImportHandler csvImportHandler = new CsvImportHandler(_dataCollection)
				{
					Owner = Owner
				};
				// ShowDialog blocks until the import window closes, so the rows read below are the
				// ones chosen there.
				csvImportHandler.ShowDialog();
				foreach (DataRow item in csvImportHandler.DataRowsDirect)
				{
					ImportSubGroupRecursive(item);
				}
				// The check is on the total number of subgroups in the tab, not only those just
				// imported; when any exist, subgroup use is switched on and persisted on the
				// process.
				if (ProcessHandlerPositionsTabUserControl.PositionSubGroups.Count > 0)
				{
					ProcessHandlerPositionsTabUserControl.UseSubGroups = true;
					CurrentStorable.UsePositionSubGroups = true;
					StoringProcessor.HandleStorable(CurrentStorable);
				}
				// Raised even when nothing was imported, so counts and the tree are always
				// refreshed after the dialogue.
				ProcessHandlerPositionsTabUserControl.SubGroupsChanged?.Invoke(this, ProcessHandlerPositionsTabUserControl.Positions);
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void ImportSubGroupRecursive(DataRow row)
		{
			PositionSubGroup parentGroup = null;
			// Each cell of a row is one level of a subgroup path. For a row "A","B","C" the loop
			// finds or creates A at the top, B under A and C under B; a later row "A","B","D"
			// reuses A and B and only adds D.
			foreach (DataRowContent item in row.Content)
			{
				string groupName = item.Value;
				// A name only matches under the same parent, so two groups with the same name
				// under different parents stay separate.
				PositionSubGroup positionSubGroup = ProcessHandlerPositionsTabUserControl.PositionSubGroups.FirstOrDefault((PositionSubGroup p) => p.Name == groupName && p.ParentPositionSubGroup == parentGroup);
				if (positionSubGroup == null)
				{
					positionSubGroup = new PositionSubGroup
					{
						Name = groupName,
						ParentPositionSubGroup = parentGroup
					};
					// New groups are only added to the tab's list here; the caller persists the
					// process flag, not the groups themselves.
					ProcessHandlerPositionsTabUserControl.PositionSubGroups.Add(positionSubGroup);
				}
				parentGroup = positionSubGroup;
			}
		}

		private void CommandOrderProposal_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				// The order dialogue opens only after a successful save, so it works on the stored
				// state of the process.
				if (Save() && CurrentStorable != null)
				{
					List<Process> list = new List<Process> { CurrentStorable };
					List<Position> selectedPositions = null;
					if (ProcessHandlerPositionsTabUserControl.DataGridArticles.SelectedItems != null)
					{
						// The positions selected in the grid are handed to the order handler along
						// with the process.
						selectedPositions = Enumerable.ToList<Position>(Enumerable.Cast<Position>(ProcessHandlerPositionsTabUserControl.DataGridArticles.SelectedItems));
					}
					new OrderProcessHandler(_dataCollection, list, TabManager.GetInstantiatedTabManager(), selectedPositions)
					{
						Owner = this
					}.ShowDialog();
					// Refreshed after the modal dialogue closes, because the order handler may
					// have changed the positions.
					ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
				}
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}

		private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
		{
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
		}

		private void CanSave(object sender, CanExecuteRoutedEventArgs e)
		{
			// Saving is allowed when no process is loaded or the loaded process is not archived.
			e.CanExecute = _process == null || (_process != null && !_process.IsArchived);
		}

		private void TranslateControls()
		{
			Title = ProcessHandler.TranslateTitle(_dataCollection);
			_controlTranslator.TranslateButton(ButtonAddArticle, "ButtonArticle");
			_controlTranslator.TranslateButton(ButtonExportExcel, "ButtonExportExcel");
			_controlTranslator.TranslateButton(ButtonImportCsv, "ButtonImportSubGroups");
			_controlTranslator.TranslateButton(ButtonOrderProposal, "ButtonOrder");
			_controlTranslator.TranslateButton(SaveButton, "ButtonSave");
			_controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
			_controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
		}

		private void RemoveStorableEvents()
		{
			try
			{
				StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Position), EventType.Added, PositionAdded);
				StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Position), EventType.Deleted, PositionDeleted);
				StorableEventDispatcher.UnregisterStorableEventCallback(typeof(PositionSubGroup), EventType.Added, GroupAdded);
				StorableEventDispatcher.UnregisterStorableEventCallback(typeof(PositionSubGroup), EventType.Deleted, GroupDeleted);
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		public void AugmentForm(Process process)
		{
			if (process != null)
			{
				string lockingUser = null;
				// If another user holds the lock, the form turns read-only and the notice shows
				// that user's name.
				if (_syncLog.ObjectIsLocked(process, ref lockingUser))
				{
					EnableReadOnlyForm(isReadOnly: true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockingUser})");
				}
				else
				{
					// CloseObject runs before OpenObject, so any existing open entry for this
					// process is closed before a new one is recorded.
					_syncLog.CloseObject(process);
					_syncLog.OpenObject(process);
				}
			}
			// Earlier callbacks are unregistered first, so calling AugmentForm again replaces the
			// registration instead of adding a second one.
			RemoveStorableEvents();
			// Each filter compares the storable's ProcessHashcode with this process, so positions
			// and groups of other processes never reach these handlers.
			StorableEventDispatcher.RegisterStorableEventCallback(typeof(Position), EventType.Added, PositionAdded, (object p) => ((Position)p).ProcessHashcode == process.Hashcode);
			StorableEventDispatcher.RegisterStorableEventCallback(typeof(Position), EventType.Deleted, PositionDeleted, (object p) => ((Position)p).ProcessHashcode == process.Hashcode);
			StorableEventDispatcher.RegisterStorableEventCallback(typeof(PositionSubGroup), EventType.Added, GroupAdded, (object p) => ((PositionSubGroup)p).ProcessHashcode == process.Hashcode);
			StorableEventDispatcher.RegisterStorableEventCallback(typeof(PositionSubGroup), EventType.Deleted, GroupDeleted, (object p) => ((PositionSubGroup)p).ProcessHashcode == process.Hashcode);
			_process = process;
			_process.Load();
			_process.AugmentAll(_dataCollection);
			// Pricing and accounting context is copied into the tab before its AugmentForm, so
			// positions are shown with this process's currency, customer, tax and cost centres.
			ProcessHandlerPositionsTabUserControl.CurrentCurrency = _process.Currency;
			ProcessHandlerPositionsTabUserControl.CurrentCustomer = _process.Person;
			ProcessHandlerPositionsTabUserControl.CurrentPriceGroup = _process.PriceGroup;
			ProcessHandlerPositionsTabUserControl.CurrentPricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, _process.IsGrossPrice);
			ProcessHandlerPositionsTabUserControl.CurrencyExchangeFactor = _process.CurrencyExchangeFactor;
			ProcessHandlerPositionsTabUserControl.CurrentDate = _process.Date;
			ProcessHandlerPositionsTabUserControl.CurrentTax = _process.Tax;
			ProcessHandlerPositionsTabUserControl.CurrentCostCenter = _process.CostCenter;
			ProcessHandlerPositionsTabUserControl.CurrentCounterCostCenter = _process.CounterCostCenter;
			ProcessHandlerPositionsTabUserControl.AugmentForm(_process);
			OnWorkingDaysChanged(this, _process.WorkingDays);
			// Cancelled and archived checks run in this order, so an archived process shows the
			// archived notice even if it is also cancelled.
			if (_process.IsCancelled || _process.IsCancelProcess)
			{
				EnableReadOnlyForm(isReadOnly: true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectCancelled"));
			}
			if (_process.IsArchived)
			{
				EnableReadOnlyForm(isReadOnly: true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectArchived"));
			}
			// Recounts positions per subgroup and builds the tree once loading is complete.
			SubGroupsChanged(null, null);
		}

		private void PositionAdded(object arg1, StorableEventArgs arg2)
		{
			// Changes made elsewhere are applied to the tab's lists at once and make the refresh
			// button visible.
			ProcessHandlerPositionsTabUserControl.ButtonRefresh.Visibility = Visibility.Visible;
			// AddUnique keeps a position that is already in the list from appearing twice.
			ProcessHandlerPositionsTabUserControl.Positions.AddUnique((Position)arg2.Storable);
		}

		private void PositionDeleted(object arg1, StorableEventArgs arg2)
		{
			ProcessHandlerPositionsTabUserControl.ButtonRefresh.Visibility = Visibility.Visible;
			ProcessHandlerPositionsTabUserControl.Positions.Remove((Position)arg2.Storable);
		}

		private void GroupAdded(object arg1, StorableEventArgs arg2)
		{
			ProcessHandlerPositionsTabUserControl.ButtonRefresh.Visibility = Visibility.Visible;
			ProcessHandlerPositionsTabUserControl.PositionSubGroups.AddUnique((PositionSubGroup)arg2.Storable);
			// Raised with null positions, which SubGroupsChanged ignores; the tab then switches to
			// subgroup mode.
			ProcessHandlerPositionsTabUserControl.SubGroupsChanged?.Invoke(ProcessHandlerPositionsTabUserControl, null);
			ProcessHandlerPositionsTabUserControl.UseSubGroups = true;
		}

		private void GroupDeleted(object arg1, StorableEventArgs arg2)
		{
			ProcessHandlerPositionsTabUserControl.ButtonRefresh.Visibility = Visibility.Visible;
			ProcessHandlerPositionsTabUserControl.PositionSubGroups.Remove((PositionSubGroup)arg2.Storable);
			ProcessHandlerPositionsTabUserControl.SubGroupsChanged?.Invoke(ProcessHandlerPositionsTabUserControl, null);
		}

		public bool Validate()
		{
			return false;
		}

		public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
		{
			IsReadOnly = isReadOnly;
			// The notice is shown only when the form is read-only and a non-empty message is
			// given; in every other case it is hidden. Passing false re-enables editing, saving
			// and applying.
			if (IsReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
			{
				LabelInfoNotice.Content = readOnlyMessage;
				GridInfoNotice.Visibility = Visibility.Visible;
			}
			else
			{
				GridInfoNotice.Visibility = Visibility.Collapsed;
			}
			ProcessHandlerPositionsTabUserControl.EnableReadOnlyForm(isReadOnly);
			SaveButton.IsEnabled = !isReadOnly;
			ApplyButton.IsEnabled = !isReadOnly;
		}

		private void ButtonExportPdf_Click_1(object sender, RoutedEventArgs e)
		{
			try
			{
				// Export runs only after a successful save, so the document reflects the stored
				// process.
				if (Save() && _process != null)
				{
					ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0);
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void ButtonExportPrint_Click_1(object sender, RoutedEventArgs e)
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

		private void ButtonExportEmail_Click_1(object sender, RoutedEventArgs e)
		{
			try
			{
				bool saved = Save();
				string email = string.Empty;
				if (string.IsNullOrEmpty(email))
				{
					PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorEmail"));
				}
				else if (saved && _process != null && !string.IsNullOrEmpty(email))
				{
					string attachmentPath = ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0);
					if (!string.IsNullOrEmpty(attachmentPath))
					{
						MAPI mapi = new MAPI();
						mapi.AddAttachment(attachmentPath);
						mapi.AddRecipientTo(email);
						IxriNo.DataWarehouse.Models.Storable.TextBlock textBlock = _dataCollection.GetTextBlock(_processType, _process.ProcessVariation, ProcessTextBlockType.EmailText, _process.Client);
						string subject = ((textBlock != null && !string.IsNullOrEmpty(textBlock.Subject)) ? ProcessController.GetSubjectFromTextBlock(_dataCollection, textBlock, _process) : _process.Identifier);
						string body = ((textBlock != null) ? ProcessController.GetPlainTextFromTextBlock(_dataCollection, textBlock, _process) : string.Empty);
						int mapiResult = mapi.SendMailPopup(subject, body);
						if (mapiResult != 0)
						{
							new IxriNo.DataWarehouse.Controller.ExceptionLog($"Notice: MAPI result code is not 0. MAPI result: {mapiResult}. Process: {_process.Hashcode} | {_process.Identifier}.", _dataCollection.Configuration.LogPath, CurrentStorable);
						}
						else
						{
							HistoryHandlerController.CreateHistoryExportedEmail(_dataCollection, _process.GetHistoryParticipatorType(_dataCollection.Configuration), _process, true);
						}
					}
					else
					{
						new IxriNo.DataWarehouse.Controller.ExceptionLog($"Notice: Unable to send file via MAPI because the path is null oder empty. Process: {_process.Hashcode} | {_process.Identifier}.", _dataCollection.Configuration.LogPath, CurrentStorable);
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void CommandShowErrorSolutions_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				Window browser = new ServiceModelErrorSolutionBrowser(_dataCollection);
				browser.Owner = this;
				browser.Show();
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		/// <summary>
		/// Saved is set before closing so Window_Closed can pass it to the tab's Close; a failed
		/// save keeps the window open.
		/// </summary>
		private void SaveButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (Save())
				{
					Saved = true;
					Close();
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		public void CommandApply_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				// With no process loaded, Saved is set without saving; an archived process is
				// neither saved nor marked; otherwise Saved follows the result of Save. The window
				// stays open in every case.
				if (_process == null || (_process != null && !_process.IsArchived && Save()))
				{
					Saved = true;
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		public void SelectPositions(IEnumerable<Position> positions)
		{
			ProcessHandlerPositionsTabUserControl.SelectPositions(positions);
		}

		/// <summary>
		/// The precalculated progress is updated even when the save fails, and the save result is
		/// returned unchanged.
		/// </summary>
		public bool Save()
		{
			bool result = SaveFullProcess();
			StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, CurrentStorable, null);
			return result;
		}

		private bool SaveFullProcess()
		{
			// Keeps a reference to the process that was opened, because with automatic offer
			// revisioning _process is replaced by the new revision.
			Process process = _process;
			if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning && _process.IsExported && _process.ProcessVariation == ProcessVariation.Offer)
			{
				ProcessHandlerPositionsTabUserControl.Positions.ForEach(delegate(Position p)
				{
					// CountedAmount is set from ChargedAmount cast to int before the revision is
					// created, so a fractional value such as 2.7 becomes 2.
					p.CountedAmount = (int)p.ChargedAmount;
				});
				// The revision becomes the process that is saved, exported and stored below; the
				// tab is re-augmented on it and the original offer is reloaded.
				_process = ProcessController.CreateProcessRevision(_dataCollection, process, ProcessHandlerPositionsTabUserControl.Positions, null, skipSourceProcessReload: false, null, skipStoring: false);
				ProcessHandlerPositionsTabUserControl.AugmentForm(_process);
				process.Load();
			}
			// Positions are saved first; if that fails, nothing is exported, stored or recorded in
			// the history.
			if (!SavePositions(_process))
			{
				return false;
			}
			ProcessUIController.ExportProcessToTarget(this, _dataCollection, _process, isConversion: false);
			List<History> histories = new List<History>();
			// A process that is not yet stored is added to the shared process collection with its
			// creator set; a stored one is only marked as changed.
			if (!_process.IsStored)
			{
				_process.IsStored = false;
				_process.HasChanged = false;
				_process.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
				_dataCollection.Processes.Add(_process);
			}
			else
			{
				_process.IsStored = true;
				_process.HasChanged = true;
			}
			_process.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
			// Order status is computed before the process is stored, so the stored record includes
			// it.
			ProcessController.CalculateOrderStatus(_dataCollection, _process);
			try
			{
				// The splash screen covers the storing steps; the finally block stops it on every
				// exit path, including exceptions and the early stop before the archive question.
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.ExecutionStart, null, null, null, null);
				SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
				ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, IxriNo.DataWarehouse.DataCollection.CurrentInstance.Client, _process);
				FollowUpController.FillArticleDisposition(_dataCollection, _process);
				FollowUpController.FillFollowUpWorkingDays(_dataCollection, _process, store: true);
				StoringProcessor.HandleStorable(_process);
				History history = null;
				history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
				histories.Add(history);
				// Every history entry is stamped with the current time just before they are added
				// together.
				foreach (History item in histories)
				{
					item.DateTime = DateTime.Now;
				}
				HistoryHandlerController.AddHistories(_dataCollection, histories);
				// This check reads the offer that was opened, not the revision. The splash
				// screen is stopped before the yes/no dialogue so it does not cover it. Archiving
				// is applied to the original offer held in the local process.
				if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning && process.IsExported && process.ProcessVariation == ProcessVariation.Offer)
				{
					SplashScreenFactory.StopSplashScreen(false);
					if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveOldRevisions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
					{
						ProcessController.ArchiveOldRevisions(_dataCollection, process, archiveLastRevision: false);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
				// Any failure during storing is logged and reported as false, which Save,
				// SaveButton_Click and the export handlers treat as an unsuccessful save.
				return false;
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(false);
			}
		}

		private bool SavePositions(Process _process)
		{
			// The parameter shadows the field of the same name, so the process saved is the one
			// passed by the caller.
			return ProcessHandlerPositionsTabUserControl.SavePositions(_process);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (Owner != null)
			{
				// Activating the owner keeps focus from moving to another application when this
				// window closes.
				Owner.Activate();
			}
		}

		public static string TranslateTitle(DataCollection dataCollection, Process process = null)
		{
			// Builds the title from segments joined by " | ", for example "Title | Type |
			// Variation | Project | Event"; empty project or event names are left out.
			string title = dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessHandler");
			if (process != null)
			{
				title = $"{title} | {process.ProcessType.DisplayName}";
				title = $"{title} | {process.ProcessVariation.DisplayName}";
				if (!string.IsNullOrEmpty(process.ProjectPrecalculated))
				{
					title = $"{title} | {process.ProjectPrecalculated}";
				}
				if (!string.IsNullOrEmpty(process.EventName))
				{
					title = $"{title} | {process.EventName}";
				}
			}
			return title;
		}

		public static void ExportProcessToTarget(Window owner, DataCollection dataCollection, Process process)
		{
			// Shows an error popup when the controller reports that the export failed.
			if (!ProcessController.ExportProcessToTarget(dataCollection, process, isConversion: false))
			{
				PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorExportingToGoogleCalendar"));
			}
		}

		public static void DeleteProcessFromCalendars(Window owner, DataCollection dataCollection, Process process)
		{
			// Shows the same error popup when removing the process from calendars fails.
			if (!ProcessExportController.DeleteProcessFromCalendars(dataCollection, process))
			{
				PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorExportingToGoogleCalendar"));
			}
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				// Stores the size on every change so the next window opens at that size through
				// ResetWindowHeight.
				_dataCollection.Configuration.PlanningProcessWindowHeight = Height;
				_dataCollection.Configuration.PlanningProcessWindowWidth = Width;
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// The open-users tooltip is filled once at once, and then again on each tick of
				// the timer.
				RefreshUserOnline(null, null);
				_dispatcherTimer = new DispatcherTimer();
				_dispatcherTimer.Tick += RefreshUserOnline;
				// The interval is in whole seconds from the configuration, so a setting of 30
				// refreshes every 30 seconds.
				_dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenSellingTimerTickSeconds);
				_dispatcherTimer.Start();
				// The splash screen still showing from opening the window is stopped before this
				// window is brought to the front.
				SplashScreenFactory.StopSplashScreen(true);
				Activate();
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				// The timer is stopped first so no refresh tick runs against a closed window.
				_dispatcherTimer?.Stop();
				if (_process != null && _syncLog != null)
				{
					// Releases this user's open entry so the process is no longer reported as
					// locked to others.
					_syncLog.CloseObject(_process);
				}
				RemoveStorableEvents();
				// The tab is told whether the window was closed after a successful save.
				ProcessHandlerPositionsTabUserControl?.Close(Saved);
				// The Process and Dashboard tabs of the main window are refreshed so they show the
				// changes made here.
				TabManager tabManager = TabManager.Instance(Owner, null, _dataCollection);
				tabManager.RefreshDataGrid(TabManagerTabs.Process);
				tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
				CleanUpGarbage();
				if (Owner != null)
				{
					Owner.Activate();
				}
			}
			catch (Exception ex)
			{
				ex.Log(CurrentStorable);
			}
		}

		private void CleanUpGarbage()
		{
			CleanUpCommandBindings();
		}

		private void CleanUpCommandBindings()
		{
			Auxiliaries.ClearCommandsForButton(SaveButton);
			Auxiliaries.ClearCommandsForButton(CancelButton);
			Auxiliaries.ClearCommandsForButton(ApplyButton);
			// Detaches the tab's selection event from this window so the tab no longer calls back
			// into it.
			ProcessHandlerPositionsTabUserControl.SelectedGroupChanged -= PositionsTab_SelectedGroupChanged;
		}
	}
}
