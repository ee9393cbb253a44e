using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Shows the transport class icon for a weight (parcel, van, truck, ...).
    /// </summary>
    public partial class WeightIconUserControl : UserControl
    {
        public WeightIconUserControl()
        {
            InitializeComponent();
        }

        public void SetIcon(DataCollection dataCollection, decimal weight)
        {
            ImageWeight.Source = ProcessController.GetIconForWeight(dataCollection, weight);
        }

        public void ResetIcon()
        {
            ImageWeight.Source = null;
        }
    }
}
