using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// One bar of the LoadingAnimation spinner.
    /// </summary>
    public partial class Block : UserControl
    {
        public Block()
        {
            InitializeComponent();
        }
    }
}
