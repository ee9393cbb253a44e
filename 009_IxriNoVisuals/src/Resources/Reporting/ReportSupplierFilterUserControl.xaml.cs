/*
 * Lets the user pick one supplier for a report through an embedded person chooser and turns the
 * pick into filter text. The constructor sets up the chooser for supplier persons under the
 * "FormSupplier" label. Supplier reads the chooser's current selection, so this control holds no
 * selection of its own. ModifyFilter, GetData and SetData all work with the person's Hashcode, and
 * SetData resolves a stored Data1 back to a supplier through the data collection.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter choosing one supplier through the person choose control; {0} of the filter
    /// text receives the person's Hashcode.
    /// </summary>
    public partial class ReportSupplierFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public ReportSupplierFilterUserControl()
        {
        }

        public ReportSupplierFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            SupplierChooseUserControl.Initialize(dataCollection, "FormSupplier", PersonType.SUPPLIER, null);
        }

        /// <summary>
        /// Reads from the chooser on each access, so it cannot drift from what is shown.
        /// </summary>
        public Person Supplier => SupplierChooseUserControl.SelectedItem;

        /// <summary>
        /// Returns an empty string while no person is chosen.
        /// </summary>
        public string ModifyFilter(string input)
        {
            return Supplier != null ? string.Format(input, Supplier.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            SupplierChooseUserControl.Dispatcher.Invoke(() => SupplierChooseUserControl.SelectedItem = _dataCollection.GetPersonSupplier(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // With no supplier chosen, Data1 keeps its earlier value.
            if (Supplier != null) data.Data1 = Supplier.Hashcode;
        }

        public void Reset()
        {
            // Clearing the chooser also clears Supplier, since Supplier reads from it.
            SupplierChooseUserControl.Dispatcher.Invoke(() => SupplierChooseUserControl.SelectedItem = null);
        }
    }
}
