/*
 * Window that loads its XAML and binds it to a new MainViewModel.
 */
using System.Windows;

namespace CyraRex.Resources.ComboboxTreeview
{
    public partial class MainWindow
        : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            this.DataContext = new MainViewModel();
        }
    }
}
