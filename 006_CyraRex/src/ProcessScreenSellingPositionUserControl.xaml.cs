/*
 * Fills two data grids with fixed, hard-coded rows, one grid per private row class, and keeps the
 * user from leaving a selection in either grid. The constructor stores the owner window, data
 * collection and thread helper, then fills both grids right away through InitializeDataGrid and
 * Filter. Starting a periodic timer waits until the control is first loaded, because its interval
 * comes from the data collection's configuration. Each Filter call builds new lists and replaces
 * each grid's ItemsSource, so rows are swapped out as whole lists rather than edited in place.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Path = System.IO.Path;

namespace CyraRex
{
    /// <summary>
    /// The process screen selling position user control.
    /// </summary>
    /// <seealso cref="ITabUserControl" />
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class ProcessScreenSellingPositionUserControl : UserControl, ITabUserControl
    {
        /// <summary>
        /// The owner window
        /// </summary>
        private Window _owner;

        /// <summary>
        /// The data collection
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The thread utilities
        /// </summary>
        private IxriNo.DataWarehouse.Models.ThreadUtilities _threadUtilities;

        /// <summary>
        /// Gets the identification.
        /// </summary>
        /// <value>
        /// The identification.
        /// </value>
        public string Identification { get; set; }

        /// <summary>
        /// Is before first run.
        /// </summary>
        private bool _isFirstRun = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessScreenSellingPositionUserControl" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="dataCollection">The dataCollection.</param>
        /// <param name="threadUtilities">The threadUtilities.</param>
        /// <param name="identification">The identification.</param>
        public ProcessScreenSellingPositionUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // Must run before InitializeDataGrid below, because Filter assigns to
            // DataGridReceiving and DataGridDelivery, which only exist once the generated
            // component setup has run.
            InitializeComponent();

            // The dependencies are only stored here; _dataCollection is read later in
            // Window_Loaded, so it has to be non-null by the time the control is loaded.
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.Identification = identification;

            // Runs before the control is loaded, so both grids already have rows the first time
            // they are shown.
            this.InitializeDataGrid();

            // Timer creation waits for Loaded so it only starts once the control actually joins a
            // visual tree.
            this.Loaded += Window_Loaded;
        }

        /// <summary>
        /// Handles the <see cref="FrameworkElement.Loaded" /> event.
        /// </summary>
        /// <param name="sender">The <see cref="object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The timer is kept only in a local variable and in its Tick subscription, so nothing
            // in this class can stop it later.
            var dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            // TimeSpan(hours, minutes, seconds) normalizes larger values, so a setting of 90 gives
            // 1 minute 30 seconds; a negative setting makes the Interval setter throw.
            dispatcherTimer.Interval = new TimeSpan(0, 0, this._dataCollection.Configuration.ProcessScreenSellingTimerTickSeconds);
            dispatcherTimer.Start();

            // Loaded can fire again each time a tab control re-attaches this control, so
            // unsubscribing after the first run keeps it to a single timer.
            this.Loaded -= Window_Loaded;
        }

        /// <summary>
        /// Handles the Tick event of the dispatcherTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Initializes the data grid.
        /// </summary>
        private void InitializeDataGrid()
        {
            // Any exception from Filter stops here, so the constructor still finishes even if a
            // grid could not be filled; if the failure comes after the first grid is assigned,
            // that grid keeps its rows.
            try
            {
                this.Filter(); ;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Filter the processscreen items.
        /// </summary>
        public void Filter()
        {
            // Rows are built in a fixed order, and that order is the order they appear in the
            // grid, since the list is handed over as ItemsSource unchanged.
            List<MockProcessScreenSellingPositionPurchase> receivingMockItems = new List<MockProcessScreenSellingPositionPurchase>();
            MockProcessScreenSellingPositionPurchase objectReceivingMock = new MockProcessScreenSellingPositionPurchase();
            objectReceivingMock.Eingang = "10.02.2018";
            objectReceivingMock.Artikel = "Display XYZ";
            objectReceivingMock.Anzunehmen = "10 / 10";
            // Both count strings are plain text with a shared total; their first numbers add up to
            // it in every row, for example 20 + 10 = 30 in the third row.
            objectReceivingMock.Angenommen = "0 / 10";
            objectReceivingMock.Lieferant = "Display-Distri ABC";
            objectReceivingMock.Projekt = "Astana Sphere";
            objectReceivingMock.Ausgang = "20.02.2018";
            // BrushConverter parses the hex string and returns an object, so the result is cast to
            // SolidColorBrush; "#FF0000" gives red and "#FFFFFF" gives white, and the first three
            // rows are red while the last two are white.
            objectReceivingMock.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
            receivingMockItems.Add(objectReceivingMock);

            MockProcessScreenSellingPositionPurchase objectReceivingMock2 = new MockProcessScreenSellingPositionPurchase();
            objectReceivingMock2.Eingang = "10.02.2018";
            objectReceivingMock2.Artikel = "Display ABC";
            objectReceivingMock2.Anzunehmen = "20 / 20";
            objectReceivingMock2.Angenommen = "0 / 20";
            objectReceivingMock2.Lieferant = "Display-Distri ABC";
            objectReceivingMock2.Projekt = "Astana Sphere";
            objectReceivingMock2.Ausgang = "20.02.2018";
            objectReceivingMock2.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
            receivingMockItems.Add(objectReceivingMock2);

            MockProcessScreenSellingPositionPurchase objectReceivingMock3 = new MockProcessScreenSellingPositionPurchase();
            objectReceivingMock3.Eingang = "10.02.2018";
            objectReceivingMock3.Artikel = "Display GHI";
            objectReceivingMock3.Anzunehmen = "20 / 30";
            objectReceivingMock3.Angenommen = "10 / 30";
            objectReceivingMock3.Lieferant = "Display-Distri ABC";
            objectReceivingMock3.Projekt = "Astana Sphere";
            objectReceivingMock3.Ausgang = "20.02.2018";
            objectReceivingMock3.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
            receivingMockItems.Add(objectReceivingMock3);

            MockProcessScreenSellingPositionPurchase objectReceivingMock4 = new MockProcessScreenSellingPositionPurchase();
            objectReceivingMock4.Eingang = "17.02.2018";
            objectReceivingMock4.Artikel = "Frame ABC";
            objectReceivingMock4.Anzunehmen = "60 / 60";
            objectReceivingMock4.Angenommen = "0 / 60";
            objectReceivingMock4.Lieferant = "Frame-Hersteller 0815";
            objectReceivingMock4.Projekt = "Astana Sphere";
            objectReceivingMock4.Ausgang = "20.02.2018";
            objectReceivingMock4.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
            receivingMockItems.Add(objectReceivingMock4);

            MockProcessScreenSellingPositionPurchase objectReceivingMock5 = new MockProcessScreenSellingPositionPurchase();
            objectReceivingMock5.Eingang = "17.02.2018";
            objectReceivingMock5.Artikel = "Projektor XYZ";
            objectReceivingMock5.Anzunehmen = "2 / 2";
            objectReceivingMock5.Angenommen = "0 / 2";
            objectReceivingMock5.Lieferant = "Projektor-Distri 123";
            objectReceivingMock5.Projekt = "Festinstallation in Taufkirchen";
            objectReceivingMock5.Ausgang = "20.02.2018";
            objectReceivingMock5.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
            receivingMockItems.Add(objectReceivingMock5);

            // Assigning a new list replaces the whole item source; a List does not notify the grid
            // of later changes, so rows added after this line would not appear.
            this.DataGridReceiving.ItemsSource = receivingMockItems;

            // The second grid uses a different row class whose column set differs from the first,
            // so the two lists cannot share a type.
            List<MockProcessScreenSellingPositionSelling> deliveryMockItems = new List<MockProcessScreenSellingPositionSelling>();
            MockProcessScreenSellingPositionSelling objectDeliveryMock = new MockProcessScreenSellingPositionSelling();
            objectDeliveryMock.Ausgang = "10.02.2018";
            objectDeliveryMock.Artikel = "Display XYZ";
            // This text holds a mark followed by two counts in parentheses; the rows marked ✘ are
            // exactly the red rows and those marked ✓ are the white rows.
            objectDeliveryMock.Vorhanden = "✘ (0 / 10)";
            objectDeliveryMock.Liefern = "10 / 10";
            objectDeliveryMock.Geliefert = "0 / 10";
            objectDeliveryMock.Lieferant = "Display-Distri ABC";
            objectDeliveryMock.Projekt = "Astana Sphere";
            objectDeliveryMock.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
            deliveryMockItems.Add(objectDeliveryMock);

            MockProcessScreenSellingPositionSelling objectDeliveryMock2 = new MockProcessScreenSellingPositionSelling();
            objectDeliveryMock2.Ausgang = "10.02.2018";
            objectDeliveryMock2.Artikel = "Display ABC";
            objectDeliveryMock2.Vorhanden = "✘ (5 / 20)";
            objectDeliveryMock2.Liefern = "20 / 20";
            objectDeliveryMock2.Geliefert = "0 / 20";
            objectDeliveryMock2.Lieferant = "Display-Distri ABC";
            objectDeliveryMock2.Projekt = "Astana Sphere";
            objectDeliveryMock2.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
            deliveryMockItems.Add(objectDeliveryMock2);

            MockProcessScreenSellingPositionSelling objectDeliveryMock3 = new MockProcessScreenSellingPositionSelling();
            objectDeliveryMock3.Ausgang = "10.02.2018";
            objectDeliveryMock3.Artikel = "Display GHI";
            objectDeliveryMock3.Vorhanden = "✘ (10 / 30)";
            objectDeliveryMock3.Liefern = "30 / 30";
            objectDeliveryMock3.Geliefert = "0 / 30";
            objectDeliveryMock3.Lieferant = "Display-Distri ABC";
            objectDeliveryMock3.Projekt = "Astana Sphere";
            objectDeliveryMock3.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
            deliveryMockItems.Add(objectDeliveryMock3);

            MockProcessScreenSellingPositionSelling objectDeliveryMock4 = new MockProcessScreenSellingPositionSelling();
            objectDeliveryMock4.Ausgang = "17.02.2018";
            objectDeliveryMock4.Artikel = "Frame ABC";
            // Here the first count equals the total (60 / 60), matching the ✓ mark, while the rows
            // above show a first count below the total along with ✘.
            objectDeliveryMock4.Vorhanden = "✓ (60 / 60)";
            objectDeliveryMock4.Liefern = "30 / 60";
            objectDeliveryMock4.Geliefert = "30 / 60";
            objectDeliveryMock4.Lieferant = "Frame-Hersteller 0815";
            objectDeliveryMock4.Projekt = "Astana Sphere";
            objectDeliveryMock4.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
            deliveryMockItems.Add(objectDeliveryMock4);

            MockProcessScreenSellingPositionSelling objectDeliveryMock5 = new MockProcessScreenSellingPositionSelling();
            objectDeliveryMock5.Ausgang = "17.02.2018";
            objectDeliveryMock5.Artikel = "Projektor XYZ";
            objectDeliveryMock5.Vorhanden = "✓ (2 / 2)";
            objectDeliveryMock5.Liefern = "0 / 2";
            objectDeliveryMock5.Geliefert = "0 / 2";
            objectDeliveryMock5.Lieferant = "Projektor-Distri 123";
            objectDeliveryMock5.Projekt = "Festinstallation in Taufkirchen";
            objectDeliveryMock5.HighlightingColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
            deliveryMockItems.Add(objectDeliveryMock5);

            // Done last, so the delivery grid is filled only after every earlier step in Filter
            // has finished without an exception.
            this.DataGridDelivery.ItemsSource = deliveryMockItems;
        }

        /// <summary>
        /// Row type for the first grid; it is private and used only within this control, and every
        /// column value is a preformatted string apart from the highlight brush.
        /// </summary>
        private class MockProcessScreenSellingPositionPurchase
        {
            public string Eingang { get; set; }
            public string Artikel { get; set; }
            public string Anzunehmen { get; set; }
            public string Angenommen { get; set; }
            public string Lieferant { get; set; }
            public string Projekt { get; set; }
            public string Ausgang { get; set; }
            public System.Windows.Media.SolidColorBrush HighlightingColor { get; set; }
        }

        /// <summary>
        /// Row type for the second grid, built the same way: string columns plus one highlight
        /// brush per row.
        /// </summary>
        private class MockProcessScreenSellingPositionSelling
        {
            public string Ausgang { get; set; }
            public string Artikel { get; set; }
            public string Vorhanden { get; set; }
            public string Liefern { get; set; }
            public string Geliefert { get; set; }
            public string Lieferant { get; set; }
            public string Projekt { get; set; }
            public System.Windows.Media.SolidColorBrush HighlightingColor { get; set; }
        }

        /// <summary>
        /// Disable selection changes in datagrids.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The argument me.</param>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A failure here is logged instead of allowed to leave the event handler.
            try
            {
                // The same handler can serve both grids, so the grid is taken from sender instead
                // of a named field.
                var dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    // Clearing the selection raises SelectionChanged once more for the same grid;
                    // on that pass SelectedItem is already null, so setting it again changes
                    // nothing and no further event follows.
                    dataGrid.SelectedItem = null;
                    // Refresh rebuilds the item view so the row that was clicked is shown without
                    // its selected look; the null-conditional skips this if Items is null.
                    dataGrid.Items?.Refresh();
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the Log extension with a null argument, and the handler
                // returns normally afterward.
                ex.Log(null);
            }
        }
    }
}
