/*
 * Lets the user pick one client from a data grid. The constructor builds the columns, takes the
 * given clients or else all clients from the data collection, then fills the grid. Filter keeps
 * clients whose fields match the wildcard and sorts them by company. Save records the grid's
 * current row.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
  public class ClientChooseHandler : GenericObjectChooseHandler
  {
    public List<Client> Clients { get; set; }

    public ClientChooseHandler(DataCollection dataCollection, List<Client> clients = null) : base(dataCollection)
    {
      // Columns are rebuilt before Filter sets ItemsSource.
      InitializeDataGrid();

      Clients = clients;

      if (clients == null)
      {
        Clients = _dataCollection.Clients.ToList();
      }

      Filter();
    }

    public override void Filter(IxriNo.DataWarehouse.Controller.Wildcard wildcard = null)
    {
      var list = Clients.ToList();

      if (wildcard != null)
      {
        // A client without a country passes null instead of its translated name.
        list = list.Where(c => wildcard.MatchAny(c.Company, c.Name2, c.City, c.Street, c.ZipCode, c.AddressAddition, c.AddressAddition2, c.AddressAddition3, c.Email, c.Fax, c.Mobile, c.Tel, c.Tel2, c.WebAddress, c.RegisterId, c.VAT, c.BankBIC, c.BankIBAN, c.BankSEPAIdentifier, c.Country?.NameTranslated)).ToList();
      }

      DataGrid.ItemsSource = list.OrderBy(c => c.Company).ToList();
    }

    public override void InitializeDataGrid()
    {
      DataGrid.Columns.Clear();
      DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ClientColumns, true, 0);
    }

    public Client SelectedClient { get; set; }

    public override void Save()
    {
      // With no selection, SelectedClient becomes null.
      SelectedClient = DataGrid.SelectedItem as Client;
    }
  }
}
