/*
 * Shows notices in a sidebar grid and opens the selected one in a read-only dialog. Initialize
 * must run before rendering: it builds the grid columns from the configured notice columns, sets
 * the empty-data label text, and wires the open command to the grid's context menu and
 * double-click. RenderExpanderContentDetails fills each notice's creator from the shared data
 * collection, then binds the list to the grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Sidebar
{
    /// <summary>
    /// Interaction logic for NoticesSidebarDetails.xaml
    /// </summary>
    public partial class NoticesSidebarDetails : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private NoticesContextMenu _contextMenu;

        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandOpenNotice = new RoutedCommand();

        public NoticesSidebarDetails()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            DataGridControls.RenderDataGridColumns(DataGridNotices, _dataCollection.Configuration.NoticeColumns, true);

            HandleCommandBindings();
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public void ResetExpanderContentDetails()
        {
            DataGridNotices.ItemsSource = null;
        }

        public void RenderExpanderContentDetails(DataCollection dataCollection, List<Notice> notices)
        {
            AddReferencesForPersonUser(notices);

            DataGridNotices.ItemsSource = notices;
            // Refresh makes the grid re-read its rows, which matters when the same list instance
            // is assigned again after its creator values changed in place.
            DataGridNotices.Items.Refresh();
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingOpenNotice = new CommandBinding(CommandOpenNotice, OpenNotice, CanOpenNotice);
            this.CommandBindings.Add(commandBindingOpenNotice);
            // The context menu gets commands from this dictionary by key; Dictionary.Add throws if
            // Initialize runs twice on one instance.
            _commandCollection.Add("CommandOpenNotice", CommandOpenNotice);

            _contextMenu = new NoticesContextMenu(_dataCollection, _commandCollection);
            DataGridNotices.ContextMenu = _contextMenu.GetContextMenuNoticesSidebar(this);

            DataGridNotices.MouseDoubleClick += new MouseButtonEventHandler(DataGridNotices_DoubleClick);
        }

        private void DataGridNotices_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With a null target WPF routes from the element holding keyboard focus, so this
            // control's binding is reached only while focus lies inside it.
            CommandOpenNotice.Execute(null, null);
        }

        private void OpenNotice(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // SelectedItem is the first selected row; CanOpenNotice ensures at least one
                // exists.
                NoticeHandler noticeHandler = new NoticeHandler(_dataCollection, (Notice)DataGridNotices.SelectedItem, true);
                noticeHandler.EnableReadOnlyForm(true);
                noticeHandler.Owner = _owner;
                noticeHandler.ShowDialog();
            }
            catch (Exception exception)
            {
                // Errors are logged instead of rethrown, so a failing dialog leaves the sidebar
                // running.
                exception.Log(null);
            }
        }

        private void CanOpenNotice(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridNotices.SelectedItems.Count > 0;
        }

        private void AddReferencesForPersonUser(List<Notice> notices)
        {
            foreach (Notice notice in notices)
            {
                // CreatedBy is replaced with the person stored under this notice's creator hash,
                // before the list is bound to the grid.
                notice.CreatedBy = _dataCollection.PersonUser[notice.CreatedByHashcode];
            }
        }

    }
}
