/*
 * Turns a DataTable into LiveCharts line series for a chart to bind to: each table row becomes one
 * series and each column one point in it. A row's title comes from the GraphBrushDescription
 * holding that same row, and its stroke and fill come from the statistic palette by row index. The
 * strokes are kept in GeneratedBrushes in row order, and axis labels and a two-decimal value
 * formatter are set at the end of the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Wpf;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.Visuals.Resources.Reporting
{
    public class ReportMultipleSeriesDataContext : INotifyPropertyChanged
    {
        // Custom class to hold the graph data before rendering.

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name, the default, tells WPF listeners that every property may have changed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Filled once in the constructor; no change notice is raised for it.
        /// </summary>
        public SeriesCollection Series { get; set; }
        
        private string[] _labels;
        public string[] Labels
        {
            get => _labels;
            set
            {
                _labels = value;
                NotifyPropertyChanged(nameof(Labels));
            }
        }

        public Func<double, string> Formatter { get; set; }
        /// <summary>
        /// Same order as Series, so index r gives the stroke of the series built from row r.
        /// </summary>
        public List<Brush> GeneratedBrushes { get; private set; }
        
        public ReportMultipleSeriesDataContext(DataTable currentDataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            GeneratedBrushes = new List<Brush>();
            Series = new SeriesCollection();
            for (int r = 0; r < currentDataTable.Rows.Count; r++)
            {
                var row = currentDataTable.Rows[r];
                double[] values = new double[row.ItemArray.Length];
                var name = string.Empty;
                // Matched by row reference, not by content; a row without a description gets an
                // empty title.
                var graphBrushDescription = graphBrushDescriptions.FirstOrDefault(gbd => gbd.DataRow == row);
                if (graphBrushDescription != null) name = graphBrushDescription.Name;
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    double value = Convert.ToDouble(row.ItemArray[i]);
                    values[i] = value;
                }

                ChartValues<double> currentValues = new ChartValues<double>();
                currentValues.AddRange(values);
                LineSeries lineSeries = new LineSeries()
                {
                    LineSmoothness = 0d,
                    Title = name,
                    Values = currentValues,
                    Stroke = ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(r).ConvertColorToMediaBrush(),
                    Fill = ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(r).ConvertColorToHalfTransparentMediaBrush()
                };
                GeneratedBrushes.Add(lineSeries.Stroke);
                Series.Add(lineSeries);
            }

            // Set through the property, so PropertyChanged is raised for Labels.
            Labels = ReportGraphController.GetLabelsFromDataTable(currentDataTable, false);
            // "N2" gives two decimals with group separators in the current culture, e.g. 1234.5
            // shows as "1,234.50" under US English.
            Formatter = value => value.ToString("N2");
        }
    }
}
