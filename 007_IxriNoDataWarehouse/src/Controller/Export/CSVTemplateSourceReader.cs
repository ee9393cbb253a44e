using CsvHelper;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;
using System.IO;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class CSVTemplateSourceReader : TemplateSourceReaderBase, ITemplateSourceReader
    {
        /// <summary>
        /// The file extension of supported incoming files with slashes removed.
        /// </summary>
        public string InputFileExtension { get { return "csv"; } }

        /// <summary>
        /// This method is the entry point for texts or document to be provided in the output document.
        /// </summary>
        public void ReadSourceFile()
        {
            // Create the CSV reader.
            CsvParser parser = new CsvParser(new StreamReader(SourceFilePath, Encoding.Default), System.Globalization.CultureInfo.CurrentCulture);

            // Setting the delimiter.
            parser.Configuration.Delimiter = @",";

            // Parse the CSV file.
            string[] row;
            // Read returns null at the end of the file.
            while ((row = parser.Read()) != null)
            {
                // First line is the column values.
                if (Data == null)
                {
                    // The column count is taken from the first row; a later row with more cells
                    // than that would fail in AddRow.
                    Data = new DataTable();
                    CreateColumns(Data, row);
                }

                // The first row is added as data too, so template header lines stay in the table.
                AddRow(Data, row);
            }
        }

        private void AddRow(DataTable table, string[] cells)
        {
            var rw = table.NewRow();

            //Add Values
            for (int i = 0; i < cells.Length; i++)
            {
                string val = cells[i];
                rw.SetField<DataCell>(i, new DataCell(val));
            }

            table.Rows.Add(rw);
        }

        private void CreateColumns(DataTable table, string[] row)
        {
            foreach (var cell in row)
            {
                DataColumn ds = new DataColumn();
                ds.DataType = typeof(DataCell);
                table.Columns.Add(ds);
            }
        }
    }
}
