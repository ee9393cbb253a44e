using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using OfficeOpenXml;
using System;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public static class ExcelDataController
    {
        /// <summary>
        /// Schreibt eine Datentabelle.
        /// </summary>
        /// <param name="source">zu schreibende Datentabelle</param>
        /// <param name="target">Zieltabelle</param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public static void WriteTableToPackage(DataTable source, ExcelPackage target, int offsetX, int offsetY)
        {
            //Wir schreiben aktuell nur in das erste Worksheet, alle anderen liefern verwirrende Resultate!
            var worksheet = target.Workbook.Worksheets.First<ExcelWorksheet>();

            // The rows are inserted below offsetY with offsetY as the style source, so the copied
            // rows take on the template row's formatting.
            FreeSpaceInTable(worksheet, true, false, offsetX, offsetY, source.Columns.Count, source.Rows.Count);

            int x, y;
            x = y = 0;
            foreach (DataRow row in source.Rows)
            {
                // Every source cell must be a DataCell; a null cell would fail on cell.Value.
                foreach (DataCell cell in row.ItemArray)
                {
                    decimal d;
                    //Price Values or numbers should be written as numbers
                    if (decimal.TryParse(cell.Value?.ToString(), out d)) 
                    {
                        worksheet.Cells[offsetY + y, x + offsetX].Value = d;
                    }
                    else
                    {
                        DateTime date;
                        //Date Values should be written as Dates in the dd.mm.yyyy notation
                        if (DateTime.TryParse(cell.Value?.ToString(), out date))
                        {
                            // The date format comes from the global configuration, not from the
                            // template cell.
                            worksheet.Cells[offsetY + y, x + offsetX].Style.Numberformat.Format = DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat;
                            worksheet.Cells[offsetY + y, x + offsetX].Value = date;
                        }
                        else
                        {
                            worksheet.Cells[offsetY + y, x + offsetX].Value = cell.Value;
                        }
                    }
                    ++x;
                }
                x = 0;
                ++y;
            }
        }

        public static void FreeSpaceInTable(ExcelWorksheet target, bool createRows, bool createColumns, int posX, int posY, int sizeX, int sizeY)
        {
            // Freie Spalten einfügen
            if (createColumns)
            {
                // Inserts sizeX - 1 columns after posX so the block fills sizeX columns including
                // posX. A size of 0 or 1 gives a count of 0 or -1.
                target.InsertColumn(posX + 1, sizeX - 1, posX);
            }
            
            // Freie Zeilen einfügen
            if (createRows && sizeY > 1)
            {
                // Example: posY 6 and sizeY 4 insert 3 rows at 7, copying the style of row 6.
                target.InsertRow(posY + 1, sizeY - 1, posY);
            }
        }
    }
}
