/*
 * Shows reminders in a WPF data grid, narrowed by filter combo boxes, the current user's reminder
 * rights and optionally by a fixed process, person or parent reminder. Initialize must run first:
 * it stores the owner window and data collection, builds the grid columns, fills the combo boxes,
 * binds the commands, sets translated captions and hooks the double-click handler. Every filter
 * change, Augment call and successful dialog ends in FilterReminder. FilterReminder gets a base
 * list from GetPreFilteredReminders, applies the in-memory checks and rights, sorts by date and
 * restores the previous selection. The fields _process, _person, _parentReminder, _isReadOnly and
 * _currentlyGeneratedReminderHash are shared between the commands and the filter.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using CyraRex.Controller;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using TextBlock = System.Windows.Controls.TextBlock;

namespace CyraRex.Resources
{
	/// <summary>
	/// Interaction logic for ReminderGridUserControl.xaml
	/// </summary>
	public partial class ReminderGridUserControl : UserControl
	{
		private Window _owner;
		private DataCollection _dataCollection;
		private bool _isReadOnly;
		/// <summary>
		/// Holds the grid selection from before a refilter, so FilterReminder can select the same
		/// object again after replacing ItemsSource.
		/// </summary>
		private object _selectedReminder;
		/// <summary>
		/// When set, the grid lists the reminders connected to this reminder instead of all
		/// reminders, and the relation commands work on it.
		/// </summary>
		public Reminder _parentReminder;
		/// <summary>
		/// Base list from the last FilterReminder run, before the in-memory filters;
		/// RenderTabItemHeader counts from it.
		/// </summary>
		private List<Reminder> _reminders;
		/// <summary>
		/// Hash of a reminder just saved from a dialog; GetPreFilteredReminders adds it to the
		/// parent's connected hashes once and then clears it.
		/// </summary>
		private string _currentlyGeneratedReminderHash;
		/// <summary>
		/// When set, only reminders whose Process is this same object pass the filter; chosen in
		/// the process dialog or fixed by AugmentForProcess.
		/// </summary>
		private Process _process;
		/// <summary>
		/// When set, only reminders whose Person has the same hashcode pass the filter.
		/// </summary>
		private Person _person;
		/// <summary>
		/// Set by AugmentForProcess so that neither the process chooser nor the filter reset can
		/// replace or clear the fixed process.
		/// </summary>
		private bool _lockProcessReset = false;
		private bool _lockPersonReset = false;


		#region Commands
		/// <summary>
		/// HandleCommandBindings binds each command to its handler and to one button on this
		/// control.
		/// </summary>
		public RoutedCommand CommandOpenGantt = new RoutedCommand();
		public RoutedCommand CommandNewReminder = new RoutedCommand();
		public RoutedCommand CommandNewNotification = new RoutedCommand();
		public RoutedCommand CommandEditReminder = new RoutedCommand();
		public RoutedCommand CommandDeleteReminder = new RoutedCommand();
		public RoutedCommand CommandChooseProcess = new RoutedCommand();
		public RoutedCommand CommandRecallReminder = new RoutedCommand();
		public RoutedCommand CommandRefreshReminder = new RoutedCommand();
		public RoutedCommand CommandResetReminderFilter = new RoutedCommand();
		public RoutedCommand CommandAddReminderRelation = new RoutedCommand();
		public RoutedCommand CommandDeleteReminderRelation = new RoutedCommand();

		#endregion
		#region Event Handling

		/// <summary>
		/// Raised through NotifyPropertyChanged with the name "Reminders" after reminders are
		/// created, edited, deleted or relinked.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		#region Properties

		/// <summary>
		/// Hashcodes dropped from the base list in GetPreFilteredReminders; null or an empty set
		/// removes nothing.
		/// </summary>
		public HashSet<string> FilterReminderHashcodesToRemove { get; set; }

		/// <summary>
		/// Passed to the new-reminder dialog when a reminder or notification is created here.
		/// </summary>
		public Mail Mail { get; set; }

		/// <summary>
		/// Together with a non-null _process, makes new reminders prefill from that process; this
		/// check comes before the person check.
		/// </summary>
		public bool IsAugmentedForProcess { get; set; }
		/// <summary>
		/// Together with a non-null _person, makes new reminders prefill from that person, unless
		/// the process case applied first.
		/// </summary>
		public bool IsAugmentedForPerson { get; set; }

		#endregion

		public ReminderGridUserControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Must be called before the control is used, since FilterReminder does nothing and the
		/// commands fail while _dataCollection is null. The columns and rights-based visibility are
		/// set before the combo boxes are filled. When no double-click handler is passed, the
		/// default handler opens the edit dialog.
		/// </summary>
		public void Initialize(Window owner, DataCollection dataCollection, bool isEnabled = true, MouseButtonEventHandler onReminderGridMouseDoubleClick = null)
		{
			this._owner = owner;
			this._dataCollection = dataCollection;

			// Initialize reminders
			this.InitializeDataGridReminder();

			this.FillReminderFilterComboBoxes();

			this.HandleCommandBindings();
			this.Translate(dataCollection);

			// A caller-supplied handler takes the place of the default edit behaviour.
			this.ReminderGridMouseDoubleClick = onReminderGridMouseDoubleClick;

			if (this.ReminderGridMouseDoubleClick == null)
			{
				this.ReminderGridMouseDoubleClick = new MouseButtonEventHandler(OnReminderGridMouseDoubleClick);
			}

			this.DataGridReminder.MouseDoubleClick += this.ReminderGridMouseDoubleClick;
		}

		/// <summary>
		/// Rebuilds the columns from the configured reminder columns. The assignment, user and
		/// group filters are shown only to users with the READ_ALL right, because FilterReminder
		/// uses them only in that case. The grid is then sorted newest date first.
		/// </summary>
		private void InitializeDataGridReminder()
		{
			try
			{
				this.DataGridReminder.Columns.Clear();
				DataGridControls.RenderDataGridColumns(this.DataGridReminder, this._dataCollection.Configuration.ReminderColumns, true);

				if (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "READ_ALL"))
				{
					this.ComboBoxReminderFilterAssignment.Visibility = Visibility.Visible;
					this.ComboBoxReminderFilterUser.Visibility = Visibility.Visible;
					this.ComboBoxReminderFilterUserGroup.Visibility = Visibility.Visible;
				}
				else
				{
					this.ComboBoxReminderFilterAssignment.Visibility = Visibility.Collapsed;
					this.ComboBoxReminderFilterUser.Visibility = Visibility.Collapsed;
					this.ComboBoxReminderFilterUserGroup.Visibility = Visibility.Collapsed;
				}

				DataGridFactory.SortDataGrid(this.DataGridReminder, "Date", ListSortDirection.Descending, null, ListSortDirection.Ascending);
			}
			catch
			{
				// silent catch
			}
		}

		/// <summary>
		/// Fills each filter combo box from the data collection or from the status and type lists;
		/// the client list is limited to the current user's clients.
		/// </summary>
		private void FillReminderFilterComboBoxes()
		{
			this.ComboBoxReminderFilterAssignment.ItemsSource = ComboBoxController.CreateNullableSource(this._dataCollection.GetAssignments());

			var persons = this._dataCollection.PersonUser.OrderBy(p => p.ToString())
			.ToList();
			// Moves the current user to the top of the sorted list: the entry is found by
			// hashcode, removed, and CurrentUser is inserted at index 0. For example, sorted [A,
			// B, C] with B current becomes [A, C], then [B, A, C].
			persons.Remove(this._dataCollection.PersonUser[this._dataCollection.CurrentUser.Hashcode]);
			persons.Insert(0, this._dataCollection.CurrentUser);
			this.ComboBoxReminderFilterUser.ItemsSource = ComboBoxController.CreateNullableSource(persons);

			this.ComboBoxReminderFilterUserGroup.ItemsSource = ComboBoxController.CreateNullableSource(this._dataCollection.PersonUserGroups.OrderBy(g => g.Name).ToList());
			this.ComboBoxReminderFilterStatus.ItemsSource = ComboBoxController.CreateNullableSource(ReminderStatus.GetStates());
			this.ComboBoxReminderFilterType.ItemsSource = ComboBoxController.CreateNullableSource(ReminderType.GetTypes());
			this.ComboBoxReminderFilterCategory.ItemsSource = ComboBoxController.CreateNullableSource(this._dataCollection.ReminderCategories.OrderBy(c => c.Name).ToList());
			this.ComboBoxReminderFilterClient.ItemsSource = ComboBoxController.CreateNullableSource(ClientController.GetClientsByPersonUser(this._dataCollection.CurrentUser));
		}

		/// <summary>
		/// Sets each caption and tooltip from the configured translation collection, looked up by
		/// key.
		/// </summary>
		private void Translate(DataCollection dataCollection)
		{
			this.ButtonOpenGantt.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOpenGanttForReminder");
			this.ButtonOpenGantt.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipOpenGanttForReminder");
			this.ButtonNewReminder.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNewReminder");
			this.ButtonNewReminder.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipNewReminder");
			this.ButtonNewNotification.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNewNotification");
			this.ButtonNewNotification.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipNewNotification");
			this.ButtonEditReminder.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
			this.ButtonEditReminder.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEditReminder");
			this.ButtonDeleteReminder.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDelete");
			this.ButtonDeleteReminder.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipDeleteReminder");

			this.LabelProcess.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcess");
			this.ButtonRecallReminder.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRecall");
			this.ButtonRecallReminder.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRecall");
			this.ButtonAddReminderRelation.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonAddRelation");
			this.ButtonDeleteReminderRelation.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDeleteRelation");

			this.RefreshButton.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRefresh");
			this.ResetButton.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonReset");
			this.ResetButton.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipFilterResetButton");
			this.NoDataLabelReminder.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
		}

		/// <summary>
		/// AugmentControl already filters once; after _person is set, FilterReminder runs again so
		/// the person restriction applies.
		/// </summary>
		public void AugmentForPerson(Person person)
		{
			this.AugmentControl();
			this._lockPersonReset = true;
			this._person = person;
			this.FilterReminder();
			IsAugmentedForPerson = true;
		}

		/// <summary>
		/// The process is fixed here. The chooser image is disabled and _lockProcessReset is set,
		/// so later resets keep the process, and new reminders prefill from it.
		/// </summary>
		public void AugmentForProcess(Process process)
		{
			this.AugmentControl();
			this._lockProcessReset = true;
			this._process = process;
			this.TextBoxProcess.Text = this._process.ToString();
			this.ImageChooseProcess.IsEnabled = false;
			this.FilterReminder();
			this.IsAugmentedForProcess = true;
		}

		/// <summary>
		/// Without a parent reminder, the relation and notification buttons are hidden and the user
		/// filter preselects the current user. With a parent, the delete and recall buttons are
		/// hidden instead. In both cases the status filter is set to Open before filtering.
		/// </summary>
		public void AugmentControl(Reminder reminder = null)
		{
			this._parentReminder = reminder;

			if (this._parentReminder == null)
			{
				this.ButtonAddReminderRelation.Visibility = Visibility.Collapsed;
				this.ButtonDeleteReminderRelation.Visibility = Visibility.Collapsed;
				this.ButtonNewNotification.Visibility = Visibility.Collapsed;
				this.ComboBoxReminderFilterUser.SelectedItem = this._dataCollection.CurrentUser;
			}
			else
			{
				this.ButtonDeleteReminder.Visibility = Visibility.Collapsed;
				this.ButtonRecallReminder.Visibility = Visibility.Collapsed;
			}

			this.ComboBoxReminderFilterStatus.SelectedItem = ReminderStatus.Open;
			this.FilterReminder();
		}

		/// <summary>
		/// Collapses the whole filter panel; the current filter values stay in effect.
		/// </summary>
		public void HideFilter()
		{
			this.PanelFilter.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Attached to the grid's MouseDoubleClick in Initialize, either the caller's handler or
		/// OnReminderGridMouseDoubleClick.
		/// </summary>
		public event MouseButtonEventHandler ReminderGridMouseDoubleClick;

		#region Command bindings

		/// <summary>
		/// The bindings are added to this control's CommandBindings, so commands raised from its
		/// buttons route to these handlers, and WPF re-queries the CanExecute delegates to enable
		/// or disable the buttons.
		/// </summary>
		private void HandleCommandBindings()
		{
			var commandBindingOpenGantt = new CommandBinding(this.CommandOpenGantt, this.CommandOpenGanttExecuted);
			this.CommandBindings.Add(commandBindingOpenGantt);
			this.ButtonOpenGantt.Command = this.CommandOpenGantt;

			var commandBindingNewReminder = new CommandBinding(this.CommandNewReminder, this.CommandNewReminderExecuted, this.CanCreateReminder);
			this.CommandBindings.Add(commandBindingNewReminder);
			this.ButtonNewReminder.Command = this.CommandNewReminder;

			var commandBindingNewNotification = new CommandBinding(this.CommandNewNotification, this.CommandNewNotificationExecuted, this.CanCreateNotification);
			this.CommandBindings.Add(commandBindingNewNotification);
			this.ButtonNewNotification.Command = this.CommandNewNotification;

			var commandBindingEditReminder = new CommandBinding(this.CommandEditReminder, this.CommandEditReminderExecuted, this.CanEditReminder);
			this.CommandBindings.Add(commandBindingEditReminder);
			this.ButtonEditReminder.Command = this.CommandEditReminder;

			var commandBindingDeleteReminder = new CommandBinding(this.CommandDeleteReminder, this.CommandDeleteReminderExecuted, this.CanDeleteReminder);
			this.CommandBindings.Add(commandBindingDeleteReminder);
			this.ButtonDeleteReminder.Command = this.CommandDeleteReminder;
			// The Delete key on the grid raises the same delete command, and with it the same
			// confirmation dialog and rights check.
			Auxiliaries.AddKeyGesture(this.DataGridReminder, Key.Delete, ModifierKeys.None, this.CommandDeleteReminder);

			// The click handler is reused as the executed handler, which the signature allows
			// because ExecutedRoutedEventArgs derives from RoutedEventArgs.
			var commandBindingChooseProcess = new CommandBinding(this.CommandChooseProcess, this.ImageChooseProcess_Click, this.CanReadProcess);
			this.CommandBindings.Add(commandBindingChooseProcess);
			this.ImageChooseProcess.Command = this.CommandChooseProcess;

			var commandBindingRefreshReminder = new CommandBinding(this.CommandRefreshReminder, this.CommandRefreshReminderExecuted);
			this.CommandBindings.Add(commandBindingRefreshReminder);
			this.RefreshButton.Command = this.CommandRefreshReminder;

			var commandBindingResetReminderFilter = new CommandBinding(this.CommandResetReminderFilter, this.CommandResetReminderFilterExecuted);
			this.CommandBindings.Add(commandBindingResetReminderFilter);
			this.ResetButton.Command = this.CommandResetReminderFilter;

			var commandBindingRecallReminder = new CommandBinding(this.CommandRecallReminder, this.CommandRecallReminderExecuted, this.CanCallReminder);
			this.CommandBindings.Add(commandBindingRecallReminder);
			this.ButtonRecallReminder.Command = this.CommandRecallReminder;

			var commandBindingAddRelationReminder = new CommandBinding(this.CommandAddReminderRelation, this.CommandAddRelationReminderExecuted, this.CanAddRelationReminder);
			this.CommandBindings.Add(commandBindingAddRelationReminder);
			this.ButtonAddReminderRelation.Command = this.CommandAddReminderRelation;

			var commandBindingDeleteRelationReminder = new CommandBinding(this.CommandDeleteReminderRelation, this.CommandDeleteRelationReminderExecuted, this.CanDeleteRelationReminder);
			this.CommandBindings.Add(commandBindingDeleteRelationReminder);
			this.ButtonDeleteReminderRelation.Command = this.CommandDeleteReminderRelation;
		}

		/// <summary>
		/// A call is possible only with exactly one selected reminder, telephony enabled in the
		/// configuration and a non-empty phone number. The count check comes first, so the cast
		/// runs only when one row is selected.
		/// </summary>
		private void CanCallReminder(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.DataGridReminder.SelectedItems.Count == 1
				&& this._dataCollection.Configuration.UseTapi
				&& !String.IsNullOrEmpty(((Reminder)this.DataGridReminder.SelectedItem).PhoneNumber);
		}

		/// <summary>
		/// Creating is allowed only when the form is not read-only and the user holds REMINDER
		/// CREATE; notifications and new relations use the same rule.
		/// </summary>
		private void CanCreateReminder(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "CREATE");
		}

		private void CanCreateNotification(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "CREATE");
		}

		private void CanReadProcess(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
		}

		/// <summary>
		/// Editing needs exactly one selected row, while deleting below accepts one or more.
		/// </summary>
		private void CanEditReminder(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && this.DataGridReminder.SelectedItems.Count == 1 &&
				UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "EDIT");
		}

		private void CanDeleteReminder(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && this.DataGridReminder.SelectedItems.Count >= 1 &&
				UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "DELETE");
		}

		private void CanAddRelationReminder(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "CREATE");
		}

		/// <summary>
		/// Removing a relation needs exactly one selected row and the EDIT right rather than
		/// DELETE.
		/// </summary>
		private void CanDeleteRelationReminder(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && this.DataGridReminder.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "EDIT");
		}

		/// <summary>
		/// Recall the reminder.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void CommandRecallReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Dials the selected reminder's phone number through CallingHandler; any failure is
			// logged and does not reach the user.
			try
			{
				if (this.DataGridReminder.SelectedItem != null)
				{
					Reminder reminder = (Reminder)this.DataGridReminder.SelectedItem;

					if (!String.IsNullOrEmpty(reminder.PhoneNumber))
					{
						CallingHandler.CallPhoneNumber(this._owner, reminder.PhoneNumber);
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Without a parent reminder, the base list is a copy of every loaded reminder. With a
		/// parent, it is built from the hashes connected to that parent in the node network. The
		/// removal set is applied in both cases.
		/// </summary>
		private List<Reminder> GetPreFilteredReminders()
		{
			var result = new List<Reminder>();

			if (this._parentReminder == null)
			{
				result = this._dataCollection.Reminders.ToList();
			}
			else
			{
				var reminderNetwork = new ReminderNodeNetworkStorer(this._dataCollection.Client);
				var reminderHashes = reminderNetwork.LoadConnectedHashesForReminder(this._parentReminder);

				// A reminder just created from this control is added once by its hash even when it
				// is not among the loaded connections, then the hash is cleared so later refreshes
				// rely on the network alone.
				if (this._currentlyGeneratedReminderHash != null && !reminderHashes.Contains(this._currentlyGeneratedReminderHash))
				{
					reminderHashes.Add(this._currentlyGeneratedReminderHash);
					this._currentlyGeneratedReminderHash = null;
				}

				// Loads any connected reminders missing from the collection before the lookups by
				// hash below.
				this._dataCollection.Reminders.EnsureLoaded(reminderHashes);

				foreach (var reminderHash in reminderHashes)
				{
					var reminder = this._dataCollection.Reminders[reminderHash];

					// A hash that still resolves to nothing becomes a placeholder Reminder
					// carrying only that hash, so the connection still shows as a row.
					if (reminder == null)
					{
						reminder = new Reminder() { Hashcode = reminderHash };
					}

					if (reminder != null)
					{
						result.Add(reminder);
					}
				}
			}

			// Removal matches on Hashcode, so a placeholder reminder is removed as well when its
			// hash is listed.
			if (this.FilterReminderHashcodesToRemove != null && this.FilterReminderHashcodesToRemove.Count > 0)
			{
				result.RemoveAll(r => this.FilterReminderHashcodesToRemove.Contains(r.Hashcode));
			}

			return result;
		}

		/// <summary>
		/// Reads the combo selections, where a non-matching or empty selection counts as no filter,
		/// and passes them to ReminderSqlFilter. It then takes the base list, keeps reminders that
		/// pass the status, type, category, process, person, client and rights checks, sorts them
		/// newest first and rebinds the grid. It does nothing until Initialize has set the data
		/// collection.
		/// </summary>
		public void FilterReminder()
		{
			if (this._dataCollection != null)
			{
				// Kept because replacing ItemsSource below clears the grid selection.
				this._selectedReminder = this.DataGridReminder.SelectedItem;

				ReminderStatus statusFilter = this.ComboBoxReminderFilterStatus.SelectedItem as ReminderStatus;
				ReminderType typeFilter = this.ComboBoxReminderFilterType.SelectedItem as ReminderType;
				ReminderCategory categoryFilter = this.ComboBoxReminderFilterCategory.SelectedItem as ReminderCategory;
				Assignment assignmentFilter = this.ComboBoxReminderFilterAssignment.SelectedItem as Assignment;
				PersonUser userFilter = this.ComboBoxReminderFilterUser.SelectedItem as PersonUser;
				PersonUserGroup userGroupFilter = this.ComboBoxReminderFilterUserGroup.SelectedItem as PersonUserGroup;

				ReminderSqlFilter.Filter(this._dataCollection, null, statusFilter, typeFilter, categoryFilter, assignmentFilter, userFilter, userGroupFilter);
				this._reminders = this.GetPreFilteredReminders();

				Client clientFilter = this.ComboBoxReminderFilterClient.SelectedItem as Client;
				// Hashcodes of the current user's clients, used by the client rule below.
				List<string> clientHashcodes = this._dataCollection.CurrentUser.PersonClients.Select(p => p.ClientHashcode).ToList();
				var filteredReminders = new List<Reminder>();
				var personFilteredPersonUserHashcodes = new List<string>();
				var personFilteredPersonUserGroupHashcodes = new List<string>();

				if (userFilter != null)
				{
					personFilteredPersonUserHashcodes.Add(userFilter.Hashcode);

					if (userGroupFilter == null)
					{
						personFilteredPersonUserGroupHashcodes.AddRange(userFilter.PersonUserGroups.Select(pug => pug.Hashcode));
					}
				}

				if (userGroupFilter != null)
				{
					personFilteredPersonUserGroupHashcodes.Add(userGroupFilter.Hashcode);
				}

				// Status, type, category and process are compared by reference, while the person
				// is compared by hashcode with null-safe access.
				foreach (var reminder in this._reminders)
				{
					// filter by pre-selected filters
					if (statusFilter != null && reminder.ReminderStatus != statusFilter)
						continue;

					if (typeFilter != null && reminder.ReminderType != typeFilter)
						continue;

					if (categoryFilter != null && reminder.ReminderCategory != categoryFilter)
						continue;

					if (this._process != null && reminder.Process != this._process)
						continue;

					if (this._person != null && reminder?.Person?.Hashcode != this._person?.Hashcode)
						continue;
					
					// The inner check runs when a client filter is chosen or when the reminder has
					// a client outside the user's clients. The reminder then stays only if its
					// client hash equals the filter's. For example, with no filter, a reminder for
					// one of the user's clients or with no client stays, and one for another
					// client is dropped, since its hash is compared with null. With filter X, only
					// reminders for client X stay.
					if (clientFilter != null || (reminder.Client != null && !clientHashcodes.Contains(reminder.Client.Hashcode)))
					{
						if (reminder.Client?.Hashcode != clientFilter?.Hashcode)
						{
							continue;
						}
					}

					// filter by static authorizations
					if (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "READ_ALL"))
					{
						// apply filter and don't check for other ones
						if ((assignmentFilter == null || reminder.Assignment == assignmentFilter) && (userFilter == null || reminder.ForPersonUsers[userFilter.Hashcode] != null || reminder.ForPersonUserGroups[userFilter.PersonUserGroupHashcodes].Count > 0))
						{
							// check PersonUserGroup filter
							if (userGroupFilter != null && reminder.ForPersonUserGroups[userGroupFilter.Hashcode] == null)
							{
								// check of user group is also given by PersonUserGroup of selected user
								if (!reminder.ForPersonUsers.Any(pu => pu.PersonUserGroups.Any(pug => pug.Hashcode == userGroupFilter.Hashcode)))
								{
									// Under READ_ALL with a group filter, a reminder stays if the
									// group is among its own groups or if any of its users belongs
									// to that group.
									continue;
								}
							}

							// This point is reached only under READ_ALL, when the assignment
							// matches and the user filter matched directly or through one of the
							// user's groups.
							filteredReminders.Add(reminder);
						}
					}
					else
					{
						// READ_ASSIGNMENT
						if (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "READ_ASSIGNMENT"))
						{
							// check user 
							if (reminder.Assignment != null && reminder.Assignment.Hashcode == this._dataCollection.CurrentUser.AssignedAssignmentHashcode)
							{
								// add
								filteredReminders.AddUnique(reminder);
							}
						}

						// READ_OWN
						if (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "READ_OWN"))
						{
							// Without READ_ALL, the assignment, user and group combo boxes play no
							// part here. A reminder is shown if it belongs to the user's assigned
							// assignment or is addressed to the user, and AddUnique keeps it from
							// being added twice when both rights match.
							if (reminder.ForPersonUsers[this._dataCollection.CurrentUser.Hashcode] != null)
							{
								// add
								filteredReminders.AddUnique(reminder);
							}
						}
					}
				}

				// Sorted newest first, matching the column sort set in InitializeDataGridReminder.
				filteredReminders = filteredReminders.OrderByDescending(r => r.Date)
					.ToList();

				this.DataGridReminder.ItemsSource = filteredReminders;
				this.DataGridReminder.Items.Refresh();

				// The old selection comes back only if the same reminder is still among the new
				// items.
				if (this._selectedReminder != null && this.DataGridReminder.Items.Contains(this._selectedReminder))
				{
					this.DataGridReminder.SelectedItem = this._selectedReminder;
				}

				// set Tab Header
				this.RenderTabItemHeader();
			}
		}

		/// <summary>
		/// The splash screen covers the loading of the Gantt window and is stopped in finally, even
		/// when opening fails.
		/// </summary>
		private void CommandOpenGanttExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Regular);
				SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

				ReminderGanttHandler reminderGanttHandler = new ReminderGanttHandler(this._dataCollection);
				reminderGanttHandler.Owner = this._owner;
				reminderGanttHandler.Show();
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
		/// Opens the reminder dialog dated now, linked to the parent reminder and mail if present,
		/// and prefilled from the fixed process or else the fixed person. After a save, the new
		/// hash is stored so a parent-based list includes it, the grid is refiltered and listeners
		/// are notified.
		/// </summary>
		private void CommandNewReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				NewReminderHandler reminderHandler = new NewReminderHandler(this._owner, this._dataCollection, ReminderType.Reminder, this._parentReminder, this.Mail);
				reminderHandler.Owner = this._owner;
				reminderHandler.DateTimePickerReminder.SetDateTime(dateTime: DateTime.Now);

				if (this._process != null && this.IsAugmentedForProcess)
				{
					reminderHandler.SetValuesFromProcess(this._dataCollection, this._process);
				} 
				else if (this._person != null && this.IsAugmentedForPerson)
				{
					reminderHandler.SetValuesFromPerson(this._dataCollection, this._person);
				}

				reminderHandler.ShowDialog();

				if (reminderHandler.Saved)
				{
					this._currentlyGeneratedReminderHash = reminderHandler.CurrentReminder.Hashcode;

					this.FilterReminder();
					this.NotifyPropertyChanged("Reminders");
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Works like the new-reminder command but with the notification type and no process or
		/// person prefill.
		/// </summary>
		private void CommandNewNotificationExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				NewReminderHandler reminderHandler = new NewReminderHandler(this._owner, this._dataCollection, ReminderType.Notification, this._parentReminder, this.Mail);
				reminderHandler.Owner = this._owner;
				reminderHandler.DateTimePickerReminder.SetDateTime(dateTime: DateTime.Now);
				reminderHandler.ShowDialog();

				if (reminderHandler.Saved)
				{
					this._currentlyGeneratedReminderHash = reminderHandler.CurrentReminder.Hashcode;

					this.FilterReminder();
					this.NotifyPropertyChanged("Reminders");
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Edits the selected reminder in place; the grid is refreshed and listeners are notified
		/// only when the dialog reports a save.
		/// </summary>
		private void CommandEditReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (this.DataGridReminder.SelectedItem != null)
				{
					Reminder reminder = (Reminder)this.DataGridReminder.SelectedItem;

					NewReminderHandler reminderHandler = new NewReminderHandler(this._owner, this._dataCollection, reminder);
					reminderHandler.Owner = this._owner;
					reminderHandler.ShowDialog();

					if (reminderHandler.Saved)
					{
						this.FilterReminder();
						this.NotifyPropertyChanged("Reminders");
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Does nothing while the process is fixed by AugmentForProcess. Otherwise, after a save in
		/// the chooser, the chosen process is shown in the text box and becomes the filter.
		/// </summary>
		private void ImageChooseProcess_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!this._lockProcessReset)
				{
					ProcessChooseHandler processHandler = new ProcessChooseHandler(this._dataCollection, false);
					processHandler.Owner = this._owner;
					processHandler.ShowDialog();

					if (processHandler.Saved)
					{
						this.TextBoxProcess.Text = processHandler.CurrentProcess.ToString();
						this._process = processHandler.CurrentProcess;

						this.FilterReminder();
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Opens the edit command only when the pointer is over an element inside a ListViewItem
		/// and not inside a scrollbar, so double-clicks on the scrollbar do not open the editor.
		/// With a null target, WPF routes the command from the element that has keyboard focus.
		/// </summary>
		private void OnReminderGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				IInputElement inputElement = e.MouseDevice.DirectlyOver;
				if (inputElement != null && inputElement is FrameworkElement)
				{
					if (((FrameworkElement)inputElement).FindAncestor<ScrollBar>() == null && ((FrameworkElement)inputElement).FindAncestor<ListViewItem>() != null)
					{
						this.CommandEditReminder.Execute(null, null);
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// After the user confirms, the selected reminders are stored twice: first with status
		/// Done, then flagged as deleted. They are then removed from the collection and the grid is
		/// refiltered. Calendar entries are deleted and the cached next-reminder values on
		/// processes and projects are updated afterwards. The splash screen is stopped in finally,
		/// after all awaits.
		/// </summary>
		private async void CommandDeleteReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (this.DataGridReminder.SelectedItems != null && this.DataGridReminder.SelectedItems.Count > 0 &&
					PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, OwnerType.Reminder.DisplayName) == MessageBoxResult.OK)
				{
					SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Regular,
						infoMessage: this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad")
					);

					// The selection is copied to a list first, because FilterReminder below
					// replaces ItemsSource and the selection with it.
					var reminderList = this.DataGridReminder.SelectedItems.OfType<Reminder>()
						.ToList();

					foreach (var reminder in reminderList)
					{
						reminder.ReminderStatus = ReminderStatus.Done;
					}

					StoringProcessor.HandleStorable(reminderList);

					foreach (var reminder in reminderList)
					{
						reminder.IsDeleted = true;
					}

					StoringProcessor.HandleStorable(reminderList);
					// Removed from the collection before refiltering so the rows disappear from
					// the grid.
					this._dataCollection.Reminders.Remove(reminderList);

					this.FilterReminder();

					foreach (var reminder in reminderList)
					{
						// clear calendar entry
						if (reminder.ReminderCategory != null && reminder.ReminderCategory.UseMicrosoftCalendar)
						{
							// A calendar failure is logged and reported for that reminder, and the
							// loop carries on with the next reminder and the cache update.
							try
							{
								// The calendar controller is built from the reminder category's
								// client id, credential and tenant; an entry is deleted only when
								// the reminder has a CalendarId.
								var msCalendarController = new MicrosoftCalendarServiceController(reminder.ReminderCategory.ClientId, reminder.ReminderCategory.ClientSecretDecrypted, reminder.ReminderCategory.TenantId);
								
								if (!String.IsNullOrEmpty(reminder.CalendarId))
								{
									await msCalendarController.DeleteCalendarEntryAsync(reminder.ReminderCategory.UserAccount, reminder.CalendarId);
								}
							}
							catch (Exception ex)
							{
								ex.Log();
								PopupControls.ShowValidationErrorPopup(this._owner, this._dataCollection, this._dataCollection.GetTranslation("ErrorMessageMicrosoftCalendarIntegrationBroken"));
							}

						}

						// update
						NewReminderHandler.UpdateProcessProjectsCachedNextReminderValues(this._dataCollection, reminder);
					}


					this.NotifyPropertyChanged("Reminders");
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(topMostWindow: this._owner);
			}
		}

		/// <summary>
		/// Passes the parent's current connected reminders plus the parent itself to the relation
		/// dialog. The grid is refiltered after the dialog closes, whether or not anything changed.
		/// </summary>
		private void CommandAddRelationReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var reminders = this.GetPreFilteredReminders();
				reminders.Add(this._parentReminder);

				ReminderGridHandler reminderGridHandler = new ReminderGridHandler(this._owner, this._dataCollection, this._parentReminder, reminders);
				reminderGridHandler.Owner = this._owner;
				reminderGridHandler.ShowDialog();

				this.FilterReminder();
				this.NotifyPropertyChanged("Reminders");
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Removes the link between the parent reminder and the selected reminder by hash. The
		/// button is hidden when there is no parent, as set in AugmentControl.
		/// </summary>
		private void CommandDeleteRelationReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (this.DataGridReminder.SelectedItem != null)
				{
					Reminder reminderToRemove = (Reminder)this.DataGridReminder.SelectedItem;
					this._parentReminder.DeleteReminderRelation(reminderToRemove.Hashcode);

					this.FilterReminder();
					this.NotifyPropertyChanged("Reminders");
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Syncs reminders with the calendar first, shows an error popup when the sync reports
		/// failure, and refilters in either case.
		/// </summary>
		private async void CommandRefreshReminderExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Regular);

				if (!await ReminderController.SynchronizeRemindersCalendar())
				{
					PopupControls.ShowValidationErrorPopup(this._owner, DataCollection.CurrentInstance, DataCollection.CurrentInstance.GetTranslation("ErrorMessageMicrosoftCalendarIntegrationBroken"));
				}

				this.FilterReminder();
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
		/// Clears every combo box. The process is cleared only if it was not fixed by
		/// AugmentForProcess, and _person is left unchanged.
		/// </summary>
		private void CommandResetReminderFilterExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				this.ComboBoxReminderFilterAssignment.SelectedItem = null;
				this.ComboBoxReminderFilterUser.SelectedItem = null;
				this.ComboBoxReminderFilterUserGroup.SelectedItem = null;
				this.ComboBoxReminderFilterStatus.SelectedItem = null;
				this.ComboBoxReminderFilterType.SelectedItem = null;
				this.ComboBoxReminderFilterCategory.SelectedItem = null;
				this.ComboBoxReminderFilterClient.SelectedItem = null;

				if (!this._lockProcessReset)
				{
					this.TextBoxProcess.Clear();
					this._process = null;
				}

				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// This and the following selection handlers all refilter on any combo box change, logging
		/// errors so a failed filter does not break the UI.
		/// </summary>
		private void ComboBoxReminderFilterAssignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBoxReminderFilterUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBoxReminderFilterStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBoxReminderFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBoxReminderFilterCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBoxReminderFilterUserGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBoxReminderFilterClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterReminder();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Only changes the header when a process is set and the logical parent TabItem's name
		/// starts with "TabItemReminders". The count comes from the base list, not from the
		/// filtered grid. For example, 3 reminders for the process give the translated header
		/// followed by " | " and a bold "3"; zero gives the plain header.
		/// </summary>
		private void RenderTabItemHeader()
		{
			try
			{
				if (this._process != null)
				{
					TabItem tabItem = this.FindLogicalParent<TabItem>();

					if (tabItem != null && tabItem.Name.StartsWith("TabItemReminders"))
					{
						string headerText = this._dataCollection.GetTranslation("TabItemReminders");
						var assignedReminders = this._reminders.Where(r => r.Process == this._process)
							.ToList();

						if (assignedReminders == null || assignedReminders.Count() == 0)
						{
							tabItem.Header = headerText;
						}
						else
						{
							TextBlock textBlockHeader = new TextBlock();
							textBlockHeader.Inlines.Add(headerText + " | ");
							textBlockHeader.Inlines.Add(new Run(string.Format("{0}", assignedReminders?.Count())) { FontWeight = FontWeights.Bold });
							tabItem.Header = textBlockHeader;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		#endregion

		/// <summary>
		/// Stores the flag read by the CanExecute handlers and disables the editing buttons
		/// directly. The Gantt, refresh and reset buttons stay enabled.
		/// </summary>
		public void EnableReadOnlyForm(bool isReadOnly)
		{
			this._isReadOnly = isReadOnly;

			this.ButtonAddReminderRelation.IsEnabled = !isReadOnly;
			this.ButtonDeleteReminder.IsEnabled = !isReadOnly;
			this.ButtonDeleteReminderRelation.IsEnabled = !isReadOnly;
			this.ButtonEditReminder.IsEnabled = !isReadOnly;
			this.ButtonNewNotification.IsEnabled = !isReadOnly;
			this.ButtonNewReminder.IsEnabled = !isReadOnly;
			this.ButtonRecallReminder.IsEnabled = !isReadOnly;
		}

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		private void NotifyPropertyChanged(string propertyName = "")
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
