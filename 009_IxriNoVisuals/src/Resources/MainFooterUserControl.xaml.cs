/*
 * Footer showing connection state; Initialize must be called with the data collection after
 * construction before the status fields show anything.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IxriNo.Visuals.Resources
{
    public partial class MainFooterUserControl : UserControl
    {
        public MainFooterUserControl()
        {
            InitializeComponent();
        }
        public void Initialize(DataCollection dataCollection)
        {
            // Both bindings read this ConnectionChecker one-way, so the label text and border
            // colour follow its QueueStatusText and StatusBrush without the footer pushing
            // updates.
            var connectionChecker = ConnectionChecker.Instance(dataCollection, dataCollection.Client);
            QueueStatusBar.LabelConnectionQuality.SetBinding(ContentProperty, new Binding()
            {
                Path = new PropertyPath(nameof(ConnectionChecker.QueueStatusText)),
                Mode = BindingMode.OneWay,
                Source = connectionChecker
            });
            GridConnectionQuality.BorderConnectionQuality.SetBinding(Border.BackgroundProperty, new Binding()
            {
                Path = new PropertyPath(nameof(ConnectionChecker.StatusBrush)),
                Mode = BindingMode.OneWay,
                Source = connectionChecker
            });
            // The quality grid only becomes visible here, and its texts are translated with the
            // configuration passed in.
            GridConnectionQuality.Visibility = Visibility.Visible;
            GridConnectionQuality.Translate(dataCollection.Configuration);
        }
    }
}
