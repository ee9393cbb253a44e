/*
 * Code-behind for a loading animation control, whose constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for LoadingAnimationV2Big.xaml
    /// </summary>
    public partial class LoadingAnimationV2Big : UserControl
    {
        public LoadingAnimationV2Big()
        {
            this.InitializeComponent();
        }
    }
}
