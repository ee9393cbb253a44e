/*
 * Lets the user pick a warehouse for a report and inserts its Hashcode into a filter template. The
 * constructor copies the data collection's warehouses into Warehouses and shows them in the combo
 * box sorted by name. The selection handler sets Warehouse and GetData stores its Hashcode in
 * Data1. SetData finds the warehouse with that Hashcode again in Warehouses and selects it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Data;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Interaktionslogik für ReportWarehouseFilterUserControl.xaml
    /// </summary>
    public partial class ReportWarehouseFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        public Warehouse Warehouse { get; set; }
        /// <summary>
        /// The unsorted copy that SetData searches; the combo box gets a separate list ordered by
        /// Name.
        /// </summary>
        public List<Warehouse> Warehouses { get; set; }

        public ReportWarehouseFilterUserControl()
        {

        }

        public ReportWarehouseFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();


            this.DataContext = this;

            Warehouses = dataCollection.Warehouse.ToList();
            ComboBoxWarehouses.SetItems(Warehouses.OrderBy(w => w.Name).ToList(), true);
            TextLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormWarehouse");
        }

        public string ModifyFilter(string input)
        {
            if (Warehouse != null)
            {
                // The hashcode is inserted as is, with no quotes added, so any quoting must come
                // from the template; with no warehouse selected, the result is an empty string.
                return string.Format(input, Warehouse.Hashcode);
            }

            return string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            if (!string.IsNullOrEmpty(data.Data1))
            {
                // A stored hashcode that matches no warehouse leaves the current selection
                // unchanged.
                Warehouse warehouse = Warehouses.FirstOrDefault(w => w.Hashcode == data.Data1);

                if (warehouse != null)
                    ComboBoxWarehouses.Dispatcher.Invoke(() => ComboBoxWarehouses.SelectedItem = warehouse);
            }
        }

        public void GetData(ReportFilterData data)
        {
            if (Warehouse != null)
            {
                data.Data1 = Warehouse.Hashcode;
            }
        }

        public void Reset()
        {
            Warehouse = null;
            // Dispatcher.Invoke lets Reset be called from off the UI thread.
            ComboBoxWarehouses.Dispatcher.Invoke(() => ComboBoxWarehouses.SelectedItem = null);
        }

        private void ComboBoxWarehouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An item that is not a Warehouse, or no item at all, sets Warehouse to null; any
                // exception is logged and Warehouse keeps its previous value.
                Warehouse = ComboBoxWarehouses.SelectedItem as Warehouse;
            }
            catch (Exception err)
            {
                err.Log();
            }
        }
    }
}
