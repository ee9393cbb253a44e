/*
 * Window code-behind whose constructor only loads the XAML-defined layout through
 * InitializeComponent; this part adds no further behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Buttons;
using System.Windows.Markup;
using IxriNo.DataWarehouse;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für DetailedProjectHandler.xaml
    /// </summary>
    public partial class DetailedProjectHandler : Window, IComponentConnector
    {
        public DetailedProjectHandler()
        {
            InitializeComponent();
        }
    }
}
