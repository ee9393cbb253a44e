/*
 * Turns a report DataTable into LiveCharts series for pie and bar charts. Every cell is cast to
 * SortableObject: column 0 of each row holds the row label and columns 1 onward hold values.
 * Colours come from ColorPalette.StatisticBarColors through ItemAtInfiniteIndex, driven by a
 * running slice counter for pies and by the row index for bars.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.Visuals.Controller
{
    using LiveCharts.Wpf;
    using LiveCharts;

    public class ReportChartController
    {
        /// <summary>
        /// Builds one pie slice per value cell, not per row, so a table of 3 rows with a label and
        /// 3 values gives up to 9 slices. Cells with a value of 0.001 or less are skipped and use
        /// no colour, so the shown slices get consecutive palette colours.
        /// </summary>
        public static List<PieSeries> CreatePieGraphSeries(DataTable _currentDataTable, Func<ChartPoint, string> pointLabelCallback)
        {
            int colorIndex = 0;
            List<PieSeries> series = new List<PieSeries>();

            for (int rowNumber = 0; rowNumber < _currentDataTable.Rows.Count; rowNumber++)
            {
                for (int itemNumber = 1, itemCount = _currentDataTable.Rows[rowNumber].ItemArray.Length; itemNumber < itemCount; itemNumber++)
                {
                    PieSeries currentSeries = new PieSeries();

                    ChartValues<double> currentValues = new ChartValues<double>();
                    // The cell's Content must be a string; float.Parse uses the current culture
                    // and throws a FormatException for text that is not a number.
                    float currentValue = float.Parse((string)((SortableObject)_currentDataTable.Rows[rowNumber].ItemArray[itemNumber]).Content);
                    if (currentValue > 0.001f)
                    {
                        currentValues.Add(currentValue);
                        string content = (((SortableObject)_currentDataTable.Rows[rowNumber].ItemArray[0]).Content) != null ? ((((SortableObject)_currentDataTable.Rows[rowNumber].ItemArray[0]).Content).ToString()) : string.Empty;

                        // The title joins the column name and the row label, for example column
                        // "Q1" and label "North" give "Q1 (North)"; an empty or null label gives
                        // just "Q1".
                        currentSeries.Title = string.IsNullOrEmpty(content) ? _currentDataTable.Columns[itemNumber].ColumnName : $"{_currentDataTable.Columns[itemNumber].ColumnName} ({content})";
                        currentSeries.Values = currentValues;

                        currentSeries.Fill = ColorPalette.ConvertColorToMediaBrush(ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(colorIndex));
                        currentSeries.LabelPoint = pointLabelCallback;

                        series.Add(currentSeries);
                        colorIndex++;
                    }

                }
            }
            return series;
        }
        public static List<ColumnSeries> CreateBarGraphSeries(DataTable currentDataTable)
        {
            List<ColumnSeries> series = new List<ColumnSeries>();
            for (int rowNumber = 0; rowNumber < currentDataTable.Rows.Count; rowNumber++)
            {
                DataRow exportedRow = currentDataTable.Rows[rowNumber];

                double[] values = new double[exportedRow.ItemArray.Length - 1];

                for (int itemNumber = 1; itemNumber < exportedRow.ItemArray.Length; itemNumber++)
                {
                    SortableObject exportedValue = (SortableObject)exportedRow.ItemArray[itemNumber];
                    values[itemNumber - 1] = Convert.ToDouble(exportedValue.SortValue);
                }

                var columnSeries = new ChartValues<double>();
                columnSeries.AddRange(values);

                series.Add(new ColumnSeries
                {
                    Values = columnSeries,
                    Fill = ColorPalette.ConvertColorToMediaBrush(ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(rowNumber)),
                });

                // The title is set only when the label cell has content; Last() is the series
                // added just above for this row.
                if (((SortableObject)exportedRow.ItemArray[0]).Content != null)
                {
                    series.Last().Title = ((SortableObject)exportedRow.ItemArray[0]).Content.ToString();
                }
            }
            return series;
        }        
    }
}
