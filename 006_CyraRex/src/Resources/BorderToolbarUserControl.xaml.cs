/*
 * Code-behind for a toolbar user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for BorderToolbarUserControl.xaml
    /// </summary>
    public partial class BorderToolbarUserControl : UserControl
    {
        public BorderToolbarUserControl()
        {
            InitializeComponent();
        }
    }
}
