/*
 * Hosts a tree-view combo box whose bindings read from a new MainViewModel, which the constructor
 * sets as DataContext after loading the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using CyraRex.Resources.ComboboxTreeview;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ComboBoxTreeViewUserControler.xaml
    /// </summary>
    public partial class ComboBoxTreeViewUserControler : UserControl
    {
        #region Constructors
        public ComboBoxTreeViewUserControler()
        {
            InitializeComponent();
            this.DataContext = new MainViewModel();
        }
        #endregion
    }
}
