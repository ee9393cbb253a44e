/*
 * Keeps one owner's notices in a grid and edits them through NoticeHandler dialogs, changing only
 * the in-memory lists until the owner saves. Initialize must run first: it stores the data
 * collection, dialog owner and owner type that the new, edit and delete handlers rely on, builds
 * the columns and binds the commands. Each successful change updates the Notices list or
 * RemovedNotices, re-renders the grid through RefreshDataGrid and raises PropertyChanged for
 * Notices. The read-only state drives the commands' CanExecute and the buttons, while a
 * double-click still opens the edit dialog so notices can be viewed.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// The notices of one owner: a grid with new, edit and delete. Changes stay in Notices and
    /// RemovedNotices until the owner saves them; PropertyChanged reports each change.
    /// </summary>
    public partial class NoticesUserControl : UserControl, INotifyPropertyChanged
    {
        private List<Notice> _notices = new List<Notice>();
        private DataCollection _dataCollection;
        /// <summary>
        /// Used as the Owner of every NoticeHandler dialog so it opens modally over this window.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Passed only to the dialog that creates a new notice.
        /// </summary>
        private OwnerType _ownerType;
        private string _readOnlyMessage;

        /// <summary>
        /// Filled in HandleCommandBindings and handed to the context menu, which looks the commands
        /// up by these keys.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNewNotice = new RoutedCommand();
        public RoutedCommand CommandEditNotice = new RoutedCommand();
        public RoutedCommand CommandDeleteNotice = new RoutedCommand();

        public event PropertyChangedEventHandler PropertyChanged;

        public NoticesUserControl()
        {
            InitializeComponent();
            // Created here so RemovedNotices is never null, even before Notices is set.
            RemovedNotices = new List<Notice>();
        }

        /// <summary>
        /// The list is edited in place; setting a new list forgets earlier removals.
        /// </summary>
        public List<Notice> Notices
        {
            get => _notices;
            set
            {
                // A null list becomes an empty one, so the rest of the control can always
                // enumerate and count _notices.
                _notices = value ?? new List<Notice>();
                RemovedNotices = new List<Notice>();
                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Stored notices the user deleted; the owner marks them deleted when it saves.
        /// </summary>
        public List<Notice> RemovedNotices { get; private set; }

        public bool IsReadOnly { get; private set; }

        public void Initialize(DataCollection dataCollection, Window owner, OwnerType ownerType)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _ownerType = ownerType;

            // Culture and translations come first, before the columns and commands that depend on
            // the same data collection.
            CultureControls.InitializeCulture(_dataCollection);
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(NoDataLabel, "NoDataFound");
            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");

            // Clearing first keeps a repeated Initialize from adding the configured columns a
            // second time.
            DataGridNotices.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridNotices, _dataCollection.Configuration.NoticeColumns, true);
            HandleCommandBindings();
            RefreshDataGrid();
        }

        /// <summary>
        /// The message is shown in the edit dialog, which opens for viewing only.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            // These only set the buttons directly; the bound commands also check IsReadOnly in
            // their CanExecute.
            ButtonNew.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// An exported owner is read-only, but its notices stay editable.
        /// </summary>
        public void ExportedMode()
        {
            EnableReadOnlyForm(false);
        }

        /// <summary>
        /// Shows the notices newest first and selects the given notice, or the first row.
        /// </summary>
        public void RefreshDataGrid(Notice selectedNotice = null)
        {
            // Before Initialize there is no data collection, so the creator names are resolved
            // only once it is set.
            if (_dataCollection != null)
            {
                foreach (var notice in _notices)
                    notice.CreatedBy = _dataCollection.PersonUser[notice.CreatedByHashcode];
            }

            // Clearing the source first makes the grid rebuild its rows even when the items are
            // the same objects.
            DataGridNotices.ItemsSource = null;
            // A notice without a Date sorts by Created: one dated yesterday but created today
            // comes after one dated today.
            DataGridNotices.ItemsSource = _notices.OrderByDescending(n => n.Date ?? n.Created).ToList();
            // The label follows the notice list, not the grid rows, so it shows whenever no
            // notices remain.
            NoDataLabel.Visibility = _notices.Count == 0 ? Visibility.Visible : Visibility.Hidden;

            // A notice that is no longer in the list is ignored and the first row is selected;
            // with no rows nothing is selected.
            if (selectedNotice != null && _notices.Contains(selectedNotice))
                DataGridNotices.SelectedItem = selectedNotice;
            else if (DataGridNotices.Items.Count > 0)
                DataGridNotices.SelectedIndex = 0;
        }

        private void NewNotice(object sender, RoutedEventArgs e)
        {
            try
            {
                // The owner type tells the dialog what kind of owner the new notice belongs to.
                var noticeHandler = new NoticeHandler(_dataCollection, _ownerType) { Owner = _owner };
                noticeHandler.ShowDialog();

                // A cancelled dialog leaves the list untouched and raises no change.
                if (noticeHandler.Saved)
                {
                    var notice = noticeHandler.Notice;
                    // The current user is stamped as both creator and last editor of the new
                    // notice.
                    notice.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    notice.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    // The notice is only added in memory; it is stored when the owner saves.
                    _notices.Add(notice);
                    RefreshDataGrid(notice);
                    OnNoticesChanged();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failing dialog leaves the list as it
                // was before the failure.
                ex.Log();
            }
        }

        private void EditNotice(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridNotices.SelectedItem is Notice notice)
                {
                    // In read-only mode the dialog opens for viewing; this path is reached by
                    // double-click because the command itself is then disabled.
                    var noticeHandler = new NoticeHandler(_dataCollection, notice, IsReadOnly) { Owner = _owner };
                    noticeHandler.EnableReadOnlyForm(IsReadOnly, _readOnlyMessage);
                    noticeHandler.ShowDialog();

                    if (noticeHandler.Saved)
                    {
                        // HasChanged marks the existing notice so the owner's save writes it
                        // again.
                        notice.HasChanged = true;
                        notice.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        // Refreshing re-sorts the grid and re-resolves the creator while keeping
                        // the edited notice selected.
                        RefreshDataGrid(notice);
                        OnNoticesChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DeleteNotice(object sender, RoutedEventArgs e)
        {
            try
            {
                // Remove returns false when the selected notice is not in the list; then nothing
                // changes and no event is raised.
                if (DataGridNotices.SelectedItem is Notice notice && _notices.Remove(notice))
                {
                    // Only stored notices need deleting; unsaved ones are just dropped.
                    if (notice.IsStored)
                        RemovedNotices.Add(notice);
                    // Without an argument the first remaining row becomes selected.
                    RefreshDataGrid();
                    OnNoticesChanged();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridNotices_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Calls EditNotice directly, bypassing the command's CanExecute, so a read-only form
            // still opens the viewer.
            if (DataGridNotices.SelectedItem is Notice)
                EditNotice(sender, e);
        }

        private void OnNoticesChanged()
        {
            // The list instance stays the same, so listeners are told to read Notices again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Notices)));
        }

        private void HandleCommandBindings()
        {
            // Buttons bound to these commands are enabled or disabled by these CanExecute checks.
            CommandBindings.Add(new CommandBinding(CommandNewNotice, NewNotice, (s, e) => e.CanExecute = !IsReadOnly));
            _commandCollection["CommandNewNotice"] = CommandNewNotice;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNewNotice);

            // Edit and delete also need at least one selected row.
            CommandBindings.Add(new CommandBinding(CommandEditNotice, EditNotice, (s, e) => e.CanExecute = !IsReadOnly && DataGridNotices.SelectedItems.Count > 0));
            _commandCollection["CommandEditNotice"] = CommandEditNotice;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEditNotice);

            CommandBindings.Add(new CommandBinding(CommandDeleteNotice, DeleteNotice, (s, e) => e.CanExecute = !IsReadOnly && DataGridNotices.SelectedItems.Count > 0));
            _commandCollection["CommandDeleteNotice"] = CommandDeleteNotice;
            // Delete is attached to the grid alone with no modifier, so the key acts only while
            // the grid has focus.
            Auxiliaries.AddKeyGesture(DataGridNotices, Key.Delete, ModifierKeys.None, CommandDeleteNotice);

            // The context menu is built after the dictionary is filled, because it uses these
            // commands.
            DataGridNotices.ContextMenu = new NoticesContextMenu(_dataCollection, _commandCollection).GetContextMenuNoticesTab(this);

            ButtonNew.Command = CommandNewNotice;
            ButtonEdit.Command = CommandEditNotice;
            ButtonDelete.Command = CommandDeleteNotice;
        }

        /// <summary>
        /// Undoes the command assignments made to the three buttons in HandleCommandBindings.
        /// </summary>
        public void CleanUpGarbage()
        {
            Auxiliaries.ClearCommandsForButton(ButtonNew);
            Auxiliaries.ClearCommandsForButton(ButtonEdit);
            Auxiliaries.ClearCommandsForButton(ButtonDelete);
        }
    }
}
