/*
 * Wraps an exchange-rate editor so it can be shown for a process and locked read-only. Initialize
 * hands the owner window and data collection to the inner ExchangeRateUserControl, AugmentForm
 * points it at a process and refreshes its labels and grid, and IsReadOnly disables it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerExchangeRatesUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerExchangeRatesUserControl : UserControl, IReadOnlyUserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private bool _isReadOnly;

        public ProcessHandlerExchangeRatesUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            ExchangeRateUserControl.Initialize(owner, dataCollection);
        }

        /// <summary>
        /// Sets the process before translating and re-rendering, so the grid is drawn from the new
        /// process's data.
        /// </summary>
        public void AugmentForm(Process process)
        {
            ExchangeRateUserControl.Process = process;
            ExchangeRateUserControl.TranslateControls();
            ExchangeRateUserControl.ReRenderDataGrid();
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set { ExchangeRateUserControl.IsEnabled = !value; _isReadOnly = value; }
        }
    }
}
