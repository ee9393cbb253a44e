/*
 * Lists clients in a combo box as one report filter value and puts the selected client's Hashcode
 * into a filter text. Selection, the stored Data1 and Reset all go through the Client property,
 * which the combo box updates through its binding.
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
    /// Report filter choosing one client; {0} of the filter text receives its Hashcode.
    /// </summary>
    public partial class ReportClientFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public ReportClientFilterUserControl()
        {
        }

        public ReportClientFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            // Clients are copied with ToList, then ordered lazily by their ToString text.
            ComboBoxClient.ItemsSource = _dataCollection.Clients.ToList().OrderBy(c => c.ToString());
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormClient");
        }

        public Client Client { get; set; }

        /// <summary>
        /// Returns an empty string while nothing is selected.
        /// </summary>
        public string ModifyFilter(string input)
        {
            return Client != null ? string.Format(input, Client.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // The selection reaches Client through the two-way SelectedItem binding.
            ComboBoxClient.Dispatcher.Invoke(() => ComboBoxClient.SelectedItem = _dataCollection.Clients.FirstOrDefault(c => c.Hashcode == data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // With nothing selected, the stored Data1 stays unchanged.
            if (Client != null) data.Data1 = Client.Hashcode;
        }

        public void Reset()
        {
            Client = null;
            ComboBoxClient.Dispatcher.Invoke(() => ComboBoxClient.SelectedItem = null);
        }
    }
}
