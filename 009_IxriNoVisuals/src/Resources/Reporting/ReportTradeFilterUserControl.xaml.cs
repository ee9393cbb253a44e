/*
 * Lets the user pick one trade for a report and turns the pick into filter text. The data
 * constructor fills the combo box with trades sorted by name and sets the translated label.
 * ModifyFilter formats the chosen Hashcode into the caller's text. SetData and GetData carry that
 * Hashcode through a saved ReportFilterData's Data1. SetData and Reset marshal through the combo
 * box's Dispatcher, so callers on other threads can use them.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter choosing one trade; {0} of the filter text receives its Hashcode.
    /// </summary>
    public partial class ReportTradeFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// Without InitializeComponent the named controls stay null; use the DataCollection
        /// constructor for a working filter.
        /// </summary>
        public ReportTradeFilterUserControl()
        {
        }

        public ReportTradeFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            // The trades are copied by ToList before sorting, so the shown list does not pick up
            // trades added later.
            ComboBoxTrade.ItemsSource = _dataCollection.Trades.ToList().OrderBy(t => t.Name);
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTrade");
        }

        public Trade Trade { get; set; }

        /// <summary>
        /// Returns an empty string while nothing is selected.
        /// </summary>
        public string ModifyFilter(string input)
        {
            return Trade != null ? string.Format(input, Trade.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // The selection reaches Trade through the two-way SelectedItem binding.
            ComboBoxTrade.Dispatcher.Invoke(() => ComboBoxTrade.SelectedItem = _dataCollection.Trades.FirstOrDefault(t => t.Hashcode == data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // Nothing selected leaves Data1 as it was.
            if (Trade != null) data.Data1 = Trade.Hashcode;
        }

        public void Reset()
        {
            // Trade is set to null directly as well as through the combo box.
            Trade = null;
            ComboBoxTrade.Dispatcher.Invoke(() => ComboBoxTrade.SelectedItem = null);
        }
    }
}
