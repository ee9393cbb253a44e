/*
 * A user control that shows a multi-series chart: RenderData builds a
 * ReportMultipleSeriesDataContext from the table and makes it the control's DataContext, so the
 * markup binds to its series and labels.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Windows.Media;
using IxriNo.DataWarehouse.Controller.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportMultipleSeriesUserControl : UserControl
    {
        public ReportMultipleSeriesUserControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Null until RenderData is first called; each call replaces it.
        /// </summary>
        public List<Brush> GeneratedBrushes { get; private set; }

        public void RenderData(DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            var dataRenderContext = new ReportMultipleSeriesDataContext(dataTable, graphBrushDescriptions);
            // Taken from the same context that becomes DataContext, so these brushes match the
            // series shown.
            GeneratedBrushes = dataRenderContext.GeneratedBrushes;
            DataContext = dataRenderContext;
        }
    }
}
