using AvalonDock.Layout;
using CyraRex.Handler;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Menu;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex
{
    /// <summary>
    /// The main window. It shows the tabs that TabManager builds in one document pane and lists
    /// every tab and saved dashboard in the view menu, where a click opens it, and creates a new
    /// dashboard there; the settings menu opens the settings, the session administration and the
    /// own password, the help menu is MenuController's.
    /// Header (loading progress) and footer (queue and connection state) are 009's. Created once
    /// by WindowManager.GetMain.
    /// </summary>
    public partial class Main : Window, ITabUserControlMenuHandler, IMainWindow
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
            MenuItemSettings.Header = dataCollection.GetTranslation("Settings");
            MenuItemSettingsHandler.Header = dataCollection.GetTranslation("TitleSettings");
            MenuItemAdministratePersonUser.Header = dataCollection.GetTranslation("AdministratePersonUserHandler");
            MenuItemPasswordChanging.Header = dataCollection.GetTranslation("LabelPassword");
            // The session administration closes sessions only with this right (CanCloseSession);
            // SettingsHandler narrows itself to what the user may see.
            MenuItemAdministratePersonUser.Visibility = UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE") ? Visibility.Visible : Visibility.Collapsed;
            new MenuController(dataCollection, this, AppDataFiles.PRODUCT_DISPLAY_NAME, AppDataFiles.VERSION_NAME, AppDataFiles.VERSION_DATE).HandleMenuItemHelp(MenuItemHelp);
            MainFooterUserControl.Initialize(dataCollection);

            DockingUserControl.Initialize(dataCollection);
            _layoutDocumentPane = DockingUserControl.GetLayoutDocumentPanes().First();
            _layoutDocumentPane.Children.CollectionChanged += LayoutDocumentPane_CollectionChanged;

            // The first call makes this window the owner of every tab.
            _tabManager = TabManager.Instance(this, threadUtilities, dataCollection);
            OpenTab(TabManagerTabs.Dashboard.StringValue);

            // The tabs open at the last close are opened again, and the saved dashboards listed,
            // once the initial load is done (a widget dashboard needs its Dashboards entry).
            List<TabLayout> tabLayouts = dataCollection.Configuration.TabLayoutCollection != null || TabLayoutController.LayoutFileExists() ? TabLayoutController.DeserializeTabLayoutFromConfiguration(dataCollection.Configuration, dataCollection.Configuration.LogPath) : null;
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () => ReopenTabs(tabLayouts));
        }

        private void ReopenTabs(List<TabLayout> tabLayouts)
        {
            foreach (TabLayout tabLayout in tabLayouts ?? new List<TabLayout>())
            {
                try
                {
                    OpenTab(tabLayout.Id);
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            }
            HandleMenuItemView();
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
        /// Rebuilds the view menu: one checkable item per tab (DashboardCustomAll, TransportShipment,
        /// TransportPlanning, TransportProcessTimeline and Requisition have no tab), then one per
        /// saved dashboard with the uid and title TabManager gives its tab, titled as its open tab
        /// or else with the tab's name, and last the item that creates a new dashboard.
        /// </summary>
        public void HandleMenuItemView()
        {
            MenuItemView.Items.Clear();
            IEnumerable<Tuple<string, string>> tabs = StaticTranslatableEnumCollection<TabManagerTabs>.GetObjects().GroupBy(t => t.StringValue).Select(g => g.First())
                .Where(t => t.StringValue != TabManagerTabs.DashboardCustomAll.StringValue && t.StringValue != TabManagerTabs.TransportShipment.StringValue && t.StringValue != TabManagerTabs.TransportPlanning.StringValue
                    && t.StringValue != TabManagerTabs.TransportProcessTimeline.StringValue && t.StringValue != TabManagerTabs.Requisition.StringValue)
                .Select(t => Tuple.Create(t.StringValue, t.DisplayName))
                .Concat(_dataCollection.Dashboards.Select(d => Tuple.Create(TabManagerTabs.Dashboard.StringValue + d.Hashcode, $"{TabManagerTabs.Dashboard.DisplayName} | {d.Name}")));
            foreach (Tuple<string, string> tab in tabs)
            {
                LayoutContent openTab = _layoutDocumentPane.Children.FirstOrDefault(c => c.ContentId == tab.Item1);
                MenuItem menuItem = new MenuItem() { Uid = tab.Item1, Header = openTab != null ? openTab.Title : tab.Item2, IsChecked = openTab != null };
                menuItem.Click += MenuItemTab_Click;
                MenuItemView.Items.Add(menuItem);
            }
            MenuItem menuItemNewDashboard = new MenuItem() { Header = $"{TabManagerTabs.Dashboard.DisplayName} | {_dataCollection.GetTranslation("ButtonNew")}" };
            menuItemNewDashboard.Click += MenuItemNewDashboard_Click;
            MenuItemView.Items.Add(menuItemNewDashboard);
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
        /// A new dashboard of the current user is stored as WidgetDashboardUserControl stores a
        /// renamed one and opened as a saved one; its name and size are set in its edit mode.
        /// </summary>
        private void MenuItemNewDashboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Dashboard dashboard = new Dashboard() { PersonUser = _dataCollection.CurrentUser };
                StoringProcessor.HandleStorable(dashboard);
                _dataCollection.Dashboards.Add(dashboard);
                OpenTab(TabManagerTabs.Dashboard.StringValue + dashboard.Hashcode);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MenuItemSettingsHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new SettingsHandler(_dataCollection) { Owner = this }.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MenuItemAdministratePersonUser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new AdministratePersonUserHandler() { Owner = this }.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MenuItemPasswordChanging_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new PasswordChangingHandler() { Owner = this }.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A LOGOUT written for this user by the session administration (handed over by the
        /// synchronizing worker) ends the program as closing the main window does.
        /// </summary>
        public void ForceSessionEnd()
        {
            Dispatcher.BeginInvoke(new Action(Close));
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
        /// Closing the main window ends the program: the open tabs are kept in the configuration
        /// (saved as SettingsHandler saves it), the session is closed and WindowManager writes
        /// what is still queued and stops the worker threads.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                TabLayoutController.SerializeTabLayoutToConfiguration(_dataCollection.Configuration, DockingUserControl.DockingManager, _dataCollection.Configuration.LogPath);
                ConfigurationHandler.Save(_dataCollection.Configuration, _dataCollection.Configuration.FileName, _dataCollection.Client, _dataCollection.CurrentUser);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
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
