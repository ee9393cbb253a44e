/*
 * Keeps one WPF user control per application tab, wraps it in an AvalonDock LayoutDocument when a
 * tab is requested, and routes refresh, selection and edit requests to the right control.
 * GetLayoutDocument is the entry point: it returns the document registered in _activeTabs for a
 * uid or, on a miss, checks the current user's rights, reuses or builds the cached control and
 * registers a new document around it. Controls live in private fields that outlive their
 * documents, and the lazy Instance properties, the Closing handlers and
 * ClearAllUserControlInstances read and reset those same fields. Data refreshes are queued per uid
 * and run at once only for CurrentOpenedTabId, while history events are throttled on the UI
 * dispatcher. The static Select and Edit helpers either bring a tab forward and locate a record or
 * open an editor window, and answer a null record with a translated popup.
 */
using AvalonDock.Layout;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CyraRex.Handler;
using IxriNo.Visuals;

namespace CyraRex
{
    /// <summary>
    /// Only one instance is ever created: the constructor is private, and Instance stores the first
    /// object in the static _instance, which the static helpers reach through
    /// GetInstantiatedTabManager. UpdateHistoryCallback posts its work to the application
    /// dispatcher before it touches any tab state.
    /// </summary>
    public class TabManager : ITabManager
    {
        #region Privates
        private const int IDLE_TIMEOUT_MILLISECONDS = 10000;

        /// <summary>
        /// Set once in the constructor and passed as the first constructor argument to every
        /// control built here, so all tabs share one owner window.
        /// </summary>
        private Window _owner;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Supplies the configuration and the current user's CombinedRightsBitMask that
        /// GetLayoutDocument checks before building a tab, as well as the dashboards and feature
        /// settings some branches read, and is passed to every control and editor dialog.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Maps a tab uid to the LayoutDocument registered for it. GetLayoutDocument adds an entry
        /// each time it builds a document, and RemoveLayoutDocument is the only member here that
        /// deletes one, so a closed document stays listed until that call. IsOpen,
        /// CloseLayoutDocument and the refresh methods treat any entry as an open tab.
        /// </summary>
        private Dictionary<string, LayoutDocument> _activeTabs;

        //Main usercontrols that are frequently used and should stay loaded
        private DashboardUserControl _dashBoardUserControl;

        //Main usercontrols for process screens
        private ProcessScreenRentalShortUserControl _processScreenRentalShortUserControl;
        /// <summary>
        /// Process screen controls. Each is created on its first request in GetLayoutDocument and
        /// then reused whenever the tab is built again, until forceInstantiateUserControls replaces
        /// it or ClearAllUserControlInstances sets the field to null.
        /// </summary>
        private ProcessScreenRentalUserControl _processScreenRentalUserControl;
        private ProcessScreenSellingUserControl _processScreenSellingUserControl;
        private ProcessScreenSellingPositionUserControl _processScreenSellingPositionUserControl;
        private ProcessScreenServiceUserControl _processScreenServiceUserControl;
        private ProcessScreenRentalArticleReturnUserControl _processScreenRentalArticleReturnUserControl;
        private ProcessScreenDeviceCheckUserControl _processScreenDeviceCheckUserControl;
        private ProcessScreenProductionUserControl _processScreenProductionUserControl;
        private ProcessScreenTransportShipmentsUserControl _processScreenTransportShipmentsUserControl;
        private ProcessScreenInstallationUserControl _processScreenInstallationUserControl;

        //Mai usercontrols for office screens
        private OfficeScreenControlling _officeScreenControllingUserControl;
        /// <summary>
        /// Of the office screen controls, only the availability overview gets CleanUpGarbage, both
        /// when its document closes and before a forced replacement; the others are dropped by
        /// reference only.
        /// </summary>
        private OfficeScreenDelimitationOverviewUserControl _officeScreenDelimitationOverviewUserControl;
        private OfficeScreenBrowserUserControl _officeScreenBrowserUserControl;
        private OfficeScreenAvailabilityOverviewUserControl _officeScreenAvailabilityOverviewUserControl;
        /// <summary>
        /// Built only for users holding the Cockpit READ right; the field is reused like the other
        /// cached controls.
        /// </summary>
        private CockpitTabUserControl _cockpitUserControl;


        //Secondary stored usercontrols for additional windows
        private CustomerUserControl _customerUserControl;
        /// <summary>
        /// Controls for the secondary tabs. Several are also exposed through the lazy Instance
        /// properties, which share these fields, so a control created by a property is the same
        /// object the tab later shows, and the reverse.
        /// </summary>
        private SupplierUserControl _supplierUserControl;
        private ArticleUserControl _articleUserControl;
        private ProcessUserControl _processUserControl;
        private TimeTrackingUserControl _timeTrackingUserControl;
        private RessourcesUserControl _ressourcesUserControl;
        private HistoryUserControl _historyUserControl;
        private ScheduledTaskUserControl _scheduledTaskUserControl;
        private DeviceCheckUserControl _deviceCheckUserControl;
        private ReportResultPanelUserControl _reportResultUserControl;
        private BookEntryUserControl _bookEntryUserControl;
        private PersonSelectionUserControl _personSelectionUserControl;
        private MailUserControl _mailUserControl;
        private TransportProcessUserControl _transportProcessUserControl;
        private InstallationUserControl _installationUserControl;
        private PrePlanningUserControl _prePlanningUserControl;
        private PlanningUserControl _planningUserControl;
        private WarehouseUserControl _warehouseUserControl;
        private OrderUserControl _orderUserControl;
        private SiteTransportUserControl _siteTransportUserControl;
        private AdditionalWorkspacePdfPrintPreviewUserControl _additionalWorkspacePdfPrintPreviewUserControl;
        private AdditionalWorkspaceArticleProcessOverviewUserControl _additionalWorkspaceArticleProcessOverviewUserControl;
        /// <summary>
        /// The secondary and tertiary process overviews are two further ProcessUserControl objects,
        /// separate from _processUserControl, each constructed with its own tab uid so that three
        /// process overview tabs can be open at once.
        /// </summary>
        private ProcessUserControl _processOverviewsSecondaryProcessOverviewUserControl;
        private ProcessUserControl _processOverviewsTertiaryProcessOverviewUserControl;
        private DeviceMovementUserControl _deviceMovementUserControl;
        private ProcessProjectUserControl _processProjectUserControl;

        /// <summary>
        /// Widget dashboard controls keyed by their full uid, the dashboard prefix followed by the
        /// dashboard id. The map starts as null and is created on the first widget dashboard
        /// request or by ClearAllUserControlInstances, so RefreshDataGridNow checks it for null
        /// before iterating.
        /// </summary>
        private Dictionary<string, WidgetDashboardUserControl> _widgetDashboards;

        //Other
        private ProcessScreenTimeTableUserControl _processScreenTimeTableUserControl;
        private ArticleLocationProtocolUserControl _articleLocationProtocolUserControl;

        /// <summary>
        /// uids whose data changed while they were not on screen. RefreshDataGrid adds each uid at
        /// most once and RefreshDataGridNow removes it before refreshing, so many change
        /// notifications for a hidden tab collapse into a single refresh.
        /// </summary>
        private List<string> _tabsToRefresh = new List<string>();

        // static DateTime to protect Database reads dur History Update, only one update per 30 seconds is allows
        private static DateTime LastHistoryUpdate = DateTime.MinValue;
        #endregion

        #region Publics
        /// <summary>
        /// Set from outside this class to the uid of the tab being viewed; RefreshDataGrid compares
        /// it with ordinal string equality to choose between refreshing at once and deferring.
        /// </summary>
        public string CurrentOpenedTabId { get; set; }

        /// <summary>
        /// Returns the customer control, creating it on first access with the Customer tab uid. The
        /// getter neither builds nor registers a LayoutDocument; because it shares
        /// _customerUserControl with GetLayoutDocument, whichever runs first creates the control
        /// and the other reuses it.
        /// </summary>
        public CustomerUserControl CustomerUserControlInstance
        {
            get
            {
                if (_customerUserControl == null)
                {
                    _customerUserControl = new CustomerUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Customer.StringValue);
                }

                return _customerUserControl;
            }
        }

