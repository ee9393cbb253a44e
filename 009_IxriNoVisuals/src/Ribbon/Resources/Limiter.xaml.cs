using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Ribbon.Resources
{
    /// <summary>
    /// Interaction logic for Limiter.xaml
    /// </summary>
    public partial class Limiter : UserControl
    {
        /// <summary>
        /// Has no content or logic of its own; it is placed as a divider between ribbon groups.
        /// </summary>
        public Limiter()
        {
            InitializeComponent();
        }
    }
}
