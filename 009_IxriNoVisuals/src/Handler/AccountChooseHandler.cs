/*
 * Lists the accounts of a DataCollection in a grid with configured columns, lets the user narrow
 * them by a wildcard and pick one, which Save stores in SelectedObject.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Linq;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Window for searching accounts and selecting one.
    /// </summary>
    public class AccountChooseHandler : GenericObjectChooseHandler
    {
        #region constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public AccountChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            // Columns are built before Filter, so the first binding already uses the configured
            // columns; Filter() without an argument shows every account.
            InitializeDataGrid();
            WindowStyle = WindowStyle.ToolWindow;
            Filter();
        }

        #endregion


        #region public methods

        public override void Filter(Wildcard wildcard = null)
        {
            if (wildcard == null)
            {
                // Without a wildcard the grid is bound to the account collection itself rather
                // than a copy.
                DataGrid.ItemsSource = _dataCollection.Accounts;
               
            }
            else
            {
                // With a wildcard the grid gets a snapshot list of the accounts whose name, number
                // or tax text match; a missing Tax is passed as null.
                DataGrid.ItemsSource = _dataCollection.Accounts
                    .Where(a => wildcard.MatchAny(a.Name, a.Number, a.Tax?.ToString()))
                    .ToList();
            }
           
        }

        /// <summary>
        /// Initialization of DataGridColumns.
        /// </summary>
        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.AccountColumns);
        }

        /// <summary>
        /// Selected object
        /// </summary>
        public Account SelectedObject { get; set; }

        /// <summary>
        /// Saving takes over the selected account.
        /// </summary>
        public override void Save()
        {
            // Null when nothing is selected or the selected row is not an Account.
            SelectedObject = DataGrid.SelectedItem as Account;
        }

        #endregion
    }
}
