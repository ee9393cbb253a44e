/*
 * Shows one customer's price history for one article summary in a read-only window. The
 * constructor calls Initialize, which stores the customer and article, renders and translates the
 * grid and labels, loads the rows, and shows the average discounted single price. It then binds
 * the close command to the close button and to Escape. GetHistory reads the rows from a stored
 * procedure and resolves each row's process from the in-memory process collection of the current
 * DataCollection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using static IxriNo.DataWarehouse.Controller.ExceptionLog;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CustomerArticlePriceHistoryHandler.xaml
    /// </summary>
    public partial class CustomerArticlePriceHistoryHandler : Window
    {

        /// <summary>
        /// InitializeComponent must run first because Initialize and HandleCommandBindings use the
        /// named controls it creates.
        /// </summary>
        public CustomerArticlePriceHistoryHandler(Person customer, ArticleSummary summary)
        {
            InitializeComponent();

            Initialize(customer, summary);
            HandleCommandBindings();
        }

        #region fields

        private Person _customer;
        private ArticleSummary _article;
        private List<ViewModelCustomerArticlePriceHistory> _viewModels;

        #endregion fields

        #region commands

        private RoutedCommand CommandClose = new RoutedCommand();

        #endregion commands

        #region methods

        /// <summary>
        /// The fields are assigned before GetHistory because it passes their hashcodes to the
        /// stored procedure. The grid columns are rendered before the items are bound.
        /// </summary>
        private void Initialize(Person customer, ArticleSummary summary)
        {
            _customer = customer;
            _article = summary;

            InitializeDataGrid();
            TranslateControls();

            _viewModels = GetHistory();
            // ItemsSource is cleared before the new list is assigned, so the grid drops any
            // earlier source before it binds to the fresh list.
            DataGridPriceHistory.ItemsSource = null;
            DataGridPriceHistory.ItemsSource = _viewModels;
            LabelArticleNameValue.Content = summary.ToString();
            LabelCustomerNameValue.Content = customer.ToString();

            // Enumerable.Average throws on an empty sequence, so with no rows the label keeps its
            // XAML content. Discount is a percentage. For example, price 10 with discount 20 gives
            // 10 × 0.8 = 8, and rows of 8 and 12 give 10, shown with two decimals.
            if (_viewModels.Count > 0 )
            {
                LabelAverageSinglePriceValue.Content =
               _viewModels.Average(v => (v.SinglePrice * (1 - v.Discount / 100)) ).ToString("N2");
            }
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingClose = new CommandBinding(CommandClose, ButtonClose_Click);

            this.CommandBindings.Add(commandBindingClose);
            ButtonClose.Command = CommandClose;
            // Escape raises the same command as the close button, so both paths end in
            // ButtonClose_Click.
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandClose);
        }

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(DataCollection.CurrentInstance);
            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            controlTranslator.TranslateWindow(this, nameof(CustomerArticlePriceHistoryHandler) + "Title");
            controlTranslator.TranslateLabel(LabelCustomerName, "FormCustomer");
            controlTranslator.TranslateLabel(LabelArticleName, "FormArticle");
            controlTranslator.TranslateLabel(LabelAverageSinglePrice, "FormAverageSinglePriceDiscounted");

            ButtonClose.Text = controlTranslator.TranslateCode("ButtonClose");
        }

        private void InitializeDataGrid()
        {
            // The existing columns are cleared before rendering, so a repeated call cannot
            // duplicate them. The sort path "Process.Date" needs each row's Process to expose
            // Date, and Descending puts the newest process first.
            DataGridPriceHistory.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPriceHistory,
                DataCollection.CurrentInstance.Configuration.CustomerArticlePriceHistoryColumns, true);
            DataGridFactory.SortDataGrid(DataGridPriceHistory, "Process.Date", ListSortDirection.Descending);
        }

        private List<ViewModelCustomerArticlePriceHistory> GetHistory()
        {
            List<ViewModelCustomerArticlePriceHistory> result = new List<ViewModelCustomerArticlePriceHistory>();
            var database = DataCollection.CurrentInstance.Client;

            // The customer and article hashcodes are the only procedure parameters, so every row
            // returned belongs to that pair.
            using (IDbCommand cmd = database.CreateStoredProcCommand("PUBLIC_PERSON_GET_ARTICLE_PRICE_HISTORY"))
            {
                cmd.Parameters.Add(database.CreateParameter("@customerHashcode", _customer.Hashcode));
                cmd.Parameters.Add(database.CreateParameter("@articleSummaryHashcode", _article.Hashcode));

                // The using statement wraps the whole loop, so the reader is disposed after the
                // last row and before the command.
                using (IDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    ViewModelCustomerArticlePriceHistory viewModel = new ViewModelCustomerArticlePriceHistory();
                    string processHashcode = reader.ToString("ProcessHashcode");

                    // The process is looked up by the row's hashcode in the collection that is
                    // already loaded, not read from the result set.
                    viewModel.Process = DataCollection.CurrentInstance.Processes[processHashcode];
                    viewModel.SinglePrice = reader.ToDecimal("SinglePrice");
                    viewModel.ChargedAmount = reader.ToDecimal("ChargedAmount");
                    viewModel.Discount = reader.ToDecimal("Discount");
                    viewModel.TotalNetIncomeValue = reader.ToDecimal("TotalNetIncomeValue");
                    viewModel.TotalPrecalculated = reader.ToDecimal("TotalPrecalculated");

                    string taxName = reader.ToString("TaxName");
                    decimal taxValue = reader.ToDecimal("TaxValue");

                    // Each row gets its own Tax object, built only from the returned name and
                    // value.
                    viewModel.Tax = new Tax();
                    viewModel.Tax.Name = taxName;
                    viewModel.Tax.Value = taxValue;
                    result.Add(viewModel);
                }
            }

            return result;
        }
        #endregion methods

        /// <summary>
        /// Each property name serves as a binding path for the configured columns and for the sort
        /// path, so renaming one breaks those paths.
        /// </summary>
        public class ViewModelCustomerArticlePriceHistory
        {
            public Process Process { get; set; }
            public decimal SinglePrice { get; set; }
            public decimal ChargedAmount { get; set; }
            public decimal Discount { get; set; }
            public decimal TotalNetIncomeValue { get; set; }
            public Tax Tax { get; set; }
            public decimal TotalPrecalculated { get; set; }
            public decimal PurchasingPriceNormalized { get; set; }
        }

        /// <summary>
        /// Handles both the button and Escape. A failure while closing is logged and not rethrown.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }
    }
}
