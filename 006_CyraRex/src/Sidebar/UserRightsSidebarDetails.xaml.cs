/*
 * Control for a user-rights sidebar. TranslateControls only initialises the culture and fetches a
 * translator, and the reset method and the grid's double-click handler have empty bodies.
 */
using IxriNo.Visuals.Controller;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;

namespace CyraRex.Sidebar
{
    /// <summary>
    /// Interaction logic for UserRightsSidebarDetails.xaml
    /// </summary>
    public partial class UserRightsSidebarDetails : UserControl
    {
        public UserRightsSidebarDetails()
        {
            InitializeComponent();
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);
        }

        public void ResetExpanderContentDetails()
        {

        }

        private void DataGridUserRights_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
