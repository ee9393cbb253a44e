/*
 * Window that only shows a translated waiting message, looked up under "WaitingForQueue" in the
 * configuration's translation collection when the window is constructed.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for WaitForQueueWindow.xaml
    /// </summary>
    public partial class WaitForQueueWindow : Window
    {
        public WaitForQueueWindow(DataCollection dataCollection)
        {
            InitializeComponent();

            TextBlockText.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("WaitingForQueue");
        }
    }
}
