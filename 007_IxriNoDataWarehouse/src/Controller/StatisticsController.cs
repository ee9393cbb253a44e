/*
 * Renders a bar chart of sales figures to a PNG in a temporary file and returns its path.
 * CreateGraph sets up an off-screen chart control of the given size, with titles and text labels
 * on the x axis. It plots one bar per stats entry at positions 0, 1, 2 and so on, then rescales
 * the axes and saves the image.
 */
using IxriNo.DataWarehouse.Models;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ZedGraph;

namespace IxriNo.DataWarehouse.Controller
{
    public class StatisticsController
    {
        /// <summary>
        /// Diagramm mit einer beliebigen Anzahl Balken erstellen
        /// </summary>
        public string CreateGraph(string headline, string yAxisTitle, string xAxisTitle, string[] xAxisLabels, int width, int height, List<StatisticSales> stats)
        {
            string tempfile = TempFileController.GetTempFileName();

            ZedGraphControl control = new ZedGraphControl();
            control.Width = width;
            control.Height = height;

            GraphPane myPane = control.GraphPane;
            myPane.Title.Text = headline;
            myPane.YAxis.Title.Text = yAxisTitle;
            myPane.XAxis.Title.Text = xAxisTitle;
            myPane.XAxis.Type = AxisType.Text;
            myPane.XAxis.Scale.TextLabels = xAxisLabels;

            // plotte Daten auf Diagramm
            PointPairList list = new PointPairList();
            for (int i = 0; i < stats.Count; i++)
            {
                // Bar i sits under label i; a TotalGross of 1250 plots as 12.5.
                list.Add(i, stats[i].TotalGross / 100d);
            }
            myPane.AddBar(string.Empty, list, Color.Blue).Bar.Fill = new Fill(Color.FromArgb(101, 195, 221));

            myPane.Chart.Fill = new Fill(Color.White);
            myPane.Fill = new Fill(Color.White, Color.FromArgb(220, 220, 255), 45);

            // Recomputes the axis ranges from the plotted data so that the saved image's scale
            // fits the bars.
            control.AxisChange();

            // speichere Diagramm als PNG-Datei
            control.GetImage().Save(tempfile, ImageFormat.Png);

            return tempfile;
        }
    }
}
