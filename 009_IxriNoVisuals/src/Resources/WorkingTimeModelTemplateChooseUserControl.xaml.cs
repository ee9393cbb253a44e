/*
 * Code-behind for a user control that only loads its XAML layout in the constructor and adds no
 * further logic.
 */
using IxriNo.DataWarehouse;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for WorkingTimeModelTemplateChooseUserControl.xaml
    /// </summary>
    public partial class WorkingTimeModelTemplateChooseUserControl : UserControl
    {
        public WorkingTimeModelTemplateChooseUserControl()
        {
            InitializeComponent();
        }
    }
}
