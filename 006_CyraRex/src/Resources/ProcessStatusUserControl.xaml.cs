/*
 * Lists the delivery status of each article position in the process family around a given process,
 * and highlights rows by a flag that depends on the process type. Initialize must be called first
 * because it, not the constructor, runs InitializeComponent; it then translates the headline.
 * AugmentForm stores the process, picks the column set and row highlight style by process type,
 * and fills the grid, while Refresh swaps the process and only refills. Filling first loads all
 * processes that share the root process hashcode into the data collection, then builds the status
 * helpers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using IxriNo.DataWarehouse.Models;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using IxriNo.DataWarehouse.Models.Enum;

namespace CyraRex.Resources
{
    public partial class ProcessStatusUserControl : UserControl, IComponentConnector
    {
        #region Members

        private DataCollection _dataCollection;
        private Process _targetProcess;
        /// <summary>
        /// Helpers currently bound to the grid, already narrowed to typed, non-helper positions.
        /// </summary>
        private List<ArticleDeliveryStatusHelper> _articleStatusList;
        private Window _owner;

        public List<Position> CountedPositions { get; private set; }
        public bool Saved { get; private set; }
        public bool EnforceFullDelivery { get; set; }
        public bool FullyDelivered { get; set; }
        public bool IsReadOnly { get; set; }

        #endregion Members

        #region Constructors

        /// <summary>
        /// The XAML content is not loaded here; the controls only exist after Initialize has run.
        /// </summary>
        public ProcessStatusUserControl()
        {
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            InitializeComponent();
            _owner = owner;
            _dataCollection = dataCollection;
            TranslateControls();
        }

        public void AugmentForm(Process targetProcess)
        {
            _targetProcess = targetProcess;
            InitializeDataGrid(targetProcess.ProcessType, targetProcess.ProcessVariation);
        }
        #endregion Constructors

        #region Methods

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var handler = ControlTranslator.Instance(_dataCollection);
            handler.TranslateLabel(Headline, "ProcessStatusPositions");
        }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
        }

        private void InitializeDataGrid(ProcessType processType, ProcessVariation processVariation)
        {
            DataGridArticles.Columns.Clear();

            var condition = string.Empty;
            List<GridColumnRepresentative> gridColumns = null;
            // Rental, installation, manufacturing and selling processes, plus service
            // confirmations, highlight on HighlightRow and use ProcessStatusColumns.
            if (processType == ProcessType.RentalProcess 
                || processType == ProcessType.InstallationProcess 
                || processType == ProcessType.ManufacturingProcess 
                || processType == ProcessType.SellingProcess 
                || (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.Confirmation))
            {
                condition = "HighlightRow";
                gridColumns = _dataCollection.Configuration.ProcessStatusColumns;
            }
            else if (processType == ProcessType.CharterProcess 
                     || processType == ProcessType.PurchaseProcess 
                     || (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.Order))
            {
                condition = "HighlightRowOrder";
                gridColumns = _dataCollection.Configuration.SupplierProcessStatusColumns;
            }

            DataGridArticles.ItemContainerStyle = null;
            // Derives a row style from the ListViewRowStyle resource and adds a trigger that
            // paints a fixed background whenever the chosen boolean property of the row item is
            // true; FindResource throws if the resource is missing.
            var listViewRow = new Style(typeof(ListViewItem), (Style)FindResource("ListViewRowStyle"));
            var trigger = new DataTrigger();
            trigger.Value = true;
            trigger.Binding = new Binding(condition);
            trigger.Setters.Add(new Setter(BackgroundProperty, new BrushConverter().ConvertFrom("#FA9B9D")));

            listViewRow.Triggers.Add(trigger);
            DataGridArticles.ItemContainerStyle = listViewRow;

            // Columns are rendered after the row style is set, and then the rows are filled.
            DataGridControls.RenderDataGridColumns(DataGridArticles, gridColumns, true, 0);
            FillDataGrid();
        }

        public void Refresh(Process targetProcess)
        {
            _targetProcess = targetProcess;
            FillDataGrid();
        }

        private void FillDataGrid()
        {
            // Detaches the old list before the processes are reloaded and the helpers rebuilt.
            DataGridArticles.ItemsSource = null;
            // A null root hashcode becomes an empty string, and single quotes are doubled so the
            // value stays inside the quoted literal of the filter clause.
            var rootProcessHashcode = (_targetProcess.RootProcessHashcode ?? string.Empty).Replace("'", "''");
            _dataCollection.AppendProcesses(
                $" `RootProcessHashcode`='{rootProcessHashcode}'");

            // Builds the status helpers for the root process family of the target process, with
            // all three flags passed as true.
            _articleStatusList = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(
                _dataCollection, _targetProcess, true, true, true);
            // Drops entries that have no position or no position type, as well as helper
            // positions, so only real article lines are shown.
            _articleStatusList = _articleStatusList.Where(adsh =>
                adsh.Position != null && adsh.Position.PositionType != null && !adsh.Position.IsHelperPosition).ToList();

            DataGridArticles.ItemsSource = _articleStatusList;
        }

        #endregion Methods
    }
}
