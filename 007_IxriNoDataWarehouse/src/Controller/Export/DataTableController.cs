using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public static class DataTableController
    {
        /// <summary>
        /// Liefert eine Tabelle mit den relevanten Objekten aus exportables.
        /// </summary>
        /// <param name="exportables"></param>
        /// <param name="templateColumns"></param>
        /// <param name="createHeader">Wenn true wird in die erste Zeile ein Header mit den Spaltennamen eingefügt</param>
        /// <returns></returns>
        public static DataTable CreateDataTableFromExportables(IEnumerable<object> exportables, IEnumerable<TemplateColumn> templateColumns, bool createHeader = true)
        {
            DataTable dataTable = new DataTable();

            // The query is lazy, so it is evaluated again for each of the three loops below; the
            // column order is the order of templateColumns.
            IEnumerable<Property> exportableProperties = templateColumns
                .Select((TemplateColumn tc) => { return tc.ExportableProperty; });

            //Create Columns
            foreach (var prop in exportableProperties)
            {
                DataColumn ds = new DataColumn();
                ds.DataType = typeof(DataCell);
                // The column name is the property name, so two template columns with the same
                // property would collide when the column is added.
                ds.ColumnName = prop.PropertyName;
                dataTable.Columns.Add(ds);
            }

            if (createHeader)
            {
                //Add Header Row
                DataRow dsr = dataTable.NewRow();

                //Add header Column
                foreach (var prop in exportableProperties)
                {
                    // The header cell holds the translated name, while the column itself is keyed
                    // by the property name.
                    dsr.SetField<DataCell>(prop.PropertyName, new DataCell(prop.TranslatedName));
                }
                dataTable.Rows.Add(dsr);
            }

            //Add Data
            foreach (var exportable in exportables)
            {
                //Each exportable is in a row
                DataRow dsr = dataTable.NewRow();

                //Add Values
                foreach (var prop in exportableProperties)
                {
                    dsr.SetField<DataCell>(prop.PropertyName, CreateDataCell(exportable, prop.PropertyName));
                }

                dataTable.Rows.Add(dsr);
            }

            return dataTable;
        }

        private static DataCell CreateDataCell(object exportable, string propertyName)
        {
            DataCell dataCell = new DataCell();

            //Wenn das Exportable vom IExportable-Typ ist, dann auf diese Art die Property auslesen, anderfalls das Selbstgedrehte verwenden.
            if (exportable is IExportable)
            {
                dataCell.Value = (exportable as IExportable).GetProperty(propertyName);
            }
            else
            {
                dataCell.Value = exportable.GetPropertyByPath(propertyName);
            }
            return dataCell;
        }

        /// <summary>
        /// Copies source into target starting at column offsetX and row offsetY. New rows are
        /// inserted at offsetY, so template rows from there on move down instead of being
        /// overwritten.
        /// </summary>
        public static void WriteTableToTable(DataTable source, DataTable target, int offsetX, int offsetY)
        {
            // Only rows are made room for; target must already have at least offsetX plus
            // source.Columns.Count columns.
            FreeSpaceInTable(target, true, false, offsetX, offsetY, source.Columns.Count, source.Rows.Count);

            int x, y;
            x = y = 0;
            foreach (DataRow row in source.Rows)
            {
                foreach (var cell in row.ItemArray)
                {
                    // Cells are cast straight to DataCell, so every source column must hold
                    // DataCell or null.
                    target.Rows[offsetY + y].SetField<DataCell>(x + offsetX, (DataCell)cell);
                    ++x;
                }
                x = 0;
                ++y;
            }
        }

        public static void FreeSpaceInTable(DataTable target, bool createRows, bool createColumns, int posX, int posY, int sizeX, int sizeY)
        {
            // Spalten im Datenbereich erzeugen.
            if (createColumns)
            {
                //Anzahl der zu erzeugenden Spalten
                int cols = sizeX + posX - target.Columns.Count;

                //Sind nicht genug Spalten vorhanden, um die Position zu erreichen, wird der Bereich auch auf diese 'geweitet'
                if (target.Columns.Count < posX)
                {
                    int emptyCols = posX - target.Columns.Count;
                    // Uses <=, so one more column than the gap is added. Example: 2 columns and
                    // posX 5 adds 4.
                    for (int i = 0; i <= emptyCols; i++)
                    {
                        DataColumn ds = new DataColumn();
                        ds.DataType = typeof(DataCell);

                        target.Columns.Add(ds);
                    }
                }

                //Spalten erstellen
                for (int i = 0; i < cols; i++)
                {
                    DataColumn ds = new DataColumn();
                    ds.DataType = typeof(DataCell);

                    target.Columns.Add(ds);
                }
            }

            // Passende Zeilen ab posY einfügen, bestehende Zeilen rücken nach unten.
            if (createRows)
            {
                // Anzahl der zu erzeugenden Zeilen berechnen
                int rows = sizeY + System.Math.Max(0, posY - target.Rows.Count);
                for (int i = 0; i < rows; i++)
                {
                    // und einfügen.
                    DataRow dataRow = target.NewRow();
                    target.Rows.InsertAt(dataRow, posY + i);
                }
            }
        }
    }
}
