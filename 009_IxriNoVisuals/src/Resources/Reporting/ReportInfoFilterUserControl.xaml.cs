/*
 * Shows a fixed explanatory text among the report filters and adds nothing to the filter.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Shows an explanation among the report filters; it filters nothing.
    /// </summary>
    public partial class ReportInfoFilterUserControl : UserControl, IReportFilterModifier
    {
        public ReportInfoFilterUserControl()
        {
        }

        public ReportInfoFilterUserControl(string info)
        {
            InitializeComponent();
            TextBlockInfo.Text = info;
        }

        public string ModifyFilter(string input)
        {
            // Always empty, so the text passed in never becomes a condition.
            return string.Empty;
        }

        /// <summary>
        /// Nothing to reset; the text is set once in the constructor.
        /// </summary>
        public void Reset()
        {
        }
    }
}
