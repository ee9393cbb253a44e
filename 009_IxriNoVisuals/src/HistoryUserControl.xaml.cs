/*
 * Shows the history log in a data grid, filtered by ribbon controls and limited to the current
 * user's own entries unless they hold the History READ_ALL right. After initial loading reports
 * all data loaded, the filters are filled and the grid is rendered. From then on, every filter
 * change sends the four ribbon values through HistorySqlFilter.Filter and hands the result to
 * ReRenderDataGrid, which keeps the user's column sort. Routed commands, stored under string keys
 * in CommandCollection, are reached through the context menu, the E key gesture and the ribbon's
 * load-more button. Each one loads the selected entry and opens or selects its source, target or
 * agent through the static TabManager. The static OpenObject and SelectObject map a participator's
 * type to the matching lookup on DataCollection, and OpenObject also requires the matching edit
 * right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals
{
    public partial class HistoryUserControl : UserControl, ITabUserControl
    {
        /// <summary>
        /// Owner window passed to every TabManager call. It is also cast to
        /// ITabUserControlMenuHandler when the grid selection changes, so it must implement that
        /// interface for the menu refresh to run.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source for this control. It supplies the history list, lookups by hash code,
        /// the configuration with translations and column layout, and the current user with their
        /// combined rights bit mask.
        /// </summary>
        private DataCollection _dataCollection;

        private ThreadUtilities _threadUtilities;

        /// <summary>
        /// Assigned from the constructor argument and exposed publicly alongside CommandCollection.
        /// </summary>
        public string Identification { get; set; }

        /// <summary>
        /// Maps string keys to the routed commands. HandleCommandBindings fills it and then hands
        /// it to HistoryContextMenu. Entries go in through Dictionary.Add, so registering the same
        /// key twice throws.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Bound to OpenSourceObject and registered under the key "CommandEditSource", not under
        /// its field name. The target and agent open commands follow the same Edit-key naming.
        /// </summary>
        public RoutedCommand CommandOpenSource = new RoutedCommand();
        public RoutedCommand CommandSelectSource = new RoutedCommand();
        public RoutedCommand CommandOpenTarget = new RoutedCommand();
        public RoutedCommand CommandSelectTarget = new RoutedCommand();
        public RoutedCommand CommandOpenAgent = new RoutedCommand();
        public RoutedCommand CommandSelectAgent = new RoutedCommand();
        /// <summary>
        /// Bound to LoadMore. It is also assigned to the ribbon's load-more button, so the button
        /// and any other invoker share one handler.
        /// </summary>
        public RoutedCommand CommandLoadMore = new RoutedCommand();

        /// <summary>
        /// Created at the end of HandleCommandBindings, after every command is in the collection.
        /// Each right click asks it for a fresh menu for the selected entry.
        /// </summary>
        private HistoryContextMenu _contextMenu;

        /// <summary>
        /// Static, so one tab manager serves every instance as well as the static OpenObject and
        /// SelectObject. It must be assigned before any of these run, because they call it without
        /// a null check.
        /// </summary>
        public static ITabManager TabManager;

        /// <summary>
        /// The grid and the filter lists stay empty until initial loading finishes. Translation,
        /// column layout and command bindings are set up immediately.
        /// </summary>
        public HistoryUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // Must run first, since every later step touches the XAML-defined Ribbon,
            // DataGridHistory or NoDataLabel.
            InitializeComponent();

            _owner = owner;

            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            Identification = identification;

            // Filling the filters and the grid waits until InitialLoading reports AllLoaded;
            // CheckLoaded receives that condition and the callback to run. The callback goes
            // through Dispatcher.Invoke so the combo boxes and the grid are changed on this
            // control's dispatcher thread, whichever thread runs the callback.
            InitialLoading.CheckLoaded(null, () => InitialLoading.AllLoaded, () =>
            {
                Dispatcher.Invoke(() =>
                {
                    InitializeFilter();
                    ReRenderDataGrid();
                });
            });

            // Translation and column layout do not depend on loaded data, so they run now rather
            // than in the deferred callback.
            TranslateControls();

            // Builds the grid's columns from the configured HistoryColumns before any rows exist.
            DataGridControls.RenderDataGridColumns(DataGridHistory, _dataCollection.Configuration.HistoryColumns);

            // Runs last among the constructor steps because it creates the context menu, which
            // needs _dataCollection already assigned.
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            // Culture is initialised before any translation lookup below, so the texts come from
            // the configured culture.
            CultureControls.InitializeCulture(_dataCollection);

            ControlTranslator.Instance(_dataCollection);

            // The empty-grid label is looked up by the key "NoDataFound" in the configured
            // translation collection.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            Ribbon.TranslateControls(_dataCollection);
        }

        /// <summary>
        /// Suppresses the filter handlers while ResetButton_Click clears the controls. Without it,
        /// each cleared control would run its own filter query and grid render before the final
        /// unfiltered one.
        /// </summary>
        private bool _lockFilter;

        #region Filter

        /// <summary>
        /// Runs once, from the deferred load callback. Item sources are set and the date is cleared
        /// before the handlers are attached, so filling the lists triggers no filter query. Agents
        /// are sorted by LastnameFirstname and participator types by DisplayName; actions keep the
        /// order GetActions returns.
        /// </summary>
        private void InitializeFilter()
        {
            Ribbon.ComboBoxFilterAgent.ItemsSource = _dataCollection.PersonUser.OrderBy(a => a.LastnameFirstname);

            Ribbon.ComboBoxFilterParticipatorType.ItemsSource =
                HistoryParticipatorType.GetTypes().OrderBy(type => type.DisplayName).ToList();

            Ribbon.ComboBoxFilterAction.ItemsSource = HistoryAction.GetActions(_dataCollection.Configuration);

            Ribbon.DatePickerFilterAvailable.SelectedDate = null;

            // Handlers are attached with AddHandler on Selector.SelectionChangedEvent. All four
            // filter handlers, and the load-more command, pass the same four current selections to
            // HistorySqlFilter.Filter.
            Ribbon.ComboBoxFilterAgent.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(ComboBoxFilterAgent_SelectionChanged));
            Ribbon.ComboBoxFilterParticipatorType.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(ComboBoxFilterParticipatorType_SelectionChanged));
            Ribbon.ComboBoxFilterAction.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(ComboBoxFilterAction_SelectionChanged));
            Ribbon.DatePickerFilterAvailable.SelectedDateChanged += DatePickerFilterAvailable_SelectionChanged;
            Ribbon.ResetButton.Button.Click += ResetButton_Click;
        }

        /// <summary>
        /// Rebuilds the grid from the current values of all four filter controls, not just the
        /// agent box. An exception from the cast, the query or the render is logged instead of
        /// reaching WPF.
        /// </summary>
        private void ComboBoxFilterAgent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_lockFilter == false) ReRenderDataGrid(HistorySqlFilter.Filter(_dataCollection, (HistoryAction)Ribbon.ComboBoxFilterAction.SelectedItem, (PersonUser)Ribbon.ComboBoxFilterAgent.SelectedItem, (HistoryParticipatorType)Ribbon.ComboBoxFilterParticipatorType.SelectedItem, Ribbon.DatePickerFilterAvailable.SelectedDate));
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same query and render as the agent handler; the two differ only in which control raises
        /// them.
        /// </summary>
        private void ComboBoxFilterParticipatorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_lockFilter == false) ReRenderDataGrid(HistorySqlFilter.Filter(_dataCollection, (HistoryAction)Ribbon.ComboBoxFilterAction.SelectedItem, (PersonUser)Ribbon.ComboBoxFilterAgent.SelectedItem, (HistoryParticipatorType)Ribbon.ComboBoxFilterParticipatorType.SelectedItem, Ribbon.DatePickerFilterAvailable.SelectedDate));
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same query and render as the other filter handlers, raised by the action combo box.
        /// </summary>
        private void ComboBoxFilterAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_lockFilter == false) ReRenderDataGrid(HistorySqlFilter.Filter(_dataCollection, (HistoryAction)Ribbon.ComboBoxFilterAction.SelectedItem, (PersonUser)Ribbon.ComboBoxFilterAgent.SelectedItem, (HistoryParticipatorType)Ribbon.ComboBoxFilterParticipatorType.SelectedItem, Ribbon.DatePickerFilterAvailable.SelectedDate));
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// SelectedDateChanged reports through SelectionChangedEventArgs, so this handler has the
        /// same signature as the combo box handlers. The selected date is passed as a nullable
        /// DateTime, which is null when the picker is cleared.
        /// </summary>
        private void DatePickerFilterAvailable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_lockFilter == false) ReRenderDataGrid(HistorySqlFilter.Filter(_dataCollection, (HistoryAction)Ribbon.ComboBoxFilterAction.SelectedItem, (PersonUser)Ribbon.ComboBoxFilterAgent.SelectedItem, (HistoryParticipatorType)Ribbon.ComboBoxFilterParticipatorType.SelectedItem, Ribbon.DatePickerFilterAvailable.SelectedDate));
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The order matters here. The lock is raised before the four controls are cleared, so
        /// their change events return without querying. It is lowered before the single
        /// ReRenderDataGrid call without a list, which shows the full history sorted by DateTime
        /// descending.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;

                Ribbon.ComboBoxFilterAgent.SelectedItem = null;
                Ribbon.ComboBoxFilterParticipatorType.SelectedItem = null;
                Ribbon.ComboBoxFilterAction.SelectedItem = null;
                Ribbon.DatePickerFilterAvailable.SelectedDate = null;

                _lockFilter = false;

                ReRenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion Filter

        /// <summary>
        /// With no list, the full loaded history is copied and the sort falls back to DateTime
        /// descending. With a list, the grid's current sort column and direction are reapplied. For
        /// example, a grid sorted by agent ascending stays that way after a filter change, but
        /// returns to newest-first after reset.
        /// </summary>
        public void ReRenderDataGrid(List<History> list = null)
        {
            // The sort state is read while the previous list is still bound, so it can be
            // reapplied to the new list at the end.
            string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGridHistory);
            ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridHistory);

            DataGridHistory.ItemsSource = null;

            if (list == null)
            {
                sortColumn = "DateTime";
                sortDirection = ListSortDirection.Descending;

                list = new List<History>();
                // A new list is filled so that the filtering and reordering below never change
                // _dataCollection.History itself.
                list.AddRange(_dataCollection.History.ToList());
            }

            // Without the History READ_ALL right, only entries whose PersonUser hash code equals
            // the current user's remain, and entries with no PersonUser are dropped. This also
            // applies to filtered lists, so a filter on another agent yields an empty grid for
            // such a user.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History,
                "READ_ALL"))
                list = list.Where(h => h.PersonUser != null && h.PersonUser.Hashcode == _dataCollection.CurrentUser.Hashcode).ToList();

            // Every list ends up ordered newest first before SortDataGrid applies the chosen
            // column. Rows that tie on that column then stay in date order.
            list = list.OrderByDescending(x => x.DateTime).ToList();

            DataGridHistory.ItemsSource = list;

            // Applies either the restored user sort or the DateTime descending default to the
            // newly bound items.
            DataGridFactory.SortDataGrid(DataGridHistory, sortColumn, sortDirection);
        }

        /// <summary>
        /// Only a double click on an element inside a DataGridRow opens anything; headers, scroll
        /// bars and empty space leave through the early return. The selected entry is loaded and
        /// its Source is opened under the same EDIT checks as the open-source command.
        /// </summary>
        private void DataGridHistory_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver can be null or an input element that is not a FrameworkElement, and
                // both end the handler before FindAncestor is tried.
                IInputElement visualHit = e.MouseDevice.DirectlyOver;

                if (visualHit == null || !(visualHit is FrameworkElement) || ((FrameworkElement)visualHit).FindAncestor<DataGridRow>() == null)
                    return;

                History history = (History)DataGridHistory.SelectedItem;
                history.Load();

                OpenObject(_owner, _dataCollection, history.Source);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Each participator type is tested by its own if with no else, so every branch's type test
        /// runs in turn. A type with no branch here, or one the user lacks the right for, opens
        /// nothing and gives no feedback. Offers, invoices, delivery notes and the other document
        /// types are all fetched with GetProcess and checked against the Process rights container.
        /// </summary>
        public static void OpenObject(Window owner, DataCollection dataCollection, HistoryParticipator participator)
        {
            // The rights check comes before the lookup in each branch, so an object is fetched
            // only when the user may edit it.
            if (participator.Type == HistoryParticipatorType.Project &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Project,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProject(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Process &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Offer &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.OrderConfirmation &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Invoice &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.DeliveryNote &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Reminder &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ProFormaInvoice &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.CreditNote &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ReLi &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Inquiry &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Order &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ReturnDelivery &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ProductionType &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProductionType,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetProductionType(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Tax &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Tax, "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetTax(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Payment &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Payment,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetPayment(participator.Hashcode));

            // TextBlock entries are looked up with GetTextBlock in this method.
            if (participator.Type == HistoryParticipatorType.TextBlock &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TextBlock,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetTextBlock(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Shipping &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Shipping,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetShipping(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Depreciation &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Depreciation,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetDepreciation(participator.Hashcode));

            // Accounts, like ArticleInstances further down, is indexed by hash code directly
            // instead of through a Get method.
            if (participator.Type == HistoryParticipatorType.Account &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Account,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.Accounts[participator.Hashcode]);

            // Editing a rental scale requires the EDIT right of the DayFactor container.
            if (participator.Type == HistoryParticipatorType.RentalScale &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DayFactor,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetRentalScale(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.PersonGroup &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonGroup,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetPersonGroup(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Title &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Title,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetTitle(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Customer &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Customer,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetPersonCustomer(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Supplier &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetSupplier(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Crew &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Crew, "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetCrewPerson(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.HireStatus &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CrewStatus,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetHireStatus(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.CrewSkill &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CrewSkill,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetCrewSkill(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Transport &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Transport,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetTransport(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.TransportLicense &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportLicense,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetDriverLicence(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.TransportType &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportType,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetTransportType(participator.Hashcode));

            // An agent participator resolves to a PersonUser and needs the EDIT right on the
            // PersonUser container.
            if (participator.Type == HistoryParticipatorType.Agent &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetPersonUser(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ArticleGroup &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ArticleGroup,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetArticleGroup(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Article &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection,
                    dataCollection.ArticleInstances[participator.Hashcode]);

            if (participator.Type == HistoryParticipatorType.ZipCode &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ZipCode,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetZipCode(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.TextBlockGroup &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TextBlockGroup,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetTextBlockGroup(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Assignment &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Assignment,
                    "EDIT"))
                TabManager.EditObject(owner, dataCollection, dataCollection.GetAssignment(participator.Hashcode));

            // File export settings need only the READ right on the Self container, not EDIT.
            if (participator.Type == HistoryParticipatorType.FileExportSettings &&
                UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Self, "READ"))
                TabManager.EditObject(owner, dataCollection,
                    dataCollection.GetFileExportSettings(participator.Hashcode));
        }

        /// <summary>
        /// Uses the same type-to-lookup mapping as OpenObject, but without any rights check and
        /// with extra branches for Terms and ArticleSummary. It asks TabManager to select the
        /// object rather than edit it.
        /// </summary>
        public static void SelectObject(Window owner, DataCollection dataCollection, HistoryParticipator participator)
        {
            if (participator.Type == HistoryParticipatorType.Project)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProject(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Process)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Offer)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.OrderConfirmation)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ProFormaInvoice)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Invoice)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.DeliveryNote)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ReturnDelivery)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.CreditNote)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Inquiry)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Order)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ReLi)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProcess(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ProductionType)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetProductionType(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Tax)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetTax(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Payment)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetPayment(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Terms)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetTerms(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Shipping)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetShipping(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Depreciation)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetDepreciation(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Account)
                TabManager.SelectObject(owner, dataCollection, dataCollection.Accounts[participator.Hashcode]);

            if (participator.Type == HistoryParticipatorType.RentalScale)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetRentalScale(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.PersonGroup)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetPersonGroup(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Title)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetTitle(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Customer)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetPersonCustomer(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Supplier)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetSupplier(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Crew)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetCrewPerson(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.HireStatus)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetHireStatus(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.CrewSkill)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetCrewSkill(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Transport)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetTransport(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.TransportLicense)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetDriverLicence(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.TransportType)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetTransportType(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Agent)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetPersonUser(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.TextBlock)
                TabManager.SelectObject(owner, dataCollection, dataCollection.GetTextBlock(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.ArticleGroup)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetArticleGroup(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Article)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.ArticleInstances[participator.Hashcode]);

            // ArticleSummaries is indexed by hash code directly, like Accounts and
            // ArticleInstances.
            if (participator.Type == HistoryParticipatorType.ArticleSummary)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.ArticleSummaries[participator.Hashcode]);

            if (participator.Type == HistoryParticipatorType.ZipCode)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetZipCode(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.TextBlockGroup)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetTextBlockGroup(participator.Hashcode));

            if (participator.Type == HistoryParticipatorType.Assignment)
                TabManager.SelectObject(owner, dataCollection,
                    dataCollection.GetAssignment(participator.Hashcode));
        }

        /// <summary>
        /// The grid's ContextMenu is rebuilt for the selected entry every time the right button is
        /// released. With no selection, the handler returns and the previously assigned menu stays
        /// in place.
        /// </summary>
        private void DataGridHistory_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem == null)
                    return;

                DataGridHistory.ContextMenu = _contextMenu.GetContextMenuHistory((History)DataGridHistory.SelectedItem);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Each non-null selection asks the owner window to refresh its menu items for this tab.
        /// The cast throws, and the exception is logged, if the owner does not implement
        /// ITabUserControlMenuHandler.
        /// </summary>
        private void DataGridHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null) ((ITabUserControlMenuHandler)_owner).HandleMenuItems(this);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #region CommandCollection

        /// <summary>
        /// Exposes the key-to-command map; callers must use the key strings, such as
        /// "CommandEditSource" for the open-source command.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        /// <summary>
        /// Must run only once per instance, because Dictionary.Add throws on a repeated key. Each
        /// binding is added to this control, so a command is handled when raised from this control
        /// or its children. Only the open-source command also gets a key gesture, Key.E.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cb = new CommandBinding(CommandOpenSource, OpenSourceObject);
            CommandBindings.Add(cb);
            _commandCollection.Add("CommandEditSource", CommandOpenSource);
            Auxiliaries.AddKeyGesture(this, Key.E, CommandOpenSource);

            CommandBinding cbSelectSource = new CommandBinding(CommandSelectSource, SelectSourceObject);
            CommandBindings.Add(cbSelectSource);
            _commandCollection.Add("CommandSelectSource", CommandSelectSource);

            CommandBinding cbEdit2 = new CommandBinding(CommandOpenTarget, OpenTargetObject);
            CommandBindings.Add(cbEdit2);
            _commandCollection.Add("CommandEditTarget", CommandOpenTarget);

            CommandBinding cbSelect2 = new CommandBinding(CommandSelectTarget, SelectTargetObject);
            CommandBindings.Add(cbSelect2);
            _commandCollection.Add("CommandSelectTarget", CommandSelectTarget);

            CommandBinding cbEdit3 = new CommandBinding(CommandOpenAgent, OpenAgentObject);
            CommandBindings.Add(cbEdit3);
            _commandCollection.Add("CommandEditAgent", CommandOpenAgent);

            CommandBinding cbSelect3 = new CommandBinding(CommandSelectAgent, SelectAgentObject);
            CommandBindings.Add(cbSelect3);
            _commandCollection.Add("CommandSelectAgent", CommandSelectAgent);

            CommandBinding cbLoadMore = new CommandBinding(CommandLoadMore, LoadMore);
            CommandBindings.Add(cbLoadMore);
            _commandCollection.Add("CommandLoadMore", CommandLoadMore);

            // The ribbon button raises the same routed command that is stored under
            // "CommandLoadMore", so both paths end in LoadMore.
            Ribbon.LoadMoreButton.Command = CommandLoadMore;

            // The context menu receives the full collection, so it has to be created after the
            // last Add.
            _contextMenu = new HistoryContextMenu(_dataCollection, _commandCollection);
        }

        /// <summary>
        /// Does nothing when no row is selected. Otherwise it loads the entry and opens its Source,
        /// subject to OpenObject's per-type EDIT checks.
        /// </summary>
        private void OpenSourceObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History history = (History)DataGridHistory.SelectedItem;
                    history.Load();

                    OpenObject(_owner, _dataCollection, history.Source);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Target counterpart of OpenSourceObject: the same load step and rights checks, applied to
        /// the entry's Target.
        /// </summary>
        private void OpenTargetObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem  != null)
                {
                    History history = (History)DataGridHistory.SelectedItem;
                    history.Load();

                    OpenObject(_owner, _dataCollection, history.Target);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Selects the loaded entry's Source through SelectObject, so no rights check applies.
        /// </summary>
        private void SelectSourceObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem  != null)
                {
                    History history = (History)DataGridHistory.SelectedItem;
                    history.Load();

                    SelectObject(_owner, _dataCollection, history.Source);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Target counterpart of SelectSourceObject; it also runs no rights check.
        /// </summary>
        private void SelectTargetObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History history = (History)DataGridHistory.SelectedItem;
                    history.Load();

                    SelectObject(_owner, _dataCollection, history.Target);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The agent is the entry's PersonUser, passed straight to TabManager without
        /// SelectObject's type mapping.
        /// </summary>
        private void SelectAgentObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History history = (History)DataGridHistory.SelectedItem;
                    history.Load();

                    TabManager.SelectObject(_owner, _dataCollection, history.PersonUser);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Opens the agent through TabManager.EditObject directly, so the per-type EDIT check that
        /// OpenObject performs is not applied.
        /// </summary>
        private void OpenAgentObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History history = (History)DataGridHistory.SelectedItem;
                    history.Load();

                    TabManager.EditObject(_owner, _dataCollection, history.PersonUser);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The splash screen is shown before loading and stopped in finally, so it closes even when
        /// loading or rendering throws. After more history is loaded, the grid is filtered again
        /// with the current ribbon selections, so the active filter stays in force on the larger
        /// set.
        /// </summary>
        private void LoadMore(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                // Extends _dataCollection's history; the filter below runs against that extended
                // set.
                _dataCollection.LoadMoreHistory();

                ReRenderDataGrid(HistorySqlFilter.Filter(_dataCollection, (HistoryAction)Ribbon.ComboBoxFilterAction.SelectedItem, (PersonUser)Ribbon.ComboBoxFilterAgent.SelectedItem, (HistoryParticipatorType)Ribbon.ComboBoxFilterParticipatorType.SelectedItem, Ribbon.DatePickerFilterAvailable.SelectedDate));
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion CommandCollection

        #region CleanUp

        public void CleanUpGarbage()
        {
            // Nothing to do here
        }

        #endregion CleanUp
    }
}
