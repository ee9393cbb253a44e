using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for LoadingAnimationV2.xaml
    /// </summary>
    public partial class LoadingAnimationV2 : UserControl
    {
        /// <summary>
        /// The rotation is started from XAML on Loaded and repeats forever.
        /// </summary>
        public LoadingAnimationV2()
        {
            this.InitializeComponent();
        }
    }
}
