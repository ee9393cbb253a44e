/*
 * Turns a report query into displayable data in two stages. GetDataFromQuery runs the query
 * through the database client and wraps each cell in a SortableObject, using the field's result
 * converter or the raw value. It then replaces process hashcode text with loaded Process objects
 * in one batch and may pass the rows to the query's custom code. CreateDataTableFromData lays
 * those rows into a DataTable, either one column per field in raw mode or as a pivot with Y-axis
 * groups as rows and X-axis groups as columns, and can rebuild matching WPF DataGrid columns bound
 * to each cell's Content.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.TextFormatting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ReportController
    {
        /// <summary>
        /// The rows list is filled inside the queued delegate and read right after QueueDbCommand
        /// returns, so this method relies on the delegate having run by then.
        /// </summary>
        public static List<ReportDataRow> GetDataFromQuery(Database Client, ReportQuery query)
        {
            List<ReportDataRow> rows = new List<ReportDataRow>();

            Client.QueueDbCommand(string.Empty, delegate (IDbCommand command)
            {
                command.CommandText = query.GetFullQuery();

                if (DataCollection.CurrentInstance.Configuration.IsSqlite)
                {
                    // SQLite has no MONTH function, so the query text is rewritten to use
                    // strftime('%m', ...), which yields zero-padded text such as '03' instead of a
                    // number.
                    command.CommandText = command.CommandText.Replace("MONTH(", "strftime('%m',");
                }

                // ADO.NET takes this timeout in seconds, so 600000 allows almost 167 hours.
                command.CommandTimeout = 600000;
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ReportDataRow row = new ReportDataRow();
                        // Column i of the result set is paired with ReportFields[i], so the select
                        // list must follow the field order and ReportFields needs at least
                        // FieldCount entries.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            ReportData rd = new ReportData();
                            if (query.ReportFields[i].ResultConverter != null)
                            {
                                // A converter decides the cell value itself, including what
                                // happens on a database NULL.
                                rd.Content = new SortableObject(query.ReportFields[i].ResultConverter.ConvertDatabaseReader(reader, i));
                            }
                            else
                            {
                                object data = reader.GetValue(i);
                                // DBNull becomes plain null, so an empty cell carries a null
                                // Content rather than the DBNull singleton.
                                if (data is DBNull)
                                {
                                    data = null;
                                }
                                rd.Content = new SortableObject(data);
                            }
                            rd.ReportField = query.ReportFields[i];
                            row.Items.Add(rd);
                        }
                        rows.Add(row);
                    }
                }
            });

            // If anything in this block throws, the exception is logged and the reader's rows are
            // returned without process resolution or custom code.
            try
            {
                // ProcessResultConverter returns the raw column text, so at this point these cells
                // hold process hashcodes.
                List<ReportData> datas = rows.SelectMany(r => r.Items.Where(i => i.ReportField.ResultConverter is ProcessResultConverter)).ToList();
                // Distinct non-empty strings let EnsureLoaded fetch each process once; three rows
                // naming the same hashcode yield a single entry.
                List<string> uniqueHashcodes = datas.Where(p => p.Content != null && p.Content.Content is string && !string.IsNullOrEmpty(p.Content.Content.ToString())).Select(p => p.Content.Content.ToString()).Distinct().ToList();

                // Laden der Prozesse und erstellen eines Dictionorys mit Hashcode als Schlüssel
                Dictionary<string, Process> processesDict = DataCollection.CurrentInstance.Processes.EnsureLoaded(uniqueHashcodes).ToDictionary(p => p.Hashcode);

                // Da der ReportDataSpliter ReportData-Objekte mit Prozess als Content benötigt, wird der Hashcode hier aufgelöst
                foreach (ReportData data in datas)
                {
                    Process currentProcess;
                    // A hashcode with no loaded process keeps its text, so later code can find
                    // either a string or a Process in these cells.
                    if (data.Content != null && data.Content.Content != null && !string.IsNullOrEmpty(data.Content.Content.ToString()) && processesDict.TryGetValue(data.Content.Content.ToString(), out currentProcess))
                    {
                        data.Content.Content = currentProcess;
                    }
                }

                // Custom code gets the resolved rows and may return a different list, which
                // replaces them.
                if (query.UseCustomCode)
                {
                    rows = query.GetCustomData(rows);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return rows;
        }

        /// <summary>
        /// When gridColumns is given, it is cleared and rebuilt alongside the table's columns; each
        /// binding path '[name].Content' indexes the row by column name and then reads the
        /// SortableObject's Content.
        /// </summary>
        public static DataTable CreateDataTableFromData(Configuration configuration, FrameworkElement resourcesSource, List<ReportDataRow> rows, Report _currentReport, System.Collections.ObjectModel.ObservableCollection<DataGridColumn> gridColumns = null)
        {
            DataTable dt = new DataTable();
            if (gridColumns != null)
            {
                gridColumns.Clear();
            }
            if (_currentReport.ReportQuery.ShowRawData)
            {
                // CustomOutputColumns supplies only the column names; values are still produced by
                // position from ReportFields below.
                if (_currentReport.ReportQuery.CustomOutputColumns != null)
                {
                    foreach (string cl in _currentReport.ReportQuery.CustomOutputColumns)
                    {
                        if (gridColumns != null)
                        {
                            DataGridTextColumn column = new DataGridTextColumn();
                            column.CanUserSort = true;
                            column.Header = configuration.TranslationCollection.GetTranslation(cl);
                            column.Binding = new Binding("[" + cl + "].Content");
                            column.SortMemberPath = cl;
                            gridColumns.Add(column);
                        }
                        dt.Columns.Add(cl, typeof(SortableObject));
                    }
                }
                else
                {
                    foreach (ReportField field in _currentReport.ReportQuery.ReportFields)
                    {
                        if (gridColumns != null)
                        {
                            DataGridTextColumn column = new DataGridTextColumn();
                            column.CanUserSort = true;
                            column.Header = configuration.TranslationCollection.GetTranslation(field.TranslationCode);
                            column.Binding = new Binding("[" + field.TranslationCode + "].Content");
                            column.SortMemberPath = field.TranslationCode;
                            gridColumns.Add(column);
                        }
                        dt.Columns.Add(field.TranslationCode, typeof(SortableObject));
                    }
                }

                // Values are placed by position: item i goes into column i and is passed through
                // field i's ComposeMethod as a one-element list, so no row may have more items
                // than there are columns.
                foreach (ReportDataRow rw in rows)
                {
                    DataRow row = dt.NewRow();
                    for (int i = 0; i < rw.Items.Count; i++)
                    {
                        row[dt.Columns[i].ColumnName] = _currentReport.ReportQuery.ReportFields[i].ComposeMethod(_currentReport.ReportQuery.ReportFields[i], new List<SortableObject>() { rw.Items[i].Content });
                    }
                    dt.Rows.Add(row);
                }
            }
            else
            {
                // FillMethod is optional and receives the row list before grouping, so any changes
                // it makes take part in the X-axis groups.
                if (_currentReport.XAxisField.FillMethod != null)
                {
                    _currentReport.XAxisField.FillMethod(_currentReport, _currentReport.XAxisField, rows);
                }
                IEnumerable<IGrouping<SortableObject, ReportDataRow>> AxisGroupings = _currentReport.XAxisField.GroupingMethod(_currentReport.XAxisField, rows, _currentReport.XAxisFieldIndex);
                List<IGrouping<SortableObject, ReportDataRow>> items = AxisGroupings.ToList();

                // The Y-axis column is added before any X-axis column so it becomes column 0; the
                // row loop relies on this when it writes the group key to row[0] and starts the
                // values at index 1.
                if (!string.IsNullOrEmpty(_currentReport.YAxisField.DataTemplateAxis))
                {
                    if (gridColumns != null)
                    {
                        DataGridBoundTemplateColumn column = new DataGridBoundTemplateColumn();
                        column.TemplateName = _currentReport.YAxisField.DataTemplateAxis;
                        column.Header = configuration.TranslationCollection.GetTranslation(_currentReport.YAxisField.TranslationCode);
                        column.Binding = new Binding("[" + _currentReport.YAxisField.TranslationCode + "].Content");
                        column.SortMemberPath = _currentReport.YAxisField.TranslationCode;
                        gridColumns.Add(column);
                    }
                    dt.Columns.Add(_currentReport.YAxisField.TranslationCode, typeof(object));
                }
                else
                {
                    if (gridColumns != null)
                    {
                        DataGridTextColumn column = new DataGridTextColumn();
                        column.Header = configuration.TranslationCollection.GetTranslation(_currentReport.YAxisField.TranslationCode);
                        column.Binding = new Binding("[" + _currentReport.YAxisField.TranslationCode + "].Content");
                        column.SortMemberPath = _currentReport.YAxisField.TranslationCode;
                        gridColumns.Add(column);
                    }
                    dt.Columns.Add(_currentReport.YAxisField.TranslationCode, typeof(object));
                }

                // Adds one column per X-axis group, ordered by the key's SortValue and named by
                // the key's Content text; two keys with the same text would give the same column
                // name, which DataColumnCollection.Add rejects with an exception.
                foreach (IGrouping<SortableObject, ReportDataRow> a_Data in AxisGroupings.OrderBy(r => r.Key.SortValue))
                {
                    DataColumn column = new DataColumn();

                    // A data template for the data field selects a template column over an object
                    // column; without one, a text column over a SortableObject column is used.
                    if (!string.IsNullOrEmpty(_currentReport.DataField.DataTemplateData))
                    {
                        dt.Columns.Add(a_Data.Key.Content.ToString(), typeof(object));
                        if (gridColumns != null)
                        {
                            DataGridBoundTemplateColumn dgcolumn = new DataGridBoundTemplateColumn();
                            dgcolumn.TemplateName = _currentReport.DataField.DataTemplateData;
                            dgcolumn.Header = a_Data.Key.Content;

                            if (!string.IsNullOrEmpty(_currentReport.XAxisField.DataTemplateAxis) && resourcesSource != null)
                            {
                                dgcolumn.HeaderTemplate = (DataTemplate)resourcesSource.FindResource(_currentReport.XAxisField.DataTemplateAxis);
                            }
                            dgcolumn.SortMemberPath = a_Data.Key.Content.ToString();
                            dgcolumn.Binding = new Binding("[" + a_Data.Key.Content.ToString() + "].Content");
                            gridColumns.Add(dgcolumn);
                        }
                    }
                    else
                    {
                        dt.Columns.Add(a_Data.Key.Content.ToString(), typeof(SortableObject));
                        if (gridColumns != null)
                        {
                            DataGridTextColumn dgcolumn = new DataGridTextColumn();
                            dgcolumn.Header = a_Data.Key.Content;
                            if (!string.IsNullOrEmpty(_currentReport.XAxisField.DataTemplateAxis) && resourcesSource != null)
                            {
                                dgcolumn.HeaderTemplate = (DataTemplate)resourcesSource.FindResource(_currentReport.XAxisField.DataTemplateAxis);
                            }
                            dgcolumn.SortMemberPath = a_Data.Key.Content.ToString();
                            dgcolumn.Binding = new Binding("[" + a_Data.Key.Content.ToString() + "].Content");
                            gridColumns.Add(dgcolumn);
                        }
                    }
                }
                // Rows are grouped on the Y-axis field, and each group becomes at most one table
                // row.
                IEnumerable<IGrouping<SortableObject, ReportDataRow>> Data = _currentReport.YAxisField.GroupingMethod(_currentReport.YAxisField, rows, _currentReport.YAxisFieldIndex);
                foreach (IGrouping<SortableObject, ReportDataRow> rw in Data)
                {
                    DataRow row = dt.NewRow();
                    row[0] = rw.Key;
                    for (int columnIndex = 1; columnIndex < dt.Columns.Count; columnIndex++)
                    {
                        // Picks the group's rows whose X-axis group name, as text, equals this
                        // column's name, which is the same text the column was named with above.
                        List<ReportDataRow> currentColumn = rw.Where(r => _currentReport.XAxisField.GroupNameMethod(_currentReport.XAxisField, r.Items[_currentReport.XAxisFieldIndex].Content).Content.ToString() == dt.Columns[columnIndex].ColumnName).ToList();
                        // The data field's ComposeMethod folds those rows' data cells into one
                        // value; a summing method, for example, would turn 2, 5 and 1 in column
                        // '03' into 8. A column with no matching rows gets an empty list.
                        object columnValue = _currentReport.DataField.ComposeMethod(_currentReport.DataField, currentColumn.Select(r => r.Items[_currentReport.DataFieldIndex].Content).ToList());
                        row[dt.Columns[columnIndex]] = columnValue;
                    }
                    // DataRowIsEmpty also checks row[0], the Y key, so a row is dropped only when
                    // the key's SortValue counts as empty along with every cell.
                    if (!DataRowIsEmpty(row))
                    {
                        dt.Rows.Add(row);
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Every item must be a SortableObject, or the cast in the foreach throws. A value counts
        /// as empty when its SortValue is null, an int, float or double equal to zero, or an empty
        /// string; a decimal or long zero counts as filled. SortValues null, 0 and "" give true,
        /// while null and 0m give false.
        /// </summary>
        private static bool DataRowIsEmpty(DataRow rw)
        {
            bool empty = true;

            foreach (SortableObject sort in rw.ItemArray)
            {
                if (sort.SortValue != null)
                {
                    if (!(sort.SortValue is int && ((int)sort.SortValue) == 0))
                    {
                        if (!(sort.SortValue is float && ((float)sort.SortValue) == 0))
                        {
                            if (!(sort.SortValue is double && ((double)sort.SortValue) == 0))
                            {
                                if (!(sort.SortValue is string && string.IsNullOrEmpty((string)sort.SortValue)))
                                {
                                    empty = false;
                                }
                            }
                        }
                    }
                }
            }
            return empty;
        }
    }
}
