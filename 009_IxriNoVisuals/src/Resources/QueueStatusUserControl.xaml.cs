/*
 * Code-behind for a queue status view; its constructor only loads the layout defined in XAML.
 */
using IxriNo.DataWarehouse;
using System.Windows;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for QueueStatusUserControl.xaml
    /// </summary>
    public partial class QueueStatusUserControl
    {
        public QueueStatusUserControl()
        {
            InitializeComponent();
        }
    }
}
