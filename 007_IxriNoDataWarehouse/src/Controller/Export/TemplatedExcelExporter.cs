/*
 * Fills an Excel workbook from a template and a list of exportable objects, then writes it to the
 * target file. Export first turns the template's stored file into a temporary file. It then lets
 * the template source reader read that file and, when the reader is the Excel one, takes over its
 * table and package; otherwise a blank one-sheet workbook is used. Single templates get their
 * placeholder cells filled from the first exportable, while multi templates get all exportables as
 * one table at the $Items cell. WriteExportFile then copies the sheets into a fresh package at
 * TargetFilePath.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class TemplatedExcelExporter : TabularTemplatedExporterBase, ITemplatedExporter
    {
        #region Properties
        public ExcelPackage CurrentPackage { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// When the list is empty or its first item is not an IExportable, no cell changes. Direct
        /// text placeholders are replaced first, then sub-collection placeholders are expanded into
        /// tables.
        /// </summary>
        public void ReplaceExportableProperties()
        {
            IExportable firstExportable = Exportables.FirstOrDefault() as IExportable;
            if (firstExportable != null)
            {
                ReplaceDirectExportables(firstExportable);
                ReplaceSubExportables(firstExportable);
            }
        }
        /// <summary>
        /// Template, TargetFilePath and the exportables must be set first; a TemplateType that is
        /// neither Single nor Multi writes the workbook out as read.
        /// </summary>
        public void Export()
        {
            // Empty when the template has no stored file, in which case the reader is skipped.
            string tempFilePath = this.CreateTemporarySourceFile();
            if (this.TemplateSourceReader != null && !String.IsNullOrEmpty(tempFilePath))
            {
                TemplateSourceReader.SourceFilePath = tempFilePath;
                TemplateSourceReader.ReadSourceFile();
                // Only the Excel reader's table and package are taken over; after any other
                // reader, Data and CurrentPackage keep their earlier values.
                ExcelTemplateSourceReader excelTemplateSourceReader = this.TemplateSourceReader as ExcelTemplateSourceReader;
                if (excelTemplateSourceReader != null)
                {
                    this.Data = excelTemplateSourceReader.Data;
                    this.CurrentPackage = excelTemplateSourceReader.ExcelPackage;
                }
            }
            // Fallback when no package was read, giving the steps below a workbook with one empty
            // sheet.
            if (this.CurrentPackage == null)
            {
                this.CurrentPackage = new ExcelPackage();
                this.CurrentPackage.Workbook.Worksheets.Add("Sheet1");
            }
            if (this.Template.TemplateType == IxriNo.DataWarehouse.Models.Enum.TemplateType.Single)
            {
                ReplaceExportableProperties();

            }
            if (this.Template.TemplateType == IxriNo.DataWarehouse.Models.Enum.TemplateType.Multi)
            {
                // These stay 0 when no cell holds exactly $Items; if several do, the last one
                // visited wins, because the loop does not stop at a match.
                int row = 0;
                int col = 0;
                foreach (ExcelWorksheet ws in CurrentPackage.Workbook.Worksheets)
                {
                    foreach (ExcelRangeBase cell in ws.Cells)
                    {
                        if (cell != null)
                        {
                            string text = cell.Value as string;
                            if (text != null && text == "$Items")
                            {
                                row = cell.Start.Row;
                                col = cell.Start.Column;
                            }
                        }
                    }
                }
                // A column is taken when selected, or when selectable and selected by default. For
                // example, IsSelected false, IsSelectable true and IsSelectedByDefault true is
                // included, but IsSelectable false with IsSelectedByDefault true is not.
                var chosenTableColumns = Template.TemplateColumns.Where(tc => tc.IsSelected || (tc.IsSelectable && tc.IsSelectedByDefault)).OrderBy(tc => tc.ColumnOrder);

                // Here the header flag is always true, whatever Template.TableHeaderType says; the
                // anchor is passed as column, then row.
                ExcelDataController.WriteTableToPackage(DataTableController.CreateDataTableFromExportables(Exportables, chosenTableColumns, true), CurrentPackage, col, row);
            }
            WriteExportFile();
        }
        /// <summary>
        /// Builds a new package instead of saving CurrentPackage, so the output lands at
        /// TargetFilePath whatever file the package came from.
        /// </summary>
        public void WriteExportFile()
        {
            FileInfo t = new FileInfo(TargetFilePath);
            // Removes an existing target so the new package starts empty rather than opening the
            // old workbook; FileInfo.Delete does nothing when the file is absent.
            t.Delete();
            ExcelPackage package = new ExcelPackage(t);

            // Each sheet is added as a copy under its own name, in workbook order.
            foreach (ExcelWorksheet worksheet in CurrentPackage.Workbook.Worksheets)
            {
                package.Workbook.Worksheets.Add(worksheet.Name, worksheet);
            }

            package.Save();

        }
        /// <summary>
        /// Extensions are given without a leading dot.
        /// </summary>
        public IEnumerable<string> GetPossibleInputFiles()
        {
            return new string[] { "csv", "xlsx" };
        }
        public IEnumerable<string> GetPossibleOutputFiles()
        {
            return new string[] { "xlsx" };
        }
        /// <summary>
        /// New reader instances are created on each call, so state set on one is not shared.
        /// </summary>
        public IEnumerable<ITemplateSourceReader> GetPossibleTemplateSourceReaders()
        {
            return new ITemplateSourceReader[] { new CSVTemplateSourceReader(), new ExcelTemplateSourceReader() };
        }
        #endregion

        #region Privates
        /// <summary>
        /// Only String or RtfString properties with a name and no SubObject take part; each maps
        /// its RtfPlaceholder to the property's text, and a null value becomes an empty string.
        /// </summary>
        private void ReplaceDirectExportables(IxriNo.DataWarehouse.Models.Export.IExportable exportable)
        {
            TextReplacementList textReplacementList = new TextReplacementList();
            var properties = ExportableProperties
                .Where(p => p.ContentType.In(new[] { IxriNo.DataWarehouse.Models.Storable.Property.PropertyContentType.String, IxriNo.DataWarehouse.Models.Storable.Property.PropertyContentType.RtfString })
                && String.IsNullOrEmpty(p.SubObject));
            foreach (IxriNo.DataWarehouse.Models.Storable.Property property in properties.Where(p => !String.IsNullOrEmpty(p.PropertyName)))
            {
                object value = exportable.GetProperty(property.PropertyName);
                string text = value != null ? value.ToString() : String.Empty;
                textReplacementList.Add(property.RtfPlaceholder, text);
            }

      
            // Every string cell containing a $ anywhere is passed through the whole list, so
            // placeholders inside longer text are replaced too.
            foreach(ExcelWorksheet ws in this.CurrentPackage.Workbook.Worksheets)
            {
                foreach(ExcelRangeBase cell in ws.Cells)
                {
                    if(cell != null)
                    {
                        string text = cell.Value as string;
                        if(text!= null && text.Contains("$"))
                        {
                            cell.Value = textReplacementList.Replace(text);
                        }
                    }
                }
            }
            
           
        }
        /// <summary>
        /// For each named property whose content is a collection of storables, every cell whose
        /// whole text equals its placeholder gets a table of that collection anchored at the cell.
        /// </summary>
        private void ReplaceSubExportables(IExportable exportable)
        {
            foreach (var prop in ExportableProperties.Where(p => p.ContentType == IxriNo.DataWarehouse.Models.Storable.Property.PropertyContentType.Storables).ToList())
            {
                if (!String.IsNullOrEmpty(prop.PropertyName))
                {
                    // Worksheets and cells are snapshotted with ToList, so the cells each table
                    // writes do not alter the sequence being iterated.
                    foreach(ExcelWorksheet ws in this.CurrentPackage.Workbook.Worksheets.ToList())
                    {
                        foreach(ExcelRangeBase cell in ws.Cells.ToList())
                        {
                            if(cell != null)
                            {
                                string text = cell.Value as string;
                                // Exact match only, so a collection placeholder inside longer text
                                // is not expanded.
                                if(text != null && text == prop.RtfPlaceholder)
                                {
                                    // The property value is cast to IEnumerable<object>, so it
                                    // must be a collection. Only columns whose
                                    // ExportableProperty.SubObject names this property are used,
                                    // and a header is written unless TableHeaderType is None.
                                    ExcelDataController.WriteTableToPackage(DataTableController.CreateDataTableFromExportables((IEnumerable<object>)exportable.GetProperty(prop.PropertyName),
                    Template.TemplateColumns.Where(tc => (tc.IsSelected || (tc.IsSelectable && tc.IsSelectedByDefault)) && tc.ExportableProperty.SubObject == prop.PropertyName).OrderBy(tc => tc.ColumnOrder),
                    Template.TableHeaderType != IxriNo.DataWarehouse.Models.Enum.ExportTableHeaderType.None), CurrentPackage, cell.Start.Column, cell.Start.Row);
                                }
                            }
                        }
                    }

                }
               

            }
        }
        #endregion

    }
}
