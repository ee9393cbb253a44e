using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für PdfPrintUserControl.xaml
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
    }
}
