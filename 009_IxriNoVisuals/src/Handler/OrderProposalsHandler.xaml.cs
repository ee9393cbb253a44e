/*
 * Shows a window listing order proposals for the articles passed in, and turns the rows the user
 * selects into order processes. The constructor runs Initialize, which loads the XAML, translates
 * texts, wires the order and cancel commands, builds the grid columns and row highlighting, and
 * then fills the grid from ArticleController.GetOrderProposals. The proposal list belongs to the
 * window and serves as the grid's item source on every refresh. The order command is enabled only
 * while at least one row is selected and the current user holds the PROCESS/CREATE right; a
 * successful run creates the orders and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class OrderProposalsHandler : Window
    {
        private DataCollection _dataCollection;
        private List<ArticleSummary> _selectedArticles;
        /// <summary>
        /// The same list instance is kept for the window's lifetime; RefreshOrderProposals clears
        /// and refills it rather than replacing it.
        /// </summary>
        private List<OrderProposal> _orderProposals;
        /// <summary>
        /// Bound to OrderButton in HandleCommandBindings; CanCreateOrder decides whether it is
        /// enabled.
        /// </summary>
        public RoutedCommand CommandOrder = new RoutedCommand();
        /// <summary>
        /// Raised both by CancelButton and by the Escape key gesture.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Dialog for creating orders from order proposals.
        /// </summary>
        /// <param name="dataCollection">Data collection</param>
        /// <param name="selectedArticles">Selected articles</param>
        public OrderProposalsHandler(DataCollection dataCollection, List<ArticleSummary> selectedArticles)
        {
            Initialize(dataCollection, selectedArticles);
        }

        private void Initialize(DataCollection dataCollection, List<ArticleSummary> selectedArticles)
        {
            // InitializeComponent has to come first, because the later steps use the named
            // controls such as DataGridOrderProposals and the buttons.
            InitializeComponent();
            // The fields are assigned before Translate and InitializeDataGridColumns, since both
            // read _dataCollection.
            _dataCollection = dataCollection;
            _selectedArticles = selectedArticles;
            _orderProposals = new List<OrderProposal>();
            Translate();
            HandleCommandBindings();
            InitializeDataGridColumns();
            // Data is loaded last, once the columns and row style are in place.
            RefreshOrderProposals();
        }

        private void InitializeDataGridColumns()
        {
            // Starts from an empty column set so that only the configured OrderProposalColumns are
            // rendered.
            DataGridOrderProposals.Columns.Clear();
            // The new style is based on the shared DataGridRowStyle resource, so its setters still
            // apply and only the triggers below are added.
            var dataGridRowStyle = new Style(typeof(DataGridRow), FindResource("DataGridRowStyle") as Style);
            // A row whose proposal has HighlightRowUnderMin true gets one fixed background;
            // HighlightRowOverMax gives a second one.
            var rowBelowMinimum = new DataTrigger();
            rowBelowMinimum.Value = true;
            rowBelowMinimum.Binding = new Binding("HighlightRowUnderMin");
            rowBelowMinimum.Setters.Add(new Setter(BackgroundProperty, new BrushConverter().ConvertFrom("#FA9B9D") as System.Windows.Media.SolidColorBrush));
            var rowOverMaximum = new DataTrigger();
            rowOverMaximum.Value = true;
            rowOverMaximum.Binding = new Binding("HighlightRowOverMax");
            rowOverMaximum.Setters.Add(new Setter(BackgroundProperty, new BrushConverter().ConvertFrom("#96E39B") as System.Windows.Media.SolidColorBrush));
            // WPF lets the later trigger win on a conflict, so a row with both flags true shows
            // the over-maximum background.
            dataGridRowStyle.Triggers.Add(rowBelowMinimum);
            dataGridRowStyle.Triggers.Add(rowOverMaximum);
            DataGridOrderProposals.RowStyle = dataGridRowStyle;
            DataGridControls.RenderDataGridColumns(DataGridOrderProposals, _dataCollection.Configuration.OrderProposalColumns, true, 0);
        }

        private void Translate()
        {
            // The culture is set up before any text is looked up through the translator.
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "OrderProposals");
            controlTranslator.TranslateTextBlock(TextBlockHeadline, "OrderProposals");
            controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound", null);
            ImageInfoNotice.ToolTip = controlTranslator.TranslateCode("InfoNoticeOrderProposal");
            controlTranslator.TranslateButton(OrderButton, "ButtonOrder");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
        }

        private void RefreshOrderProposals()
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            _orderProposals.Clear();
            _orderProposals.AddRange(ArticleController.GetOrderProposals(_dataCollection, _selectedArticles));
            // The same list instance is reassigned, so ItemsSource is cleared first to force the
            // grid to rebind, and Items.Refresh then re-reads the rows.
            DataGridOrderProposals.ItemsSource = null;
            DataGridOrderProposals.ItemsSource = _orderProposals;
            DataGridOrderProposals.Items.Refresh();
            SplashScreenFactory.StopSplashScreen();
        }

        private void CreateOrder()
        {
            // With no selection nothing is created; CanCreateOrder normally keeps the command
            // disabled in that case.
            if (DataGridOrderProposals.SelectedItems.Count > 0)
            {
                List<OrderProposal> orderProposals = DataGridOrderProposals.SelectedItems.Cast<OrderProposal>().ToList();
                List<ArticleSummary> articleSummaries = orderProposals.Select(p => p.Summary).ToList();
                // Default supplies are chosen for each selected summary, and
                // SetChargedAmountForSupplies then sets their quantities from the matching
                // proposals.
                List<SelectionHelper<Supply, Position>> suppliesToOrder = ArticleController.SelectDefaultSupplies(_dataCollection, articleSummaries);
                ArticleController.SetChargedAmountForSupplies(suppliesToOrder, orderProposals);
                // Supplies left with a quantity of zero or less are dropped. For example, three
                // selected rows where one ends at 0 pass on only two supplies.
                suppliesToOrder = suppliesToOrder.Where(s => s.SelectedQuantity > 0).ToList();
                // Orders are created for the client stored under the configured default client
                // hash code.
                Client client = _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode];
                // Builds processes of the Order variation from the filtered supplies, with empty
                // lists of article instances and working days; the remaining flags and nulls are
                // fixed arguments.
                ProcessController.CreateProcessesFromSupplies(_dataCollection, client, suppliesToOrder, ProcessVariation.Order, new List<ArticleInstance>(), new List<WorkingDay>(), true, false, null, null, null, null, false, null, null, false, false, null);
            }
        }

        private void HandleCommandBindings()
        {
            // The order command runs ButtonSave_Click, and WPF asks CanCreateOrder whenever it
            // requeries the command's state.
            CommandBinding commandBindingSave = new CommandBinding(CommandOrder, ButtonSave_Click, CanCreateOrder);
            CommandBindings.Add(commandBindingSave);
            OrderButton.Command = CommandOrder;
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            CancelButton.Command = CommandCancel;
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanCreateOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both conditions must hold. For example, a user with rows selected but without the
            // PROCESS/CREATE right sees the order button disabled.
            e.CanExecute = DataGridOrderProposals.SelectedItems.Count > 0
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE");
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a successful order closes the dialog. If an exception is thrown, the dialog
                // stays open, the loading indicator is stopped and the error message is shown.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                CreateOrder();
                SplashScreenFactory.StopSplashScreen();
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
                SplashScreenFactory.StopSplashScreen();
                PopupControls.ErrorDialogue(this, _dataCollection.Configuration, exception.Message);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                // Errors while closing are only logged, and the user gets no message.
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window has loaded, any splash screen still showing is stopped and this
                // window is brought to the front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                // Returning activation to the owner brings the calling window back to the front
                // after this dialog closes; a window without an owner skips this step.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
