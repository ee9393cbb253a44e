using AvalonDock.Layout;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex
{
    /// <summary>
    /// The main window. It shows the tabs that TabManager builds in one document pane and lists
    /// every tab in the view menu, where a click opens it. Created once by WindowManager.GetMain.
    /// </summary>
    public partial class Main : Window, ITabUserControlMenuHandler
    {
        private DataCollection _dataCollection;
        private TabManager _tabManager;
        private LayoutDocumentPane _layoutDocumentPane;

        public Main(ThreadUtilities threadUtilities, DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Title = AppDataFiles.PRODUCT_DISPLAY_NAME;
            MenuItemView.Header = dataCollection.GetTranslation("View");

            DockingUserControl.Initialize(dataCollection);
            _layoutDocumentPane = DockingUserControl.GetLayoutDocumentPanes().First();
            _layoutDocumentPane.Children.CollectionChanged += LayoutDocumentPane_CollectionChanged;

            // The first call makes this window the owner of every tab.
            _tabManager = TabManager.Instance(this, threadUtilities, dataCollection);
            OpenTab(TabManagerTabs.Dashboard.StringValue);
        }

        /// <summary>
        /// Shows the tab with this uid in front, adding it to the pane first if it is not there.
        /// A uid that TabManager cannot build, or whose right the user lacks, opens nothing.
        /// </summary>
        public void OpenTab(string uid)
        {
            LayoutDocument layoutDocument = _tabManager.GetLayoutDocument(uid);
            if (layoutDocument == null)
            {
                return;
            }

            if (layoutDocument.Parent == null)
            {
                _layoutDocumentPane.Children.Add(layoutDocument);
            }
            layoutDocument.IsSelected = true;
        }

        /// <summary>
        /// The tab control changed what it shows, so the menu is brought up to date.
        /// </summary>
        public void HandleMenuItems(ITabUserControl userControl)
        {
            HandleMenuItemView();
        }

        /// <summary>
        /// Rebuilds the view menu: one checkable item per tab, titled as its open tab or else with
        /// the tab's name.
        /// </summary>
        public void HandleMenuItemView()
        {
            MenuItemView.Items.Clear();
            foreach (TabManagerTabs tab in StaticTranslatableEnumCollection<TabManagerTabs>.GetObjects().GroupBy(t => t.StringValue).Select(g => g.First()))
            {
                LayoutContent openTab = _layoutDocumentPane.Children.FirstOrDefault(c => c.ContentId == tab.StringValue);
                MenuItem menuItem = new MenuItem() { Uid = tab.StringValue, Header = openTab != null ? openTab.Title : tab.DisplayName, IsChecked = openTab != null };
                menuItem.Click += MenuItemTab_Click;
                MenuItemView.Items.Add(menuItem);
            }
        }

        private void MenuItemTab_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenTab(((MenuItem)sender).Uid);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A tab closed in the pane is dropped from TabManager, so opening it again builds a new
        /// document; the tab in front is TabManager's current tab.
        /// </summary>
        private void LayoutDocumentPane_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DependencyPropertyDescriptor isSelected = DependencyPropertyDescriptor.FromProperty(LayoutContent.IsSelectedProperty, typeof(LayoutContent));
            if (e.OldItems != null)
            {
                foreach (LayoutContent layoutContent in e.OldItems)
                {
                    isSelected.RemoveValueChanged(layoutContent, LayoutContent_IsSelectedChanged);
                    _tabManager.RemoveLayoutDocument(layoutContent.ContentId);
                }
            }
            if (e.NewItems != null)
            {
                foreach (LayoutContent layoutContent in e.NewItems)
                {
                    isSelected.AddValueChanged(layoutContent, LayoutContent_IsSelectedChanged);
                }
            }
            HandleMenuItemView();
        }

        /// <summary>
        /// Grids flagged while their tab was in the background are refreshed when it comes to
        /// the front.
        /// </summary>
        private void LayoutContent_IsSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                LayoutContent layoutContent = (LayoutContent)sender;
                if (layoutContent.IsSelected)
                {
                    _tabManager.CurrentOpenedTabId = layoutContent.ContentId;
                    _tabManager.RefreshDataGridNow(layoutContent.ContentId);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing the main window ends the program: the session is closed and WindowManager
        /// writes what is still queued and stops the worker threads.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                SessionController.DestroySession(_dataCollection.Client, _dataCollection.Session);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            WindowManager.Exit(this);
        }
    }
}
