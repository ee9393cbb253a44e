/*
 * Lets the user pick a debtor from the master-account customers, shown in a grid whose columns
 * come from the configured debtor column set. Text in the search box narrows the list to persons
 * whose account number or company-and-name text matches the wildcard. Save takes the grid's
 * selected row as the chosen person.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Linq;

namespace IxriNo.Visuals.Handler;

public class DebtorNumberChooseHandler : GenericObjectChooseHandler
{
  public Person SelectedObject { get; set; }

  public DebtorNumberChooseHandler(DataCollection dataCollection) : base(dataCollection)
  {
    _dataCollection = dataCollection;
    InitializeDataGrid();
    Filter();
  }

  public override void Filter(Wildcard wildcard = null)
  {
    var filteredPersons = _dataCollection.PersonCustomer.Where((c) => c.IsMasterAccount).ToList();
    if (!string.IsNullOrEmpty(TextBoxFilterSearchMaterial.Text))
    {
      filteredPersons = filteredPersons
        .Where((i) => wildcard.MatchAny(i.AccountNumber, i.CompanyFirstnameLastname))
        .ToList();
    }

    DataGrid.ItemsSource = filteredPersons;
  }

  public override void InitializeDataGrid()
  {
    DataGrid.Columns.Clear();
    DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DebtorColumns);
  }

  public override void Save()
  {
    // This is null when nothing is selected or the selected row is not a Person.
    SelectedObject = DataGrid.SelectedItem as Person;
  }
}
