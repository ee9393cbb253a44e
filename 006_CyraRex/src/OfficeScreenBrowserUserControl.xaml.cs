using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;

namespace CyraRex
{
    /// <summary>
    /// Office screen that shows the page set as office screen browser path in the settings and
    /// loads it again at the office screen browser interval.
    /// </summary>
    public partial class OfficeScreenBrowserUserControl : UserControl, ITabUserControl
    {
        private DataCollection _dataCollection;

        public string Identification { get; set; }

        public OfficeScreenBrowserUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Identification = identification;

            Navigate();

            Loaded += UserControl_Loaded;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The interval is read once; the settings ask for a restart when it changes.
            var dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.OfficeScreenBrowserTimerTickSeconds);
            dispatcherTimer.Start();
            Loaded -= UserControl_Loaded;
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            Navigate();
        }

        private void Navigate()
        {
            try
            {
                // Without a path set nothing is shown.
                if (!string.IsNullOrWhiteSpace(_dataCollection.Configuration.OfficeScreenBrowserPath))
                {
                    WebBrowser.Navigate(new Uri(_dataCollection.Configuration.OfficeScreenBrowserPath, UriKind.Absolute));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
