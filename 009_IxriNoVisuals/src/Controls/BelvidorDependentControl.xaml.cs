using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controls
{
    /// <summary>
    /// Interaktionslogik für BelvidorDependentControl.xaml
    /// </summary>
    public partial class BelvidorDependentControl : ContentControl
    {
        public BelvidorDependentControl()
        {
            InitializeComponent();

            //Disable BelviDorDependentControl if BelviDor-Own is not Configured
            if (IxriNo.DataWarehouse.DataCollection.CurrentInstance.BelvidorOwnConfigured)
                IsEnabled = true;
            else
                IsEnabled = false;
        }
    }
}
