/*
 * Pairs a data row with a name and a WPF brush as three settable properties.
 */
using System.Data;
using System.Windows.Media;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class GraphBrushDescription
    {

        public DataRow DataRow { get; set; }

        public string Name { get; set; }

        public Brush Brush { get; set; }
    }
}
