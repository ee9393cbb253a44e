/*
 * Holds a window whose only code builds its XAML-defined content; it keeps no state and adds no
 * behavior.
 */
namespace CyraRex.Handler.Mockup
{
    using IxriNo.DataWarehouse.Controller;
    using System.Windows;

    /// <summary>
    /// Interaktionslogik für CustomMockup.xaml
    /// </summary>
    public partial class CustomMockup : Window
    {
        public CustomMockup()
        {
            this.InitializeComponent();
        }
    }
}
