/*
 * Lets the user pick a single mail from all mails in the data collection. The wildcard is matched
 * against sender, recipients, copy, subject and body, the rows are sorted by each mail's ToString
 * text, and Save takes the grid's selected row as SelectedObject.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public class MailChooseHandler : GenericObjectChooseHandler
    {
        public MailChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            InitializeDataGrid();
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            List<Mail> lst = _dataCollection.Mails.ToList();

            if (wildcard != null)
                lst = lst.Where(m => wildcard.MatchAny(m.From, m.To, m.Cc, m.Subject, m.Body)).ToList();

            // The sorted sequence is not turned into a list here, so the grid receives the
            // deferred OrderBy query itself.
            DataGrid.ItemsSource = lst.OrderBy(m => m.ToString());
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.MailColumns);
        }

        public Mail SelectedObject { get; set; }
        public override void Save()
        {
            // The as cast yields null when no row is selected.
            SelectedObject = DataGrid.SelectedItem as Mail;
        }
    }
}
