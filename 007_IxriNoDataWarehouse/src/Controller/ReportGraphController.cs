/*
 * Turns report DataTables into ZedGraph charts and images. Tables are expected to hold
 * SortableObject cells: the first column labels each row and the others hold numbers as strings.
 * The bar builder makes one bar series per row, with a point per value column, and uses the value
 * column names as x-axis text. The pie builder makes one slice per cell above a small threshold.
 * The Image methods render those controls, and the label helpers return column names, optionally
 * skipping the label column and translating them.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using ZedGraph;

namespace IxriNo.DataWarehouse.Controller;

public class ReportGraphController
{
    public static string[] GetLabelsFromDataTable(DataTable dataTable, bool stripFirst)
    {
        // With stripFirst the label column is skipped, so columns "Name", "In", "Out" give ["In",
        // "Out"].
        var offset = stripFirst ? 1 : 0;
        var labels = new string[dataTable.Columns.Count - offset];
        for (var i = offset; i < dataTable.Columns.Count; i++)
        {
            var dc = dataTable.Columns[i];
            labels[i - offset] = dc.ColumnName;
        }

        return labels;
    }

    public static string[] GetLabelsFromDataTable(DataCollection dataCollection, DataTable dataTable, bool stripFirst)
    {
        var offset = stripFirst ? 1 : 0;
        var labels = new string[dataTable.Columns.Count - offset];
        for (var i = offset; i < dataTable.Columns.Count; i++)
        {
            var dc = dataTable.Columns[i];
            // Each column name is passed through the configured translation collection instead of
            // being used as is.
            labels[i - offset] = dataCollection.Configuration.TranslationCollection.GetTranslation(dc.ColumnName);
        }

        return labels;
    }

    public static Image CreateBarGraphImageFromDataTable(DataTable table, int width, int height, string title,
        string xAxisLabel, string yAxisLabel, List<string> xAxisLabels = null)
    {
        return CreateBarGraphControlFromDataTable(table, width, height, title, xAxisLabel, yAxisLabel, xAxisLabels)
            .GetImage();
    }

    public static Image CreatePieGraphImageFromDataTable(DataTable table, int width, int height, string title)
    {
        return CreatePieGraphControlFromDataTable(table, width, height, title).GetImage();
    }

    public static ZedGraphControl CreateBarGraphControlFromDataTable(DataTable table, int width, int height,
        string title, string xAxisLabel, string yAxisLabel, List<string> xAxisLabels)
    {
        var tmpFile = TempFileController.GetTempFileName();

        var zedGraph = new ZedGraphControl();
        zedGraph.Width = width;
        zedGraph.Height = height;
        var myPane = zedGraph.GraphPane;


        myPane.Title.Text = title;
        myPane.YAxis.Title.Text = yAxisLabel;
        myPane.XAxis.Title.Text = xAxisLabel;

        myPane.XAxis.Type = AxisType.Text;
        myPane.YAxis.Type = AxisType.Linear;
        // Turning off MagAuto keeps ZedGraph from factoring a power of ten out of the y-axis tick
        // labels.
        myPane.YAxis.Scale.MagAuto = false;

        for (var i = 0; i < table.Rows.Count; i++)
        {
            var points = new PointPairList();

            for (var j = 1; j < table.Rows[i].ItemArray.Length; j++)
            {
                // Each value cell's Content must be a string that float.Parse accepts under the
                // current culture, or this throws; parsing happens before the null-label check, so
                // unlabelled rows must still parse.
                points.Add(i, float.Parse((string)((SortableObject)table.Rows[i].ItemArray[j]).Content));
            }

            // Rows whose label is null are left out of the chart; colour follows the row index, so
            // a row's bar and its pie slices get the same colour.
            if (((SortableObject)table.Rows[i].ItemArray[0]).Content != null)
            {
                var theBar = myPane.AddBar(((SortableObject)table.Rows[i].ItemArray[0]).Content.ToString(),
                    points,
                    ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(i));
                theBar.Bar.Fill = new Fill(ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(i));
            }
        }

        var myTextLabels = new List<string>();
        // Starts at 1 because column 0 holds the row labels, matching the value columns used for
        // the points.
        for (var i = 1; i < table.Columns.Count; i++)
        {
            var dc = table.Columns[i];
            myTextLabels.Add(dc.ColumnName);
        }

        myPane.XAxis.Scale.TextLabels = myTextLabels.ToArray();
        myPane.Legend.Border = new Border(false, Color.White, 0);

        // AxisChange recalculates the axis ranges from the added data, so it has to run after all
        // series are added and before the image is taken.
        zedGraph.AxisChange();

        return zedGraph;
    }

    public static ZedGraphControl CreatePieGraphControlFromDataTable(DataTable table, int width, int height,
        string title)
    {
        var tmpFile = TempFileController.GetTempFileName();

        var zedGraph = new ZedGraphControl();
        zedGraph.Width = width;
        zedGraph.Height = height;
        var myPane = zedGraph.GraphPane;


        myPane.Title.Text = title;

        myPane.XAxis.Type = AxisType.Text;

        var points = new PointPairList();

        for (var i = 0; i < table.Rows.Count; i++)
        {
            var len = table.Rows[i].ItemArray.Length;
            for (var j = 1; j < len; j++)
            {
                var value = float.Parse((string)((SortableObject)table.Rows[i].ItemArray[j]).Content);
                // Zero, negative and tiny values are skipped; a slice's label joins column name
                // and row label, as in "Out Mon", leaving a trailing space when the row label is
                // null.
                if (value > 0.001f)
                {
                    var pieSlice = myPane.AddPieSlice(value,
                        ColorPalette.StatisticBarColors.ItemAtInfiniteIndex(i), 0.02,
                        $"{table.Columns[j].ColumnName} {(((SortableObject)table.Rows[i].ItemArray[0]).Content != null ? ((SortableObject)table.Rows[i].ItemArray[0]).Content.ToString() : string.Empty)}");
                    pieSlice.LabelType = PieLabelType.Name_Value;
                }
            }
        }

        myPane.Chart.Fill = new Fill(Color.White);
        myPane.Legend.Border = new Border(false, Color.White, 0);

        // The legend is hidden because each slice carries its own name and value label.
        myPane.Legend.IsVisible = false;

        zedGraph.AxisChange();

        return zedGraph;
    }
}