        /// <summary>
        /// Lazy accessor for the supplier control; it shares its field with the Supplier branch of
        /// GetLayoutDocument and with SelectSupplier.
        /// </summary>
        public SupplierUserControl SupplierUserControlInstance
        {
            get
            {
                if (_supplierUserControl == null)
                {
                    _supplierUserControl = new SupplierUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Supplier.StringValue);
                }

                return _supplierUserControl;
            }
        }

        /// <summary>
        /// Lazy accessor for the article control used by SelectArticle and SelectArticleSummary;
        /// the control it creates carries the Article tab uid, like the one GetLayoutDocument
        /// builds.
        /// </summary>
        public ArticleUserControl ArticleUserControlInstance
        {
            get
            {
                if (_articleUserControl == null)
                {
                    _articleUserControl = new ArticleUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Article.StringValue);
                }

                return _articleUserControl;
            }
        }

        /// <summary>
        /// Lazy accessor for the main process overview control. It is distinct from the secondary
        /// and tertiary overview controls, which are never exposed through a property.
        /// </summary>
        public ProcessUserControl ProcessUserControlInstance
        {
            get
            {
                if (_processUserControl == null)
                {
                    _processUserControl = new ProcessUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Process.StringValue);
                }

                return _processUserControl;
            }
        }

        /// <summary>
        /// Lazy accessor for the Ressources control, the target of most Select helpers. Projects,
        /// taxes, payments, crews, zip codes and many other record kinds are located through it.
        /// </summary>
        public RessourcesUserControl RessourcesUserControlInstance
        {
            get
            {
                if (_ressourcesUserControl == null)
                {
                    _ressourcesUserControl = new RessourcesUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Ressources.StringValue);
                }

                return _ressourcesUserControl;
            }
        }

        /// <summary>
        /// Lazy accessor for the PDF print preview control. The control this creates is the one the
        /// preview tab reuses and clears on close.
        /// </summary>
        public AdditionalWorkspacePdfPrintPreviewUserControl AdditionalWorkspacePdfPrintPreviewUserControlInstance
        {
            get
            {
                if (_additionalWorkspacePdfPrintPreviewUserControl == null)
                {
                    _additionalWorkspacePdfPrintPreviewUserControl = new AdditionalWorkspacePdfPrintPreviewUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.AdditionalWorkspacePdfPrintPreview.StringValue);
                }

                return _additionalWorkspacePdfPrintPreviewUserControl;
            }
        }

        /// <summary>
        /// Unlike the other lazy properties, it also passes the singleton, the article chooser
        /// instance and the Process tab uid, matching the arguments of the GetLayoutDocument
        /// branch. _instance is the same object as this once Instance has returned, which has to
        /// happen before any caller can hold this object.
        /// </summary>
        public AdditionalWorkspaceArticleProcessOverviewUserControl AdditionalWorkspaceArticleProcessOverviewUserControlInstance
        {
            get
            {
                if (_additionalWorkspaceArticleProcessOverviewUserControl == null)
                {
                    _additionalWorkspaceArticleProcessOverviewUserControl = new AdditionalWorkspaceArticleProcessOverviewUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.AdditionalWorkspaceArticleProcessOverview.StringValue, _instance, CyraRex.Handler.ArticleChooseManager.Instance, TabManagerTabs.Process.StringValue);
                }

                return _additionalWorkspaceArticleProcessOverviewUserControl;
            }
        }

        /// <summary>
        /// Passes this manager to the control, exactly as the ProcessProject branch of
        /// GetLayoutDocument does, so both creation paths produce an equivalent control.
        /// </summary>
        public ProcessProjectUserControl ProcessProjectUserControlInstance
        {
            get
            {
                if (_processProjectUserControl == null)
                {
                    _processProjectUserControl = new ProcessProjectUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessProject.StringValue, this);
                }

                return _processProjectUserControl;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Private, so only Instance can create the object. Besides storing its dependencies, it
        /// subscribes the static UpdateHistoryCallback to HistoryHandlerController.OnHistoryUpdated
        /// and gives HistoryUserControl a static reference to this manager. Both are process-wide,
        /// so they are set up once, together with the single instance.
        /// </summary>
        private TabManager(Window owner, ThreadUtilities threadUtilities, DataCollection dataCollection)
        {
            _owner = owner;
            _threadUtilities = threadUtilities;
            _dataCollection = dataCollection;
            Di.BindAsSingleton<ITabManager>(this);
            Di.BindAsSingleton<IArticleChooseManager>(CyraRex.Handler.ArticleChooseManager.Instance);
            // Created before any tab can be requested, because GetLayoutDocument and every lookup
            // assume the dictionary is non-null.
            _activeTabs = new Dictionary<string, LayoutDocument>();
            // The handler is static and this class never removes the subscription, so it lasts as
            // long as the event source. The handler finds the manager through
            // GetInstantiatedTabManager instead of capturing this.
            HistoryHandlerController.OnHistoryUpdated += UpdateHistoryCallback;
            HistoryUserControl.TabManager = this;
        }

        /// <summary>
        /// The single TabManager; it stays null until Instance runs for the first time.
        /// </summary>
        private static TabManager _instance;
        /// <summary>
        /// Creates the manager on the first call only. Later calls return the existing object and
        /// ignore their arguments, so a different owner window or data collection passed later has
        /// no effect.
        /// </summary>
        public static TabManager Instance(Window owner, ThreadUtilities threadUtilities, DataCollection dataCollection)
        {
            if (_instance == null)
            {
                _instance = new TabManager(owner, threadUtilities, dataCollection);
            }

            return _instance;
        }
        #endregion
        /// <summary>
        /// Returns the singleton without creating it, so the result is null before Instance has
        /// run. UpdateHistoryCallback checks for that, whereas the static Select helpers and
        /// EditProcessProject call it on the assumption that Instance has already run.
        /// </summary>
        public static TabManager GetInstantiatedTabManager()
        {
            return _instance;
        }

        /// <summary>
        /// Drops every cached control so the next tab request builds fresh ones. Some controls get
        /// CleanUpGarbage before their reference is released; the rest are simply set to null.
        /// _activeTabs is left untouched, so documents still registered keep the old control
        /// objects as their Content until they are removed.
        /// </summary>
        public void ClearAllUserControlInstances()
        {
            _dashBoardUserControl = null;
            // Replaced with an empty map rather than null, so the ContainsKey and foreach calls
            // that follow need no null check. The old WidgetDashboardUserControl objects do not
            // get a Closing call here.
            _widgetDashboards = new Dictionary<string, WidgetDashboardUserControl>();

            _processScreenRentalShortUserControl = null;
            _processScreenRentalUserControl = null;
            _processScreenSellingUserControl = null;
            _processScreenSellingPositionUserControl = null;
            _processScreenServiceUserControl = null;
            _processScreenRentalArticleReturnUserControl = null;
            _processScreenDeviceCheckUserControl = null;
            _processScreenProductionUserControl = null;
            _processScreenTransportShipmentsUserControl = null;
            _processScreenInstallationUserControl = null;
            _processScreenTimeTableUserControl = null;

            _officeScreenControllingUserControl = null;
            _officeScreenBrowserUserControl = null;
            _articleLocationProtocolUserControl = null;
            // The null-conditional call skips cleanup when the availability overview was never
            // created in this session.
            _officeScreenAvailabilityOverviewUserControl?.CleanUpGarbage();
            _officeScreenAvailabilityOverviewUserControl = null;
            _cockpitUserControl = null;

            // Cleanup has to run before the field is nulled, since afterwards this class holds no
            // reference to the control.
            if (_customerUserControl != null)
            {
                _customerUserControl.CleanUpGarbage();
                _customerUserControl = null;
            }

            if (_supplierUserControl != null)
            {
                _supplierUserControl.CleanUpGarbage();
                _supplierUserControl = null;
            }

            if (_articleUserControl != null)
            {
                _articleUserControl.CleanUpGarbage();
                _articleUserControl = null;
            }

            if (_processUserControl != null)
            {
                _processUserControl.CleanUpGarbage();
                _processUserControl = null;
            }

            if (_timeTrackingUserControl != null)
            {
                _timeTrackingUserControl.CleanUpGarbage();
                _timeTrackingUserControl = null;
            }

            if (_ressourcesUserControl != null)
            {
                _ressourcesUserControl.CleanUpGarbage();
                _ressourcesUserControl = null;
            }

            if (_historyUserControl != null)
            {
                _historyUserControl.CleanUpGarbage();
                _historyUserControl = null;
            }

            _scheduledTaskUserControl = null;
            _deviceCheckUserControl = null;
            _reportResultUserControl = null;
            _bookEntryUserControl = null;

            if (_personSelectionUserControl != null)
            {
                _personSelectionUserControl.CleanUpGarbage();
                _personSelectionUserControl = null;
            }

            _transportProcessUserControl = null;

            if (_installationUserControl != null)
            {
                _installationUserControl.CleanUpGarbage();
                _installationUserControl = null;
            }

            _prePlanningUserControl = null;
            _planningUserControl = null;
            _warehouseUserControl = null;
            _orderUserControl = null;
            _additionalWorkspacePdfPrintPreviewUserControl = null;
            // Same cleanup-then-release order as the other controls, written with the
            // null-conditional operator instead of an if block.
            _additionalWorkspaceArticleProcessOverviewUserControl?.CleanUpGarbage();
            _additionalWorkspaceArticleProcessOverviewUserControl = null;

            if (_processOverviewsSecondaryProcessOverviewUserControl != null)
            {
                _processOverviewsSecondaryProcessOverviewUserControl.CleanUpGarbage();
                _processOverviewsSecondaryProcessOverviewUserControl = null;
            }

            if (_processOverviewsTertiaryProcessOverviewUserControl != null)
            {
                _processOverviewsTertiaryProcessOverviewUserControl.CleanUpGarbage();
                _processOverviewsTertiaryProcessOverviewUserControl = null;
            }

            if (_processProjectUserControl != null)
            {
                _processProjectUserControl.CleanUpGarbage();
                _processProjectUserControl = null;
            }
        }

        #region LayoutContentManagment
        /// <summary>
        /// Converts the tab to its StringValue and delegates, so both overloads share one cache
        /// key.
        /// </summary>
        public LayoutDocument GetLayoutDocument(TabManagerTabs tab, bool forceInstantiateUserControls = false)
        {
            return GetLayoutDocument(tab.StringValue, forceInstantiateUserControls);
        }

        /// <summary>
        /// Returns the registered document for uid or builds one. On a miss the uid is matched
        /// against the tabs in turn. The matching branch checks its right or setting, creates the
        /// control if the field is null or forceInstantiateUserControls is true, wraps it in a new
        /// LayoutDocument with ContentId, title and icon, and registers it under the uid. If no
        /// branch accepts the uid, because it is unknown or the user lacks the right, the method
        /// returns null and registers nothing.
        /// </summary>
        public LayoutDocument GetLayoutDocument(string uid, bool forceInstantiateUserControls = false)
        {
            LayoutDocument layoutDocument = null;

            // A hit skips the whole build chain below, so forceInstantiateUserControls has no
            // effect while a tab is still registered.
            layoutDocument = GetLayoutDocumentFromList(uid);

            // These rights are evaluated on every call, even after a hit above. The combined value
            // gates only the Controlling and Delimitation overview office screens.
            bool hasViewProcessRight = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "READ");
            bool hasViewProcessPricesRight = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "READ_PRICES");
            bool hasViewProcessAllRights = hasViewProcessRight && hasViewProcessPricesRight;

            // At most one branch of this chain runs. A branch that adds a rights condition falls
            // through when the check fails, leaving layoutDocument null unless a later branch also
            // accepts the same uid.
            if (layoutDocument == null)
            {
                // Dashboard uids are matched by prefix rather than equality. The bare prefix opens
                // the standard dashboard, and any text after it is a widget dashboard id: the
                // prefix followed by abc gives dashboardId abc and takes the widget branch.
                if (uid.StartsWith(TabManagerTabs.Dashboard.StringValue))
                {
                    // Dashboards

                    string dashboardId = uid.Substring(TabManagerTabs.Dashboard.StringValue.Length);
                    // An empty remainder means uid equals the prefix exactly, so the registration
                    // key used below is the same string as uid.
                    if (string.IsNullOrEmpty(dashboardId))
                    {
                        // Nulling before recreation only releases the old reference; no cleanup
                        // method is called on the previous dashboard control.
                        if (_dashBoardUserControl == null || forceInstantiateUserControls)
                        {
                            _dashBoardUserControl = null;

                            _dashBoardUserControl = new DashboardUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Dashboard.StringValue);
                        }

                        // Each miss creates a new LayoutDocument around a control that may be
                        // reused, so one control can be hosted by many short-lived documents over
                        // time.
                        layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Dashboard.StringValue, Content = _dashBoardUserControl, Title = TabManagerTabs.Dashboard.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/dashboard32.png")) };

                        // Dictionary.Add throws on an existing key; the lookup at the top has just
                        // shown that this key is absent.
                        _activeTabs.Add(TabManagerTabs.Dashboard.StringValue, layoutDocument);
                    }
                    else
                    {
                        // The dashboard is read before any control is built. Its Name becomes part
                        // of the tab title, and the object is handed to a new widget control.
                        var dashboard = _dataCollection.Dashboards[dashboardId];

                        // The map is created lazily here because it starts as null.
                        if (_widgetDashboards == null)
                        {
                            _widgetDashboards = new Dictionary<string, WidgetDashboardUserControl>();
                        }

                        // Widget controls are reused per uid, so each distinct dashboard keeps its
                        // own control. Forcing replaces only the control for this uid and leaves
                        // other dashboards alone.
                        if (!_widgetDashboards.ContainsKey(uid) || forceInstantiateUserControls)
                        {
                            var newWidgetDashboardUserControl = new WidgetDashboardUserControl(_owner, _dataCollection, _threadUtilities, uid, this, TabManagerTabs.Dashboard.StringValue, dashboard);

                            // The force path can reach this point with the key already present,
                            // and the indexer overwrite avoids the exception Add would raise in
                            // that case.
                            if (_widgetDashboards.ContainsKey(uid))
                            {
                                _widgetDashboards[uid] = newWidgetDashboardUserControl;
                            }
                            else
                            {
                                _widgetDashboards.Add(uid, newWidgetDashboardUserControl);
                            }
                        }

                        // Read back from the map so the reused case and the newly created case end
                        // with the same variable.
                        var widgetDashboardUserControl = _widgetDashboards[uid];

                        layoutDocument = new LayoutDocument() { ContentId = uid, Content = widgetDashboardUserControl };

                        // The handler is attached to each new document, and
                        // WidgetDashboard_Closing removes itself again, so it runs once per
                        // document and then lets go of it.
                        layoutDocument.Closing += WidgetDashboard_Closing;
                        // The title joins the generic dashboard display name and this dashboard's
                        // own name, separated by a vertical bar.
                        layoutDocument.Title = $"{TabManagerTabs.Dashboard.DisplayName} | {dashboard.Name}";
                        layoutDocument.IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/dashboard32.png"));

                        // Opening is called for every new document, including when the control is
                        // reused, and it pairs with the Closing call made in
                        // WidgetDashboard_Closing.
                        widgetDashboardUserControl.Opening();

                        _activeTabs.Add(uid, layoutDocument);
                    }
                }
                else if (uid == TabManagerTabs.ProcessScreenRentalShort.StringValue)
                {
                    if (_processScreenRentalShortUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenRentalShortUserControl = null;
                        _processScreenRentalShortUserControl = new ProcessScreenRentalShortUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenRentalShort.StringValue);
                    }

                    // Pack URIs load the icon from a resource in the named assembly. The compiler
                    // does not check the path string.
                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenRentalShort.StringValue, Content = _processScreenRentalShortUserControl, Title = TabManagerTabs.ProcessScreenRentalShort.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenRentalShort.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenRental.StringValue)
                {
                    if (_processScreenRentalUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenRentalUserControl = null;
                        _processScreenRentalUserControl = new ProcessScreenRentalUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenRental.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenRental.StringValue, Content = _processScreenRentalUserControl, Title = TabManagerTabs.ProcessScreenRental.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenRental.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenSelling.StringValue)
                {
                    if (_processScreenSellingUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenSellingUserControl = null;
                        _processScreenSellingUserControl = new ProcessScreenSellingUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenSelling.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenSelling.StringValue, Content = _processScreenSellingUserControl, Title = TabManagerTabs.ProcessScreenSelling.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenSelling.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenSellingPosition.StringValue)
                {
                    if (_processScreenSellingPositionUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenSellingPositionUserControl = null;
                        _processScreenSellingPositionUserControl = new ProcessScreenSellingPositionUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenSellingPosition.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenSellingPosition.StringValue, Content = _processScreenSellingPositionUserControl, Title = TabManagerTabs.ProcessScreenSellingPosition.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenSellingPosition.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenService.StringValue)
                {
                    if (_processScreenServiceUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenServiceUserControl = null;
                        _processScreenServiceUserControl = new ProcessScreenServiceUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenService.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenService.StringValue, Content = _processScreenServiceUserControl, Title = TabManagerTabs.ProcessScreenService.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenService.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenRentalArticleReturn.StringValue)
                {
                    if (_processScreenRentalArticleReturnUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenRentalArticleReturnUserControl = null;
                        _processScreenRentalArticleReturnUserControl = new ProcessScreenRentalArticleReturnUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenRentalArticleReturn.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenRentalArticleReturn.StringValue, Content = _processScreenRentalArticleReturnUserControl, Title = TabManagerTabs.ProcessScreenRentalArticleReturn.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenRentalArticleReturn.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenDeviceCheck.StringValue)
                {
                    if (_processScreenDeviceCheckUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenDeviceCheckUserControl = null;
                        _processScreenDeviceCheckUserControl = new ProcessScreenDeviceCheckUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenDeviceCheck.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenDeviceCheck.StringValue, Content = _processScreenDeviceCheckUserControl, Title = TabManagerTabs.ProcessScreenDeviceCheck.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenDeviceCheck.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenProduction.StringValue)
                {
                    if (_processScreenProductionUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenProductionUserControl = null;
                        _processScreenProductionUserControl = new ProcessScreenProductionUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenProduction.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenProduction.StringValue, Content = _processScreenProductionUserControl, Title = TabManagerTabs.ProcessScreenProduction.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenProduction.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenTransportShipments.StringValue)
                {
                    if (_processScreenTransportShipmentsUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenTransportShipmentsUserControl = null;
                        _processScreenTransportShipmentsUserControl = new ProcessScreenTransportShipmentsUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenTransportShipments.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenTransportShipments.StringValue, Content = _processScreenTransportShipmentsUserControl, Title = TabManagerTabs.ProcessScreenTransportShipments.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenTransportShipments.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenInstallation.StringValue)
                {
                    if (_processScreenInstallationUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenInstallationUserControl = null;
                        _processScreenInstallationUserControl = new ProcessScreenInstallationUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenInstallation.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenInstallation.StringValue, Content = _processScreenInstallationUserControl, Title = TabManagerTabs.ProcessScreenInstallation.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenInstallation.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.OfficeScreenControlling.StringValue && hasViewProcessAllRights)
                {
                    if (_officeScreenControllingUserControl == null || forceInstantiateUserControls)
                    {
                        _officeScreenControllingUserControl = null;
                        _officeScreenControllingUserControl = new OfficeScreenControlling(_owner, _dataCollection, _threadUtilities, TabManagerTabs.OfficeScreenControlling.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.OfficeScreenControlling.StringValue, Content = _officeScreenControllingUserControl, Title = TabManagerTabs.OfficeScreenControlling.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/officescreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.OfficeScreenControlling.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.OfficeScreenDelimitationOverview.StringValue && hasViewProcessAllRights)
                {
                    if (_officeScreenDelimitationOverviewUserControl == null || forceInstantiateUserControls)
                    {
                        _officeScreenDelimitationOverviewUserControl = null;
                        _officeScreenDelimitationOverviewUserControl = new OfficeScreenDelimitationOverviewUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.OfficeScreenDelimitationOverview.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.OfficeScreenDelimitationOverview.StringValue, Content = _officeScreenDelimitationOverviewUserControl, Title = TabManagerTabs.OfficeScreenDelimitationOverview.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/officescreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.OfficeScreenDelimitationOverview.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.OfficeScreenBrowser.StringValue)
                {
                    if (_officeScreenBrowserUserControl == null || forceInstantiateUserControls)
                    {
                        _officeScreenBrowserUserControl = null;
                        _officeScreenBrowserUserControl = new OfficeScreenBrowserUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.OfficeScreenBrowser.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.OfficeScreenBrowser.StringValue, Content = _officeScreenBrowserUserControl, Title = TabManagerTabs.OfficeScreenBrowser.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/officescreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.OfficeScreenBrowser.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.OfficeScreenAvailabilityOverview.StringValue)
                {
                    // Before a forced replacement the old control is cleaned up. When the control
                    // is reused, ReOpen is called as the counterpart of the CleanUpGarbage call
                    // made when the previous document closed.
                    if (_officeScreenAvailabilityOverviewUserControl == null || forceInstantiateUserControls)
                    {
                        _officeScreenAvailabilityOverviewUserControl?.CleanUpGarbage();
                        _officeScreenAvailabilityOverviewUserControl = null;
                        _officeScreenAvailabilityOverviewUserControl = new OfficeScreenAvailabilityOverviewUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.OfficeScreenAvailabilityOverview.StringValue, CyraRex.Handler.ArticleChooseManager.Instance);
                    }
                    else
                    {
                        _officeScreenAvailabilityOverviewUserControl.ReOpen();
                    }

                    layoutDocument = new LayoutDocument();

                    // OfficeScreenAvailabilityOverviewUserControl_Closing cleans up the shared
                    // field and then detaches itself from this document.
                    layoutDocument.Closing += OfficeScreenAvailabilityOverviewUserControl_Closing;

                    layoutDocument.ContentId = TabManagerTabs.OfficeScreenAvailabilityOverview.StringValue;
                    layoutDocument.Content = _officeScreenAvailabilityOverviewUserControl;
                    layoutDocument.Title = TabManagerTabs.OfficeScreenAvailabilityOverview.DisplayName;
                    layoutDocument.IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/officescreen32.png"));

                    _activeTabs.Add(TabManagerTabs.OfficeScreenAvailabilityOverview.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Cockpit.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Cockpit, "READ"))
                {
                    if (_cockpitUserControl == null || forceInstantiateUserControls)
                    {
                        _cockpitUserControl = null;
                        _cockpitUserControl = new CockpitTabUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.OfficeScreenAvailabilityOverview.StringValue, CyraRex.Handler.ArticleChooseManager.Instance);
                    }

                    layoutDocument = new LayoutDocument();

                    layoutDocument.ContentId = TabManagerTabs.Cockpit.StringValue;
                    layoutDocument.Content = _cockpitUserControl;
                    layoutDocument.Title = TabManagerTabs.Cockpit.DisplayName;
                    layoutDocument.IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/additionalworkspaceavailability32.png"));

                    _activeTabs.Add(TabManagerTabs.Cockpit.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Customer.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "READ"))
                {
                    if (_customerUserControl == null || forceInstantiateUserControls)
                    {
                        _customerUserControl?.CleanUpGarbage();
                        _customerUserControl = null;
                        _customerUserControl = new CustomerUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Customer.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Customer.StringValue, Content = _customerUserControl, Title = TabManagerTabs.Customer.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/customer32.png")) };

                    _activeTabs.Add(TabManagerTabs.Customer.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Supplier.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "READ"))
                {
                    if (_supplierUserControl == null || forceInstantiateUserControls)
                    {
                        _supplierUserControl?.CleanUpGarbage();
                        _supplierUserControl = null;
                        _supplierUserControl = new SupplierUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Supplier.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Supplier.StringValue, Content = _supplierUserControl, Title = TabManagerTabs.Supplier.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/supplier32.png")) };

                    _activeTabs.Add(TabManagerTabs.Supplier.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Article.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ"))
                {
                    if (_articleUserControl == null || forceInstantiateUserControls)
                    {
                        _articleUserControl?.CleanUpGarbage();
                        _articleUserControl = null;
                        _articleUserControl = new ArticleUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Article.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Article.StringValue, Content = _articleUserControl, Title = TabManagerTabs.Article.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/article32.png")) };

                    _activeTabs.Add(TabManagerTabs.Article.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Process.StringValue
                  && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ")
                  && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "USEPROCESSTAB"))
                {
                    if (_processUserControl == null || forceInstantiateUserControls)
                    {
                        _processUserControl?.CleanUpGarbage();
                        _processUserControl = null;
                        _processUserControl = new ProcessUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Process.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Process.StringValue, Content = _processUserControl, Title = TabManagerTabs.Process.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/process32.png")) };

                    _activeTabs.Add(TabManagerTabs.Process.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Timetracking.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "READ"))
                {
                    if (_timeTrackingUserControl == null || forceInstantiateUserControls)
                    {
                        _timeTrackingUserControl?.CleanUpGarbage();
                        _timeTrackingUserControl = null;
                        _timeTrackingUserControl = new TimeTrackingUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Timetracking.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Timetracking.StringValue, Content = _timeTrackingUserControl, Title = TabManagerTabs.Timetracking.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/calendar32.png")) };

                    _activeTabs.Add(TabManagerTabs.Timetracking.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Ressources.StringValue)
                {
                    if (_ressourcesUserControl == null || forceInstantiateUserControls)
                    {
                        _ressourcesUserControl?.CleanUpGarbage();
                        _ressourcesUserControl = null;
                        _ressourcesUserControl = new RessourcesUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Ressources.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Ressources.StringValue, Content = _ressourcesUserControl, Title = TabManagerTabs.Ressources.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/ressources32.png")) };

                    _activeTabs.Add(TabManagerTabs.Ressources.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.History.StringValue && (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "HISTORY", "READ_ALL") || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "HISTORY", "READ_OWN")) && _dataCollection.IxriNoSettings.EnableHistory)
                {
                    if (_historyUserControl == null || forceInstantiateUserControls)
                    {
                        // A forced recreation releases the old history control without calling
                        // CleanUpGarbage, although ClearAllUserControlInstances does call it.
                        _historyUserControl = null;
                        _historyUserControl = new HistoryUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.History.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.History.StringValue, Content = _historyUserControl, Title = TabManagerTabs.History.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/history32.png")) };

                    _activeTabs.Add(TabManagerTabs.History.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.STM.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "READ"))
                {
                    if (_scheduledTaskUserControl == null || forceInstantiateUserControls)
                    {
                        _scheduledTaskUserControl = null;
                        _scheduledTaskUserControl = new ScheduledTaskUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.STM.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.STM.StringValue, Content = _scheduledTaskUserControl, Title = TabManagerTabs.STM.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/stm32.png")) };

                    _activeTabs.Add(TabManagerTabs.STM.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.DeviceCheck.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "READ"))
                {
                    if (_deviceCheckUserControl == null || forceInstantiateUserControls)
                    {
                        _deviceCheckUserControl = null;
                        _deviceCheckUserControl = new DeviceCheckUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.DeviceCheck.StringValue);
                    }

                    // This icon URI has no assembly part, so it resolves against the application's
                    // own resources rather than a named assembly.
                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.DeviceCheck.StringValue, Content = _deviceCheckUserControl, Title = TabManagerTabs.DeviceCheck.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Images/Icon/devicecheckprotocol32.png")) };

                    _activeTabs.Add(TabManagerTabs.DeviceCheck.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ReportResult.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
                {
                    if (_reportResultUserControl == null || forceInstantiateUserControls)
                    {
                        _reportResultUserControl = null;
                        _reportResultUserControl = new ReportResultPanelUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ReportResult.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ReportResult.StringValue, Content = _reportResultUserControl, Title = TabManagerTabs.ReportResult.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/report32.png")) };

                    _activeTabs.Add(TabManagerTabs.ReportResult.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.BookEntry.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.BookEntry, "READ"))
                {
                    if (_bookEntryUserControl == null || forceInstantiateUserControls)
                    {
                        _bookEntryUserControl = null;
                        _bookEntryUserControl = new BookEntryUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.BookEntry.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.BookEntry.StringValue, Content = _bookEntryUserControl, Title = TabManagerTabs.BookEntry.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/regularcosts32.png")) };

                    _activeTabs.Add(TabManagerTabs.BookEntry.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.PersonSelection.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonSelection, "READ"))
                {
                    if (_personSelectionUserControl == null || forceInstantiateUserControls)
                    {
                        _personSelectionUserControl = null;
                        _personSelectionUserControl = new PersonSelectionUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.PersonSelection.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.PersonSelection.StringValue, Content = _personSelectionUserControl, Title = TabManagerTabs.PersonSelection.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/personselection32.png")) };

                    _activeTabs.Add(TabManagerTabs.PersonSelection.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Mail.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Mail, "READ"))
                {
                    if (_mailUserControl == null || forceInstantiateUserControls)
                    {
                        _mailUserControl = null;
                        _mailUserControl = new MailUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Mail.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Mail.StringValue, Content = _mailUserControl, Title = TabManagerTabs.Mail.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/email32.png")) };

                    _activeTabs.Add(TabManagerTabs.Mail.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.TransportProcess.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "READ"))
                {
                    if (_transportProcessUserControl == null || forceInstantiateUserControls)
                    {
                        _transportProcessUserControl = null;
                        _transportProcessUserControl = new TransportProcessUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.TransportProcess.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.TransportProcess.StringValue, Content = _transportProcessUserControl, Title = TabManagerTabs.TransportProcess.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/TransportTab32.png")) };

                    _activeTabs.Add(TabManagerTabs.TransportProcess.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Installation.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "READ"))
                {
                    if (_installationUserControl == null || forceInstantiateUserControls)
                    {
                        _installationUserControl = null;
                        _installationUserControl = new InstallationUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Installation.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Installation.StringValue, Content = _installationUserControl, Title = TabManagerTabs.Installation.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/InstallationTab32.png")) };

                    _activeTabs.Add(TabManagerTabs.Installation.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Preplanning.StringValue)
                {
                    if (_prePlanningUserControl == null || forceInstantiateUserControls)
                    {
                        _prePlanningUserControl = null;
                        _prePlanningUserControl = new PrePlanningUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Preplanning.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Preplanning.StringValue, Content = _prePlanningUserControl, Title = TabManagerTabs.Preplanning.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/PlanningTab32.png")) };

                    _activeTabs.Add(TabManagerTabs.Preplanning.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Planning.StringValue)
                {
                    if (_planningUserControl == null || forceInstantiateUserControls)
                    {
                        _planningUserControl = null;
                        _planningUserControl = new PlanningUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Planning.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Planning.StringValue, Content = _planningUserControl, Title = TabManagerTabs.Planning.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/PlanningTab32.png")) };

                    _activeTabs.Add(TabManagerTabs.Planning.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Warehouse.StringValue)
                {
                    if (_warehouseUserControl == null || forceInstantiateUserControls)
                    {
                        _warehouseUserControl = null;
                        _warehouseUserControl = new WarehouseUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Warehouse.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Warehouse.StringValue, Content = _warehouseUserControl, Title = TabManagerTabs.Warehouse.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/WarehouseTab32.png")) };

                    _activeTabs.Add(TabManagerTabs.Warehouse.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.SiteTransport.StringValue)
                {
                    if (_siteTransportUserControl == null || forceInstantiateUserControls)
                    {
                        _siteTransportUserControl = null;
                        _siteTransportUserControl = new SiteTransportUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.SiteTransport.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.SiteTransport.StringValue, Content = _siteTransportUserControl, Title = TabManagerTabs.SiteTransport.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/SiteTransport32.png")) };

                    _activeTabs.Add(TabManagerTabs.SiteTransport.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.Order.StringValue)
                {
                    if (_orderUserControl == null || forceInstantiateUserControls)
                    {
                        _orderUserControl = null;
                        _orderUserControl = new OrderUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.Order.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.Order.StringValue, Content = _orderUserControl, Title = TabManagerTabs.Order.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/OrderTab32.png")) };

                    _activeTabs.Add(TabManagerTabs.Order.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.AdditionalWorkspacePdfPrintPreview.StringValue)
                {
                    if (_additionalWorkspacePdfPrintPreviewUserControl == null || forceInstantiateUserControls)
                    {
                        _additionalWorkspacePdfPrintPreviewUserControl = null;
                        _additionalWorkspacePdfPrintPreviewUserControl = new AdditionalWorkspacePdfPrintPreviewUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.AdditionalWorkspacePdfPrintPreview.StringValue);
                    }

                    layoutDocument = new LayoutDocument();

                    layoutDocument.Closing += AdditionalWorkspacePdfPrintPreviewUserControl_Closing;

                    layoutDocument.ContentId = TabManagerTabs.AdditionalWorkspacePdfPrintPreview.StringValue;
                    layoutDocument.Content = _additionalWorkspacePdfPrintPreviewUserControl;
                    layoutDocument.Title = TabManagerTabs.AdditionalWorkspacePdfPrintPreview.DisplayName;
                    layoutDocument.IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/pdfpreview32.png"));

                    _activeTabs.Add(TabManagerTabs.AdditionalWorkspacePdfPrintPreview.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.AdditionalWorkspaceArticleProcessOverview.StringValue)
                {
                    if (_additionalWorkspaceArticleProcessOverviewUserControl == null || forceInstantiateUserControls)
                    {
                        _additionalWorkspaceArticleProcessOverviewUserControl?.CleanUpGarbage();
                        _additionalWorkspaceArticleProcessOverviewUserControl = null;
                        _additionalWorkspaceArticleProcessOverviewUserControl = new AdditionalWorkspaceArticleProcessOverviewUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.AdditionalWorkspaceArticleProcessOverview.StringValue, _instance, CyraRex.Handler.ArticleChooseManager.Instance, TabManagerTabs.Process.StringValue);
                    }
                    else
                    {
                        _additionalWorkspaceArticleProcessOverviewUserControl.ReOpen();
                    }

                    layoutDocument = new LayoutDocument();

                    layoutDocument.Closing += AdditionalWorkspaceArticleProcessOverviewUserControl_Closing;

                    layoutDocument.ContentId = TabManagerTabs.AdditionalWorkspaceArticleProcessOverview.StringValue;
                    layoutDocument.Content = _additionalWorkspaceArticleProcessOverviewUserControl;
                    layoutDocument.Title = TabManagerTabs.AdditionalWorkspaceArticleProcessOverview.DisplayName;
                    layoutDocument.IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/additionalworkspaceavailability32.png"));

                    _activeTabs.Add(TabManagerTabs.AdditionalWorkspaceArticleProcessOverview.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessOverviewsSecondaryProcessOverview.StringValue
            && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ")
            && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "USEPROCESSTAB"))
                {
                    if (_processOverviewsSecondaryProcessOverviewUserControl == null || forceInstantiateUserControls)
                    {
                        _processOverviewsSecondaryProcessOverviewUserControl?.CleanUpGarbage();
                        _processOverviewsSecondaryProcessOverviewUserControl = null;
                        _processOverviewsSecondaryProcessOverviewUserControl = new ProcessUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessOverviewsSecondaryProcessOverview.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessOverviewsSecondaryProcessOverview.StringValue, Content = _processOverviewsSecondaryProcessOverviewUserControl, Title = TabManagerTabs.ProcessOverviewsSecondaryProcessOverview.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/process32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessOverviewsSecondaryProcessOverview.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessOverviewsTertiaryProcessOverview.StringValue
               && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ")
               && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "USEPROCESSTAB"))
                {
                    if (_processOverviewsTertiaryProcessOverviewUserControl == null || forceInstantiateUserControls)
                    {
                        _processOverviewsTertiaryProcessOverviewUserControl?.CleanUpGarbage();
                        _processOverviewsTertiaryProcessOverviewUserControl = null;
                        _processOverviewsTertiaryProcessOverviewUserControl = new ProcessUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessOverviewsTertiaryProcessOverview.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessOverviewsTertiaryProcessOverview.StringValue, Content = _processOverviewsTertiaryProcessOverviewUserControl, Title = TabManagerTabs.ProcessOverviewsTertiaryProcessOverview.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/process32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessOverviewsTertiaryProcessOverview.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.DeviceMovement.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceMovement, "READ"))
                {
                    if (_deviceMovementUserControl == null || forceInstantiateUserControls)
                    {
                        _deviceMovementUserControl = null;
                        _deviceMovementUserControl = new DeviceMovementUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.DeviceMovement.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.DeviceMovement.StringValue, Content = _deviceMovementUserControl, Title = TabManagerTabs.DeviceMovement.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/deposit32.png")) };

                    _activeTabs.Add(TabManagerTabs.DeviceMovement.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessProject.StringValue && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProcessProject, "READ"))
                {
                    if (_processProjectUserControl == null || forceInstantiateUserControls)
                    {
                        _processProjectUserControl = null;
                        _processProjectUserControl = new ProcessProjectUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessProject.StringValue, this);
                    }

                    layoutDocument = new LayoutDocument();

                    layoutDocument.ContentId = TabManagerTabs.ProcessProject.StringValue;
                    layoutDocument.Content = _processProjectUserControl;
                    layoutDocument.Title = TabManagerTabs.ProcessProject.DisplayName;
                    layoutDocument.IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/processproject32.png"));

                    _activeTabs.Add(TabManagerTabs.ProcessProject.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ProcessScreenTimeTable.StringValue)
                {
                    if (_processScreenTimeTableUserControl == null || forceInstantiateUserControls)
                    {
                        _processScreenTimeTableUserControl = null;
                        _processScreenTimeTableUserControl = new ProcessScreenTimeTableUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ProcessScreenTimeTable.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ProcessScreenTimeTable.StringValue, Content = _processScreenTimeTableUserControl, Title = TabManagerTabs.ProcessScreenTimeTable.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/Ixrino;component/Images/Icon/processscreen32.png")) };

                    _activeTabs.Add(TabManagerTabs.ProcessScreenTimeTable.StringValue, layoutDocument);
                }
                else if (uid == TabManagerTabs.ArticleLocationProtocols.StringValue && _dataCollection.BelvidorOwnEnabled)
                {
                    if (_articleLocationProtocolUserControl == null || forceInstantiateUserControls)
                    {
                        _articleLocationProtocolUserControl = null;
                        _articleLocationProtocolUserControl = new ArticleLocationProtocolUserControl(_owner, _dataCollection, _threadUtilities, TabManagerTabs.ArticleLocationProtocols.StringValue);
                    }

                    layoutDocument = new LayoutDocument() { ContentId = TabManagerTabs.ArticleLocationProtocols.StringValue, Content = _articleLocationProtocolUserControl, Title = TabManagerTabs.ArticleLocationProtocols.DisplayName, IconSource = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/PlanningTab32.png")) };

                    _activeTabs.Add(TabManagerTabs.ArticleLocationProtocols.StringValue, layoutDocument);
                }
            }
            // Null when the uid was unknown or a rights or setting check failed, so callers have
            // to handle a null document.
            return layoutDocument;
        }

        #region Closing Processors

        /// <summary>
        /// Runs when the availability document starts closing. It cleans up the shared control,
        /// which stays cached and is revived with ReOpen on the next request, and then detaches
        /// itself so the closed document no longer references this manager. Exceptions are passed
        /// to Log instead of being rethrown, and the event's Cancel flag is not touched, so the
        /// close goes ahead.
        /// </summary>
        private void OfficeScreenAvailabilityOverviewUserControl_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                _officeScreenAvailabilityOverviewUserControl?.CleanUpGarbage();
                // sender is the document raising the event; the as-cast and null check let any
                // other sender pass without error.
                var layoutDocument = sender as LayoutDocument;
                if (layoutDocument != null)
                {
                    layoutDocument.Closing -= OfficeScreenAvailabilityOverviewUserControl_Closing;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Finds the widget control through the document's ContentId, which equals the uid used as
        /// the map key in GetLayoutDocument, and calls Closing on it. The control itself stays in
        /// _widgetDashboards for reuse.
        /// </summary>
        private void WidgetDashboard_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                var layoutDocument = sender as LayoutDocument;
                if (layoutDocument != null)
                {
                    // TryGetValue also covers a map that ClearAllUserControlInstances replaced
                    // while this document was open, in which case no Closing call is made.
                    if (_widgetDashboards.TryGetValue(layoutDocument.ContentId, out var widgetDashboardUserControl))
                    {
                        widgetDashboardUserControl.Closing();
                    }

                    layoutDocument.Closing -= WidgetDashboard_Closing;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Calls ClearAll on the shared preview control but keeps it cached; the next request
        /// reuses it without ReOpen. Exceptions are passed to Log, and the close goes ahead.
        /// </summary>
        private void AdditionalWorkspacePdfPrintPreviewUserControl_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                _additionalWorkspacePdfPrintPreviewUserControl?.ClearAll();

                var layoutDocument = sender as LayoutDocument;
                if (layoutDocument != null)
                {
                    layoutDocument.Closing -= AdditionalWorkspacePdfPrintPreviewUserControl_Closing;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears and cleans up the shared control. If the tab is requested again without forcing,
        /// GetLayoutDocument calls ReOpen on this same object.
        /// </summary>
        private void AdditionalWorkspaceArticleProcessOverviewUserControl_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                _additionalWorkspaceArticleProcessOverviewUserControl?.ClearAll();
                _additionalWorkspaceArticleProcessOverviewUserControl?.CleanUpGarbage();

                var layoutDocument = sender as LayoutDocument;
                if (layoutDocument != null)
                {
                    layoutDocument.Closing -= AdditionalWorkspaceArticleProcessOverviewUserControl_Closing;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// A pure lookup that never builds or registers anything, unlike GetLayoutDocument.
        /// </summary>
        private LayoutDocument GetLayoutDocumentFromList(TabManagerTabs tab)
        {
            return GetLayoutDocumentFromList(tab.StringValue);
        }

        private LayoutDocument GetLayoutDocumentFromList(string uid)
        {
            LayoutDocument layoutDocument = null;

            // TryGetValue leaves layoutDocument null on a miss, and callers read that as "not
            // open".
            _activeTabs.TryGetValue(uid, out layoutDocument);

            return layoutDocument;
        }

        public void RemoveLayoutDocument(TabManagerTabs tab)
        {
            RemoveLayoutDocument(tab.StringValue);
        }

        /// <summary>
        /// Only forgets the document. It neither closes it nor touches the cached control, so the
        /// next GetLayoutDocument builds a new document around the same control. Removing a uid
        /// that is not present does nothing.
        /// </summary>
        public void RemoveLayoutDocument(string uid)
        {
            _activeTabs.Remove(uid);
        }

        public void CloseLayoutDocument(TabManagerTabs tab)
        {
            CloseLayoutDocument(tab.StringValue);
        }

        /// <summary>
        /// Closes the registered document if there is one. The entry is not removed here, since
        /// removal is done by RemoveLayoutDocument.
        /// </summary>
        public void CloseLayoutDocument(string uid)
        {
            var layoutDocument = GetLayoutDocumentFromList(uid);

            if (layoutDocument != null)
            {
                layoutDocument.Close();
            }
        }

        /// <summary>
        /// True whenever an entry exists, including a document that was closed but not yet removed.
        /// </summary>
        public bool IsOpen(TabManagerTabs tab)
        {
            return GetLayoutDocumentFromList(tab) != null;
        }

        #endregion LayoutContentManagment
        #region UsercontrolHandling
        /// <summary>
        /// Static handler for HistoryHandlerController.OnHistoryUpdated. It queues its work with
        /// BeginInvoke and returns at once, so both the 30-second check and the refresh run on the
        /// application's UI thread.
        /// </summary>
        public static void UpdateHistoryCallback()
        {
            Action updateMethod = () =>
            {
                // The throttle is checked when the queued work runs, not when the event fires, and
                // skipped updates are dropped rather than deferred. With updates at 0, 20 and 31
                // seconds, the first and third refresh and the second is ignored.
                if (DateTime.Now < LastHistoryUpdate.AddSeconds(30))
                {
                    return;
                }

                // The timestamp is set before the refresh calls, so an attempt that throws still
                // starts a new 30-second window.
                LastHistoryUpdate = DateTime.Now;

                TabManager tabManager = GetInstantiatedTabManager();

                if (tabManager != null)
                {
                    // RefreshDataGrid only marks these tabs as stale; each refreshes immediately
                    // only if it is CurrentOpenedTabId.
                    tabManager.RefreshDataGrid(TabManagerTabs.History);
                    tabManager.RefreshDataGrid(TabManagerTabs.DashboardCalls);
                }
            };

            // Requires an existing Application.Current. The delegate is queued at the dispatcher's
            // default priority.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(updateMethod);
        }

        public void RenameLayoutDocument(TabManagerTabs tab, string title, bool rerenderMenuItems)
        {
            RenameLayoutDocument(tab.StringValue, title, rerenderMenuItems);
        }

        /// <summary>
        /// Looks the document up through GetLayoutDocument, so a tab that is not registered is
        /// first built and registered, subject to the same rights checks. When the user has no
        /// access, nothing is renamed.
        /// </summary>
        public void RenameLayoutDocument(string uid, string title, bool rerenderMenuItems)
        {
            var layoutDocument = GetLayoutDocument(uid);

            if (layoutDocument != null)
            {
                layoutDocument.Title = title;
            }
        }

        /// <summary>
        /// Asks the main window, if there is one, to rebuild its menu items; without a main window
        /// it returns without doing anything.
        /// </summary>
        public void RerenderMainMenuItems()
        {
            var main = WindowManager.GetMain();
            if (main != null)
            {
                main.HandleMenuItemView();
            }
        }

        /// <summary>
        /// The Select helpers share one pattern. The main window first brings the tab to the front,
        /// building its document and control and opening it in the pane if needed; only then is
        /// the record located in the grid. A null record is treated
        /// as a deleted history object and answered with a popup.
        /// </summary>
        public static void SelectProject(Window owner, DataCollection dataCollection, Project selectedProject)
        {
            // Projects live in the Ressources tab. RessourcesUserControlInstance returns the
            // control shared with that tab, and creates it if it does not exist yet.
            if (selectedProject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectProjectInGrid(selectedProject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation(dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE")));
            }
        }

        /// <summary>
        /// Opens the project editor modally, so this call returns only after the dialog closes.
        /// </summary>
        public static void EditProject(Window owner, DataCollection dataCollection, Project selectedProject)
        {
            if (selectedProject != null)
            {
                ProjectHandler dialog = new ProjectHandler(dataCollection, selectedProject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Brings the ProcessProject tab forward, then selects the record in the control shared
        /// through ProcessProjectUserControlInstance.
        /// </summary>
        public static void SelectProcessProject(Window owner, DataCollection dataCollection, ProcessProject selectedProcessProject)
        {
            if (selectedProcessProject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.ProcessProject.StringValue);
                GetInstantiatedTabManager().ProcessProjectUserControlInstance.SelectProcessProject(selectedProcessProject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation(dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE")));
            }
        }

        /// <summary>
        /// Opened with Show, so the editor is modeless and this method returns at once. The window
        /// also receives the tab manager singleton.
        /// </summary>
        public static void EditProcessProject(Window owner, DataCollection dataCollection, ProcessProject selectedProcessProject)
        {
            if (selectedProcessProject != null)
            {
                Window dialog = new ProcessProjectHandler(dataCollection, GetInstantiatedTabManager(), selectedProcessProject);
                dialog.Owner = owner;
                dialog.Show();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Selects the process in the main Process overview only, never in the secondary or
        /// tertiary overview controls.
        /// </summary>
        public static void SelectProcess(Window owner, DataCollection dataCollection, Process selectedProcess)
        {
            if (selectedProcess != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Process.StringValue);
                GetInstantiatedTabManager().ProcessUserControlInstance.SelectProcessInGrid(selectedProcess);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Chooses the editor by process kind. Letter and absence processes get their own handlers;
        /// selling processes in the Confirmation variation get the short handler only while
        /// UseShortHandlerSellingProcesses is on; every other process keeps the general
        /// ProcessHandler. showDialog selects modal ShowDialog or modeless Show: EditObject passes
        /// the default false and EditObjectShowDialog passes true.
        /// </summary>
        public static void EditProcess(Window owner, DataCollection dataCollection, Process selectedProcess, bool showDialog = false)
        {
            if (selectedProcess != null)
            {
                // The general handler is constructed first and remains the window shown when none
                // of the conditions below match.
                Window handler = new ProcessHandler(dataCollection, selectedProcess);

                if (selectedProcess.ProcessType == ProcessType.LetterProcess)
                {
                    handler = new ProcessLetterHandler(dataCollection, selectedProcess);
                }
                else if (selectedProcess.ProcessType == ProcessType.AbsenceProcess)
                {
                    handler = new AbsenceProcessHandler(dataCollection, selectedProcess);
                }
                else if (selectedProcess.ProcessType == ProcessType.SellingProcess &&
                 selectedProcess.ProcessVariation == ProcessVariation.Confirmation &&
                 dataCollection.IxriNoSettings.UseShortHandlerSellingProcesses)
                {
                    handler = new ShortProcessHandler(dataCollection, selectedProcess);
                }

                // Owner is set after the final handler has been chosen, so only the window that is
                // actually shown gets an owner.
                handler.Owner = owner;

                if (showDialog)
                {
                    handler.ShowDialog();
                }
                else
                {
                    handler.Show();
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the production type in the Ressources control after that tab has been brought
        /// forward.
        /// </summary>
        public static void SelectProductionType(Window owner, DataCollection dataCollection, ProductionType selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectProductionTypeInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the production type in a modal ProductionTypeHandler owned by the given window.
        /// </summary>
        public static void EditProductionType(Window owner, DataCollection dataCollection, ProductionType selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new ProductionTypeHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the tax record in the Ressources control through SelectTaxInGrid.
        /// </summary>
        public static void SelectTax(Window owner, DataCollection dataCollection, Tax selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectTaxInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the tax in a modal TaxHandler owned by the given window.
        /// </summary>
        public static void EditTax(Window owner, DataCollection dataCollection, Tax selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new TaxHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the payment in the Ressources control through SelectPaymentInGrid.
        /// </summary>
        public static void SelectPayment(Window owner, DataCollection dataCollection, Payment selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectPaymentInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the payment in a modal PaymentHandler.
        /// </summary>
        public static void EditPayment(Window owner, DataCollection dataCollection, Payment selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new PaymentHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the terms record in the Ressources control through SelectTermsInGrid.
        /// </summary>
        public static void SelectTerms(Window owner, DataCollection dataCollection, Terms selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectTermsInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the terms in a modal TermHandler.
        /// </summary>
        public static void EditTerms(Window owner, DataCollection dataCollection, Terms selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new TermHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the shipping record in the Ressources control through SelectShippingInGrid.
        /// </summary>
        public static void SelectShipping(Window owner, DataCollection dataCollection, Shipping selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectShippingInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the shipping record in a modal ShippingHandler.
        /// </summary>
        public static void EditShipping(Window owner, DataCollection dataCollection, Shipping selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new ShippingHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the depreciation in the Ressources control through SelectDepreciationInGrid.
        /// </summary>
        public static void SelectDepreciation(Window owner, DataCollection dataCollection, Depreciation selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectDepreciationInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the depreciation in a modal DepreciationHandler.
        /// </summary>
        public static void EditDepreciation(Window owner, DataCollection dataCollection, Depreciation selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new DepreciationHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the account in the Ressources control through SelectAccountInGrid.
        /// </summary>
        public static void SelectAccount(Window owner, DataCollection dataCollection, Account selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectAccountInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the account in a modal AccountHandler.
        /// </summary>
        public static void EditAccount(Window owner, DataCollection dataCollection, Account selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new AccountHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the rental scale in the Ressources control through SelectRentalScaleInGrid.
        /// </summary>
        public static void SelectRentalScale(Window owner, DataCollection dataCollection, RentalScale selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectRentalScaleInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the rental scale in a modal RentalScaleHandler.
        /// </summary>
        public static void EditRentalScale(Window owner, DataCollection dataCollection, RentalScale selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new RentalScaleHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the person group in the Ressources control through SelectPersonGroupInGrid.
        /// </summary>
        public static void SelectPersonGroup(Window owner, DataCollection dataCollection, PersonGroup selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectPersonGroupInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the person group in a modal PersonGroupHandler.
        /// </summary>
        public static void EditPersonGroup(Window owner, DataCollection dataCollection, PersonGroup selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new PersonGroupHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the title record in the Ressources control through SelectTitleInGrid.
        /// </summary>
        public static void SelectTitle(Window owner, DataCollection dataCollection, Title selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectTitleInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the title record in a modal TitleHandler.
        /// </summary>
        public static void EditTitle(Window owner, DataCollection dataCollection, Title selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new TitleHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Brings the Customer tab forward and selects the record in the control shared through
        /// CustomerUserControlInstance.
        /// </summary>
        public static void SelectCustomer(Window owner, DataCollection dataCollection, Customer selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Customer.StringValue);
                GetInstantiatedTabManager().CustomerUserControlInstance.SelectCustomerInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Load is called on the customer before the editor is built, so the dialog receives the
        /// object after loading. PersonHandler serves customers, suppliers, crew and users, told
        /// apart by the PersonType argument.
        /// </summary>
        public static void EditCustomer(Window owner, DataCollection dataCollection, Customer selectedObject)
        {
            if (selectedObject != null)
            {
                selectedObject.Load();
                Window dialog = new PersonHandler(dataCollection, PersonType.Customer, selectedObject, false)
                {
                    Owner = owner
                };
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Unlike the other Select helpers, this one calls Load on the supplier before the tab is
        /// opened and the record selected.
        /// </summary>
        public static void SelectSupplier(Window owner, DataCollection dataCollection, Supplier selectedObject)
        {
            if (selectedObject != null)
            {
                selectedObject.Load();
                WindowManager.GetMain().OpenTab(TabManagerTabs.Supplier.StringValue);
                GetInstantiatedTabManager().SupplierUserControlInstance.SelectSupplierInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Opens PersonHandler in supplier mode modally. Unlike EditCustomer, no Load call comes
        /// first.
        /// </summary>
        public static void EditSupplier(Window owner, DataCollection dataCollection, Supplier selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new PersonHandler(dataCollection, PersonType.Supplier, selectedObject, false)
                {
                    Owner = owner
                };
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits a supply in a modal SupplyHandler. Supplies have no Select helper in this class.
        /// </summary>
        public static void EditSupply(Window owner, DataCollection dataCollection, Supply selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new SupplyHandler(dataCollection, selectedObject)
                {
                    Owner = owner
                };
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the crew member in the Ressources control through SelectCrewInGrid.
        /// </summary>
        public static void SelectCrew(Window owner, DataCollection dataCollection, Crew selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectCrewInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Opens PersonHandler in crew mode, modally.
        /// </summary>
        public static void EditCrew(Window owner, DataCollection dataCollection, Crew selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new PersonHandler(dataCollection, PersonType.Crew, selectedObject, false)
                {
                    Owner = owner
                };
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Hire statuses are located through the Ressources control's SelectCrewStatusInGrid
        /// method.
        /// </summary>
        public static void SelectHireStatus(Window owner, DataCollection dataCollection, HireStatus selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectCrewStatusInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the hire status in a modal CrewStatusHandler.
        /// </summary>
        public static void EditHireStatus(Window owner, DataCollection dataCollection, HireStatus selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new CrewStatusHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the crew skill in the Ressources control through SelectCrewSkillInGrid.
        /// </summary>
        public static void SelectCrewSkill(Window owner, DataCollection dataCollection, CrewSkill selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectCrewSkillInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the crew skill in a modal CrewSkillHandler.
        /// </summary>
        public static void EditCrewSkill(Window owner, DataCollection dataCollection, CrewSkill selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new CrewSkillHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the transport in the Ressources control through SelectTransportInGrid.
        /// </summary>
        public static void SelectTransport(Window owner, DataCollection dataCollection, Transport selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectTransportInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the transport in a modal TransportHandler.
        /// </summary>
        public static void EditTransport(Window owner, DataCollection dataCollection, Transport selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new TransportHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the driver licence in the Ressources control through SelectDriverLicenceInGrid.
        /// </summary>
        public static void SelectDriverLicence(Window owner, DataCollection dataCollection, DriverLicence selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectDriverLicenceInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the driver licence in a modal DriverLicenseHandler.
        /// </summary>
        public static void EditDriverLicence(Window owner, DataCollection dataCollection, DriverLicence selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new DriverLicenseHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// A PersonUser is located through the Ressources control's SelectPersonUserInGrid method.
        /// </summary>
        public static void SelectAgent(Window owner, DataCollection dataCollection, PersonUser selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectPersonUserInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Opens PersonHandler in user mode, modally, for the PersonUser.
        /// </summary>
        public static void EditAgent(Window owner, DataCollection dataCollection, PersonUser selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new PersonHandler(dataCollection, PersonType.User, selectedObject, false)
                {
                    Owner = owner
                };
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the transport type in the Ressources control through SelectTransportTypeInGrid.
        /// </summary>
        public static void SelectTransportType(Window owner, DataCollection dataCollection, TransportType selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectTransportTypeInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the transport type in a modal TransportTypeHandler.
        /// </summary>
        public static void EditTransportType(Window owner, DataCollection dataCollection, TransportType selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new TransportTypeHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the text block in the Ressources control through SelectTextBlockInGrid.
        /// </summary>
        public static void SelectTextBlock(Window owner, DataCollection dataCollection, TextBlock selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectTextBlockInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the text block in a modal TextBlockHandler, passing true for both of its boolean
        /// arguments.
        /// </summary>
        public static void EditTextBlock(Window owner, DataCollection dataCollection, TextBlock selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new TextBlockHandler(dataCollection, selectedObject, true, true);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        public static void EditTemplate(Window owner, DataCollection dataCollection, Template selectedObject)
        {
            if (selectedObject == null)
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the inventory in a modal InventoryHandler. Inventories have no Select helper and
        /// no EditObject case.
        /// </summary>
        public static void EditInventory(Window owner, DataCollection dataCollection, Inventory selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new InventoryHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Article groups are located in a tree view of the Ressources control rather than in a
        /// grid.
        /// </summary>
        public static void SelectArticleGroup(Window owner, DataCollection dataCollection, ArticleGroup selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectArticleGroupInTreeView(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// ArticleGroupingHandler receives the owner through its constructor instead of through the
        /// Owner property, and is shown modally.
        /// </summary>
        public static void EditArticleGroup(Window owner, DataCollection dataCollection, ArticleGroup selectedObject)
        {
            if (selectedObject != null)
            {
                var articleGroupingHandler = new ArticleGroupingHandler(owner, dataCollection, selectedObject);

                articleGroupingHandler.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Availability groups use the base grouping handler with the full
        /// AvailabilityGroup.AllGroups list and false as its last argument, shown modally.
        /// </summary>
        public static void EditAvailabilityGroup(Window owner, DataCollection dataCollection, AvailabilityGroup selectedObject)
        {
            if (selectedObject != null)
            {
                var availabilityGroup = new BaseArticleGroupingHandler(owner, dataCollection, selectedObject, AvailabilityGroup.AllGroups, false);

                availabilityGroup.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Brings the Article tab forward and selects the article instance in the control shared
        /// through ArticleUserControlInstance.
        /// </summary>
        public static void SelectArticle(Window owner, DataCollection dataCollection, ArticleInstance article)
        {
            if (article != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Article.StringValue);
                GetInstantiatedTabManager().ArticleUserControlInstance.SelectArticleInGrid(article);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Hands the article to ArticleHandlerManager, which decides how its editor is opened.
        /// </summary>
        public static void EditArticle(Window owner, DataCollection dataCollection, ArticleInstance article)
        {
            if (article != null)
            {
                CyraRex.Handler.ArticleHandlerManager.Instance.OpenArticle(owner, dataCollection, article);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Opens an article summary through the same ArticleHandlerManager call used for article
        /// instances.
        /// </summary>
        public static void EditArticleSummary(Window owner, DataCollection dataCollection, ArticleSummary articleSummary)
        {
            if (articleSummary != null)
            {
                CyraRex.Handler.ArticleHandlerManager.Instance.OpenArticle(owner, dataCollection, articleSummary);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Selects a summary through the same SelectArticleInGrid method name used for instances,
        /// called here with a summary.
        /// </summary>
        public static void SelectArticleSummary(Window owner, DataCollection dataCollection, ArticleSummary summary)
        {
            if (summary != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Article.StringValue);
                GetInstantiatedTabManager().ArticleUserControlInstance.SelectArticleInGrid(summary);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// readOnly is passed through to NoticeHandler, and the dialog is modal. Notices have no
        /// EditObject case.
        /// </summary>
        public static void EditNotice(Window owner, DataCollection dataCollection, Notice selectedObject, bool readOnly = false)
        {
            if (selectedObject != null)
            {
                Window dialog = new NoticeHandler(dataCollection, selectedObject, readOnly);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the zip code in the Ressources control through SelectZipCodeInGrid.
        /// </summary>
        public static void SelectZipCode(Window owner, DataCollection dataCollection, ZipCode selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectZipCodeInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the zip code in a modal ZipCodeHandler.
        /// </summary>
        public static void EditZipCode(Window owner, DataCollection dataCollection, ZipCode selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new ZipCodeHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the text block group in the Ressources control through
        /// SelectTextBlockGroupInGrid.
        /// </summary>
        public static void SelectTextBlockGroup(Window owner, DataCollection dataCollection, TextBlockGroup selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectTextBlockGroupInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the text block group in a modal TextBlockGroupHandler.
        /// </summary>
        public static void EditTextBlockGroup(Window owner, DataCollection dataCollection, TextBlockGroup selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new TextBlockGroupHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Locates the assignment in the Ressources control through SelectAssignmentInGrid.
        /// </summary>
        public static void SelectAssignment(Window owner, DataCollection dataCollection, Assignment selectedObject)
        {
            if (selectedObject != null)
            {
                WindowManager.GetMain().OpenTab(TabManagerTabs.Ressources.StringValue);
                GetInstantiatedTabManager().RessourcesUserControlInstance.SelectAssignmentInGrid(selectedObject);
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits the assignment in a modal AssignmentHandler.
        /// </summary>
        public static void EditAssignment(Window owner, DataCollection dataCollection, Assignment selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new AssignmentHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        /// <summary>
        /// Edits file export settings in a modal FileExportSettingsHandler. They have no Select
        /// helper.
        /// </summary>
        public static void EditFileExportSettings(Window owner, DataCollection dataCollection, FileExportSettings selectedObject)
        {
            if (selectedObject != null)
            {
                Window dialog = new FileExportSettingsHandler(dataCollection, selectedObject);
                dialog.Owner = owner;
                dialog.ShowDialog();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("HISTORYOBJECTDELETEDMESSAGE"));
            }
        }

        #endregion UsercontrolHandling

        #region ActiveScreenUpdates

        public void RefreshFilterSource(TabManagerTabs tab)
        {
            RefreshFilterSource(tab.StringValue);
        }

        /// <summary>
        /// Acts only for the main Process tab and only while it is registered; every other uid is
        /// ignored.
        /// </summary>
        public void RefreshFilterSource(string uid)
        {
            LayoutDocument layoutDocument = GetLayoutDocumentFromList(uid);

            // The cast relies on the Process document's Content being the ProcessUserControl that
            // GetLayoutDocument stored there.
            if (layoutDocument != null && uid == TabManagerTabs.Process)
            {
                ((ProcessUserControl)layoutDocument.Content).RefreshFilterSource();
            }
        }

        public void RefreshFilter(TabManagerTabs tab)
        {
            RefreshFilter(tab.StringValue);
        }

        /// <summary>
        /// Refreshes the filter of whichever of the three process overview tabs matches the uid and
        /// is registered; other uids are ignored.
        /// </summary>
        public void RefreshFilter(string uid)
        {
            LayoutDocument layoutDocument = GetLayoutDocumentFromList(uid);

            if (layoutDocument != null)
            {
                if (uid == TabManagerTabs.Process)
                {
                    ((ProcessUserControl)layoutDocument.Content).RefreshFilter();
                }

                if (uid == TabManagerTabs.ProcessOverviewsSecondaryProcessOverview)
                {
                    ((ProcessUserControl)layoutDocument.Content).RefreshFilter();
                }

                if (uid == TabManagerTabs.ProcessOverviewsTertiaryProcessOverview)
                {
                    ((ProcessUserControl)layoutDocument.Content).RefreshFilter();
                }
            }
        }

        public void RefreshDataGrid(TabManagerTabs tab)
        {
            RefreshDataGrid(tab.StringValue);
        }

        /// <summary>
        /// Marks uid as stale and refreshes it at once only when it is the tab on screen; a
        /// background tab waits until RefreshDataGridNow runs for it. For example, refreshing
        /// Customer while History is current leaves Customer pending, while refreshing History
        /// refreshes it immediately.
        /// </summary>
        public void RefreshDataGrid(string uid)
        {
            if (!_tabsToRefresh.Contains(uid))
            {
                _tabsToRefresh.Add(uid);
            }

            if (uid == CurrentOpenedTabId)
            {
                RefreshDataGridNow(uid);
            }
        }

        /// <summary>
        /// Performs a pending refresh for uid, or an unconditional one when forceRefresh is true,
        /// and passes forceRefresh on to ProcessUserControl.ReRenderDataGrid. The mark is removed
        /// before the document lookup and thread check, so a call for an unregistered tab, or from
        /// a thread without dispatcher access, clears the mark without refreshing anything.
        /// </summary>
        public void RefreshDataGridNow(string uid, bool forceRefresh = false)
        {
            if (!_tabsToRefresh.Contains(uid) && !forceRefresh)
            {
                return;
            }

            _tabsToRefresh.Remove(uid);

            LayoutDocument layoutDocument = GetLayoutDocumentFromList(uid);

            // CheckAccess is true only on the thread that owns the document's dispatcher; this
            // method does not marshal to that thread.
            if (layoutDocument != null && layoutDocument.Dispatcher.CheckAccess())
            {
                // The same prefix split as in GetLayoutDocument: the bare prefix refreshes the
                // standard dashboard's events, missed calls and reminders, and any longer uid
                // refreshes that widget dashboard.
                if (uid.StartsWith(TabManagerTabs.Dashboard.StringValue))
                {
                    string dashboardId = uid.Substring(TabManagerTabs.Dashboard.StringValue.Length);
                    if (string.IsNullOrEmpty(dashboardId))
                    {
                        ((DashboardUserControl)layoutDocument.Content).FilterComingEvents();
                        ((DashboardUserControl)layoutDocument.Content).FilterMissedCalls();
                        ((DashboardUserControl)layoutDocument.Content).ReminderGridUserControl.FilterReminder();
                    }
                    else
                    {
                        ((WidgetDashboardUserControl)layoutDocument.Content).RefreshWidgetDataGrid();
                    }
                }
                else if (uid == TabManagerTabs.BookEntry)
                {
                    ((BookEntryUserControl)layoutDocument.Content).ReRenderDataGrid();
                }
                else if (uid == TabManagerTabs.DashboardCalls)
                {
                    ((DashboardUserControl)layoutDocument.Content).FilterMissedCalls();
                }
                else if (uid == TabManagerTabs.ProcessScreenRental)
                {
                    ((ProcessScreenRentalUserControl)layoutDocument.Content).Filter();
                }
                else if (uid == TabManagerTabs.ProcessScreenSelling)
                {
                    ((ProcessScreenSellingUserControl)layoutDocument.Content).Filter();
                }
                else if (uid == TabManagerTabs.ProcessScreenService)
                {
                    ((ProcessScreenServiceUserControl)layoutDocument.Content).Filter();
                }
                else if (uid == TabManagerTabs.ProcessScreenRentalArticleReturn)
                {
                    ((ProcessScreenRentalArticleReturnUserControl)layoutDocument.Content).Filter();
                }
                else if (uid == TabManagerTabs.ProcessScreenDeviceCheck)
                {
                    ((ProcessScreenDeviceCheckUserControl)layoutDocument.Content).Filter();
                }
                else if (uid == TabManagerTabs.ProcessScreenProduction)
                {
                    ((ProcessScreenProductionUserControl)layoutDocument.Content).Filter();
                }
                else if (uid == TabManagerTabs.Customer)
                {
                    ((CustomerUserControl)layoutDocument.Content).ReRenderDataGrid();
                }
                else if (uid == TabManagerTabs.Supplier)
                {
                    ((SupplierUserControl)layoutDocument.Content).ReRenderDataGrid();
                }
                else if (uid == TabManagerTabs.Article)
                {
                    ((ArticleUserControl)layoutDocument.Content).ReRenderDataGridAndRibbonBar();
                }
                else if (uid == TabManagerTabs.Process || uid == TabManagerTabs.ProcessOverviewsSecondaryProcessOverview || uid == TabManagerTabs.ProcessOverviewsTertiaryProcessOverview)
                {
                    ((ProcessUserControl)layoutDocument.Content).ReRenderDataGrid(forceRefresh);
                }
                else if (uid == TabManagerTabs.Ressources)
                {
                    ((RessourcesUserControl)layoutDocument.Content).RefreshDataGridAll();
                }
                else if (uid == TabManagerTabs.History)
                {
                    ((HistoryUserControl)layoutDocument.Content).ReRenderDataGrid(null);
                }
                else if (uid == TabManagerTabs.ReportResult)
                {
                    ((ReportResultPanelUserControl)layoutDocument.Content).RefreshReports();
                }
                else if (uid == TabManagerTabs.Preplanning)
                {
                    ((PrePlanningUserControl)layoutDocument.Content).Refresh();
                }
                else if (uid == TabManagerTabs.Planning)
                {
                    ((PlanningUserControl)layoutDocument.Content).ReRenderDataGrid();
                }
                else if (uid == TabManagerTabs.Warehouse)
                {
                    ((WarehouseUserControl)layoutDocument.Content).RefreshSourceLists();
                    ((WarehouseUserControl)layoutDocument.Content).ReRenderDataGrid();
                }
                else if (uid == TabManagerTabs.SiteTransport)
                {
                    ((SiteTransportUserControl)layoutDocument.Content).ReRenderDataGrid();
                }
                else if (uid == TabManagerTabs.Mail)
                {
                    ((MailUserControl)layoutDocument.Content).ReRenderDataGrid();
                }
                else if (uid == TabManagerTabs.ProcessProject)
                {
                    ((ProcessProjectUserControl)layoutDocument.Content).FilterProcessProjects();
                }
            }

            // A DashboardCustomAll request refreshes every cached widget dashboard whether or not
            // its tab is open, and does not depend on a registered document or on dispatcher
            // access.
            if (uid == TabManagerTabs.DashboardCustomAll && _widgetDashboards != null)
            {
                foreach (var widgetDashboard in _widgetDashboards)
                {
                    // The null-conditional call skips any null value in the map.
                    widgetDashboard.Value?.RefreshWidgetDataGrid();
                }
            }
        }
        #endregion RefreshData

        /// <summary>
        /// Dispatches on the runtime type to the matching static Select helper, and the first
        /// matching test wins, so a subclass of an earlier-tested type goes to that earlier helper.
        /// A null target matches no test, so nothing happens and no popup appears. Types without a
        /// case, such as AvailabilityGroup or ArticleSummary, are ignored.
        /// </summary>
        public void SelectObject(Window owner, DataCollection dataCollection, object target)
        {
            if(target is Project)
            {
                SelectProject(owner, dataCollection, (Project)target);
                return;
            }
            if(target is Process)
            {
                SelectProcess(owner, dataCollection, (Process)target);
                return;
            }
            if(target is ProductionType)
            {
                SelectProductionType(owner, dataCollection, (ProductionType)target);
                return;
            }
            if(target is Tax)
            {
                SelectTax(owner, dataCollection, (Tax)target);
                return;
            }
            if(target is Payment)
            {
                SelectPayment(owner, dataCollection, (Payment)target);
                return;
            }
            if(target is Terms)
            {
                SelectTerms(owner, dataCollection, (Terms)target);
                return;
            }
            if(target is Shipping)
            {
                SelectShipping(owner, dataCollection, (Shipping)target);
                return;
            }
            if(target is Depreciation)
            {
                SelectDepreciation(owner, dataCollection, (Depreciation)target);
                return;
            }
            if(target is Account)
            {
                SelectAccount(owner, dataCollection, (Account)target);
                return;
            }
            if(target is RentalScale)
            {
                SelectRentalScale(owner, dataCollection, (RentalScale)target);
                return;
            }
            if(target is PersonGroup)
            {
                SelectPersonGroup(owner, dataCollection, (PersonGroup)target);
                return;
            }
            if(target is Title)
            {
                SelectTitle(owner, dataCollection, (Title)target);
                return;
            }
            if(target is Customer)
            {
                SelectCustomer(owner, dataCollection, (Customer)target);
                return;
            }
            if(target is Supplier)
            {
                SelectSupplier(owner, dataCollection, (Supplier)target);
                return;
            }
            if(target is Crew)
            {
                SelectCrew(owner, dataCollection, (Crew)target);
                return;
            }
            if(target is HireStatus)
            {
                SelectHireStatus(owner, dataCollection, (HireStatus)target);
                return;
            }
            if(target is CrewSkill)
            {
                SelectCrewSkill(owner, dataCollection, (CrewSkill)target);
                return;
            }
            if(target is Transport)
            {
                SelectTransport(owner, dataCollection, (Transport)target);
                return;
            }
            if(target is DriverLicence)
            {
                SelectDriverLicence(owner, dataCollection, (DriverLicence)target);
                return;
            }
            if(target is TransportType)
            {
                SelectTransportType(owner, dataCollection, (TransportType)target);
                return;
            }
            if(target is PersonUser)
            {
                SelectAgent(owner, dataCollection, (PersonUser)target);
                return;
            }
            if(target is TextBlock)
            {
                SelectTextBlock(owner, dataCollection, (TextBlock)target);
                return;
            }
            if(target is ArticleGroup)
            {
                SelectArticleGroup(owner, dataCollection, (ArticleGroup)target);
                return;
            }
            if(target is ArticleInstance)
            {
                SelectArticle(owner, dataCollection, (ArticleInstance)target);
                return;
            }
            if(target is ZipCode)
            {
                SelectZipCode(owner, dataCollection, (ZipCode)target);
                return;
            }
            if(target is TextBlockGroup)
            {
                SelectTextBlockGroup(owner, dataCollection, (TextBlockGroup)target);
                return;
            }
            if(target is Assignment)
            {
                SelectAssignment(owner, dataCollection, (Assignment)target);
                return;
            }
            if(target is ProcessProject)
            {
                SelectProcessProject(owner, dataCollection, (ProcessProject)target);
                return;
            }
        }

        /// <summary>
        /// Same type dispatch for editing, with extra cases for AvailabilityGroup, ArticleSummary
        /// and FileExportSettings. Processes open their editor modeless here, and a null target
        /// does nothing.
        /// </summary>
        public void EditObject(Window owner, DataCollection dataCollection, object target)
        {
            if (target is Project)
            {
                EditProject(owner, dataCollection, (Project)target);
                return;
            }
            if (target is Process)
            {
                EditProcess(owner, dataCollection, (Process)target);
                return;
            }
            if (target is ProductionType)
            {
                EditProductionType(owner, dataCollection, (ProductionType)target);
                return;
            }
            if (target is Tax)
            {
                EditTax(owner, dataCollection, (Tax)target);
                return;
            }
            if (target is Payment)
            {
                EditPayment(owner, dataCollection, (Payment)target);
                return;
            }
            if (target is Terms)
            {
                EditTerms(owner, dataCollection, (Terms)target);
                return;
            }
            if (target is Shipping)
            {
                EditShipping(owner, dataCollection, (Shipping)target);
                return;
            }
            if (target is Depreciation)
            {
                EditDepreciation(owner, dataCollection, (Depreciation)target);
                return;
            }
            if (target is Account)
            {
                EditAccount(owner, dataCollection, (Account)target);
                return;
            }
            if (target is RentalScale)
            {
                EditRentalScale(owner, dataCollection, (RentalScale)target);
                return;
            }
            if (target is PersonGroup)
            {
                EditPersonGroup(owner, dataCollection, (PersonGroup)target);
                return;
            }
            if (target is Title)
            {
                EditTitle(owner, dataCollection, (Title)target);
                return;
            }
            if (target is Customer)
            {
                EditCustomer(owner, dataCollection, (Customer)target);
                return;
            }
            if (target is Supplier)
            {
                EditSupplier(owner, dataCollection, (Supplier)target);
                return;
            }
            if (target is Crew)
            {
                EditCrew(owner, dataCollection, (Crew)target);
                return;
            }
            if (target is HireStatus)
            {
                EditHireStatus(owner, dataCollection, (HireStatus)target);
                return;
            }
            if (target is CrewSkill)
            {
                EditCrewSkill(owner, dataCollection, (CrewSkill)target);
                return;
            }
            if (target is Transport)
            {
                EditTransport(owner, dataCollection, (Transport)target);
                return;
            }
            if (target is DriverLicence)
            {
                EditDriverLicence(owner, dataCollection, (DriverLicence)target);
                return;
            }
            if (target is TransportType)
            {
                EditTransportType(owner, dataCollection, (TransportType)target);
                return;
            }
            if (target is PersonUser)
            {
                EditAgent(owner, dataCollection, (PersonUser)target);
                return;
            }
            if (target is TextBlock)
            {
                EditTextBlock(owner, dataCollection, (TextBlock)target);
                return;
            }
            if (target is ArticleGroup)
            {
                EditArticleGroup(owner, dataCollection, (ArticleGroup)target);
                return;
            }
            if (target is AvailabilityGroup)
            {
                EditAvailabilityGroup(owner, dataCollection, (AvailabilityGroup)target);
                return;
            }
            if (target is ArticleInstance)
            {
                EditArticle(owner, dataCollection, (ArticleInstance)target);
                return;
            }
            if (target is ArticleSummary)
            {
                EditArticleSummary(owner, dataCollection, (ArticleSummary)target);
                return;
            }
            if (target is ZipCode)
            {
                EditZipCode(owner, dataCollection, (ZipCode)target);
                return;
            }
            if (target is TextBlockGroup)
            {
                EditTextBlockGroup(owner, dataCollection, (TextBlockGroup)target);
                return;
            }
            if (target is Assignment)
            {
                EditAssignment(owner, dataCollection, (Assignment)target);
                return;
            }
            if (target is FileExportSettings)
            {
                EditFileExportSettings(owner, dataCollection, (FileExportSettings)target);
                return;
            }
            if (target is ProcessProject)
            {
                EditProcessProject(owner, dataCollection, (ProcessProject)target);
                return;
            }
        }

        /// <summary>
        /// The modal variant: only processes are handled, and any other target is ignored.
        /// </summary>
        public void EditObjectShowDialog(Window owner, DataCollection dataCollection, object target)
        {
            if (target is Process)
            {
                EditProcess(owner, dataCollection, (Process)target, true);
                return;
            }
        }

        /// <summary>
        /// Advances a page start index through storableCount items shown amountItemsToShow at a
        /// time, wrapping to 0. The first run, or a list that fits on one page, yields 0, and
        /// isFirstRun is cleared through the ref parameter. With 25 items and pages of 10 the
        /// sequence is 0, 10, 20, then 30, which is not below 25, so 0 again.
        /// </summary>
        public static int CalculateIndex(int processIndex, int storableCount, int amountItemsToShow, ref bool isFirstRun)
        {
            if (isFirstRun || storableCount <= amountItemsToShow)
            {
                processIndex = 0;
                isFirstRun = false;
            }
            else if (!isFirstRun && storableCount > amountItemsToShow)
            {
                processIndex += amountItemsToShow;

                // Wraps when the next page would start at or past the end; a partial last page,
                // items 20 to 24 in the example, is still shown before the index wraps.
                if (processIndex >= storableCount)
                {
                    processIndex = 0;
                }
            }

            return processIndex;
        }

        /// <summary>
        /// Returns the page that starts at index, holding at most amountItemsToShow items, as a new
        /// list. Skip and Take stop at the end, so with 25 items, index 20 and size 10 the result
        /// holds 5 items, and an index past the end gives an empty list. A null list returns null,
        /// not an empty list.
        /// </summary>
        public static List<T> GetItemsToShow<T>(List<T> list, int index, int amountItemsToShow)
        {
            if (list != null)
            {
                return list.Skip(index).Take(amountItemsToShow).ToList();
            }
            else
            {
                return null;
            }
        }
    }
}
