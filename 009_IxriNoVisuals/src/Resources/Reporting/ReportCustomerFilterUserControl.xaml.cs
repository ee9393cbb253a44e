/*
 * Lets the user pick one customer for a report through an embedded person chooser and turns the
 * pick into filter text. The constructor sets up the chooser for customer persons under the
 * "FormCustomer" label. Customer reads the chooser's current selection, so this control keeps no
 * selection state of its own. ModifyFilter, GetData and SetData all use the person's Hashcode, and
 * SetData turns a stored Data1 back into a person through the data collection.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter choosing one customer through the person choose control; {0} of the filter
    /// text receives the person's Hashcode.
    /// </summary>
    public partial class ReportCustomerFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public ReportCustomerFilterUserControl()
        {
        }

        public ReportCustomerFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            CustomerChooseUserControl.Initialize(dataCollection, "FormCustomer", PersonType.CUSTOMER, null);
        }

        /// <summary>
        /// Reads through to the chooser on every access, so it always matches what the chooser
        /// shows.
        /// </summary>
        public Person Customer => CustomerChooseUserControl.SelectedItem;

        /// <summary>
        /// Returns an empty string while no person is chosen.
        /// </summary>
        public string ModifyFilter(string input)
        {
            return Customer != null ? string.Format(input, Customer.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            CustomerChooseUserControl.Dispatcher.Invoke(() => CustomerChooseUserControl.SelectedItem = _dataCollection.GetPersonCustomer(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // With no customer chosen, Data1 keeps its earlier value rather than being cleared.
            if (Customer != null) data.Data1 = Customer.Hashcode;
        }

        public void Reset()
        {
            // Clearing the chooser is enough, because Customer reads its value from the chooser.
            CustomerChooseUserControl.Dispatcher.Invoke(() => CustomerChooseUserControl.SelectedItem = null);
        }
    }
}
