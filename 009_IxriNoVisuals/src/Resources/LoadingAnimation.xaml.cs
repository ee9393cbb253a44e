/*
 * Code-behind that only runs InitializeComponent, so everything this control shows comes from its
 * XAML markup.
 */
namespace IxriNo.Visuals.Resources
{    
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    
    /// <summary>
    /// LoadingAnimation
    /// </summary>
    public partial class LoadingAnimation : UserControl 
    {
        public LoadingAnimation()
        {
            InitializeComponent();
        }
    }
}
