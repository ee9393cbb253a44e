/*
 * Turns a DataTable into a LiveCharts column chart. ReportBarSeriesUserControl.RenderData builds a
 * ReportBarSeriesDataContext, which makes one column series per table row, takes each title from a
 * matching GraphBrushDescription, colours each series by row index, and fills in axis labels and a
 * number formatter. The control then uses that object as its DataContext and exposes the stroke
 * brushes it generated, one per series in row order.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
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
using LiveCharts;
using LiveCharts.Wpf;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Resources.Reporting
{
    public class ReportBarSeriesDataContext : INotifyPropertyChanged
    {
        private string[] _labels;

        /// Property Changed Event Handler
        public event PropertyChangedEventHandler PropertyChanged;

        /// NotifyPropertyChanged
        private void NotifyPropertyChanged(String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string[] Labels
        {
            get { return _labels; }
            set
            {
                _labels = value;
                NotifyPropertyChanged("Labels");
            }
        }
        /// <summary>
        /// Formatter and Series raise no change notice. They are set in the constructor, before
        /// RenderData assigns the DataContext, so bindings read them when the DataContext is
        /// assigned.
        /// </summary>
        public Func<double, string> Formatter { get; set; }

        public SeriesCollection Series { get; set; }
        /// <summary>
        /// Holds each series' stroke brush in row order, so index k is the colour of row k.
        /// </summary>
        public List<System.Windows.Media.Brush> GeneratedBrushes { get; private set; }

        public ReportBarSeriesDataContext(DataTable currentDataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            GeneratedBrushes = new List<System.Windows.Media.Brush>();
            Series = new SeriesCollection();

            for (int i = 0; i < currentDataTable.Rows.Count; i++)
            {
                DataRow dataRow = currentDataTable.Rows[i];

                double[] values = new double[dataRow.ItemArray.Length];
                string labelName = string.Empty;

                // The description is matched by row reference, not by content, and a row with no
                // description gets an empty series title.
                GraphBrushDescription gbd = graphBrushDescriptions.FirstOrDefault(b => b.DataRow == dataRow);

                if (gbd != null)
                    labelName = gbd.Name;

                for (int j = 0; j < dataRow.ItemArray.Length; j++)
                {
                    // Every cell in every column must convert to double; a table of 2 rows by 3
                    // columns yields 2 series of 3 values each.
                    double val = Convert.ToDouble(dataRow.ItemArray[j]);

                    values[j] = val;
                }

                ChartValues<double> chartValues = new ChartValues<double>();
                chartValues.AddRange(values);

                // Row index i picks the colour from ColorPalette.StatisticBarColors; the stroke
                // uses that colour at full strength and the fill uses it half transparent.
                ColumnSeries cs = new ColumnSeries { Title = labelName, Values = chartValues, Stroke = ColorPalette.ConvertColorToMediaBrush(ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(i)), Fill = ColorPalette.ConvertColorToHalfTransparentMediaBrush(ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(i)) };

                GeneratedBrushes.Add(cs.Stroke);

                Series.Add(cs);
            }

            Labels = ReportGraphController.GetLabelsFromDataTable(currentDataTable, false);


            // N2 gives two decimals with group separators in the current culture, so 1234.5
            // becomes "1,234.50" under en-US.
            Formatter = value => value.ToString("N2");

        }
    }

    /// <summary>
    /// Interaktionslogik für ReportBarSeriesUserControl.xaml
    /// </summary>
    public partial class ReportBarSeriesUserControl : UserControl
    {
        public List<System.Windows.Media.Brush> GeneratedBrushes { get; private set; }

        public ReportBarSeriesUserControl()
        {
            InitializeComponent();

        }

        public void RenderData(DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            ReportBarSeriesDataContext rbsdc = new ReportBarSeriesDataContext(dataTable, graphBrushDescriptions);
            // GeneratedBrushes stays null until RenderData runs, and each call replaces both it
            // and the whole DataContext.
            GeneratedBrushes = rbsdc.GeneratedBrushes;
            this.DataContext = rbsdc;
        }
    }
}
