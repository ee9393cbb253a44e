using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic.Elements;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic
{
    /// <summary>
    /// Interaction logic for GenericHandler.xaml
    /// </summary>
    public partial class GenericHandler
    {
    }
}
