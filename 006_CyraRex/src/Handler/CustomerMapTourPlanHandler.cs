/*
 * Builds a window where a user picks customers from a Google map into an ordered tour and edits
 * that order in a data grid. The constructor writes an HTML map page to a temp file and loads it
 * into the WebBrowser. When loading finishes, markers are placed for the given customers (add
 * mode) or for the tour's destinations (edit mode). Clicking a marker calls back through
 * window.external into HtmlInteropInternalClass. That class appends to the static
 * SelectedCustomersForTour, whose change handler creates a TourDestination in the static
 * tourDestinations list that the grid shows. Grid commands reorder, remove, cancel or save those
 * destinations.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using GoogleMaps.LocationServices;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.IO;
using System.Runtime.InteropServices;

namespace CyraRex.Handler {
    /// <summary>
    /// Interaktionslogik für CustomerMapTourPlanHandler.xaml
    /// </summary>
    public partial class CustomerMapTourPlanHandler : Window {
        /// <summary>
        /// Set to true only when an edit-mode tour is saved; add mode and cancel leave it false.
        /// </summary>
        bool _saved = false;
        EditMode _editMode;
        Tour _tour;
        DataCollection _dataCollection;
        public bool Saved {
            get {
                return _saved;
            }
        }
        /// <summary>
        /// Customers whose markers are drawn when the page loads in add mode; in edit mode they are
        /// taken from the tour's destinations.
        /// </summary>
        public List<Customer> SelectedCustomers { get; set; }
        /// <summary>
        /// Static so the scripting object, which holds no reference to this window, can append to
        /// it; each constructor replaces it and subscribes its own change handler.
        /// </summary>
        public static ObservableCollection<Customer> SelectedCustomersForTour { get; set; }
        /// <summary>
        /// Static working list of the tour's destinations, replaced by each constructor; the grid
        /// shows it sorted by Order.
        /// </summary>
        public static List<TourDestination> tourDestinations { get; set; }
        /// <summary>
        /// Destinations removed in this session, kept so cancel can clear their IsDeleted flag
        /// again.
        /// </summary>
        public List<TourDestination> deletedTourDestinations = new List<TourDestination>();
        public List<TourDestination> oldTourDestinations = new List<TourDestination>();
        /// <summary>
        /// Order each destination had when the window opened in edit mode, keyed by instance;
        /// cancel writes these back, and in add mode it stays empty.
        /// </summary>
        private Dictionary<TourDestination, int> _originalOrders = new Dictionary<TourDestination, int>();

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();
        public RoutedCommand CommandAddCustomer = new RoutedCommand();
        public RoutedCommand CommandUp = new RoutedCommand();
        public RoutedCommand CommandDown = new RoutedCommand();
        /// <summary>
        /// Filled by HandleCommandBindings; Dictionary.Add throws on a repeated key, so that method
        /// may run only once per window.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// While true, ReRenderDataGrid does nothing, so the delete loop can walk SelectedItems
        /// without the grid's source being swapped underneath it.
        /// </summary>
        private bool _noRefresh;

        /// <summary>
        /// Add mode: starts a new empty tour; destinations are created only as customers are picked
        /// on the map. InitializeComponent must come first because InitializeMapHTMLFile sets
        /// WebBrowser.Source.
        /// </summary>
        public CustomerMapTourPlanHandler(DataCollection dataCollection, List<Customer> customers) {
            InitializeComponent();
            InitializeMapHTMLFile();
            _editMode = EditMode.Add;
            _dataCollection = dataCollection;
            SelectedCustomers = customers;
            _tour = new Tour();
            SelectedCustomersForTour = new ObservableCollection<Customer>();
            tourDestinations = new List<TourDestination>();
            // Subscribed after the collection is created, so every later add creates a
            // TourDestination.
            SelectedCustomersForTour.CollectionChanged += SelectedCustomersChangedEvent;
            TranslateControls(dataCollection);
            InitializeDataGrid();
            HandleCommandBindings();
        }

        /// <summary>
        /// Edit mode: loads the tour's stored destinations and records their orders so that cancel
        /// can restore them.
        /// </summary>
        public CustomerMapTourPlanHandler(DataCollection dataCollection, Tour tour) {
            InitializeComponent();
            InitializeMapHTMLFile();
            _editMode = EditMode.Edit;
            _dataCollection = dataCollection;
            _tour = tour;
            SelectedCustomers = new List<Customer>();
            SelectedCustomersForTour = new ObservableCollection<Customer>();
            // Loaded from the data collection by the tour's hashcode, not copied from
            // _tour.TourDestinations.
            tourDestinations = _dataCollection.GetToursDestinationsForTour(_tour.Hashcode);
            // Customers come from _tour.TourDestinations, while the grid list comes from the call
            // above.
            _tour.TourDestinations.ForEach(td => { SelectedCustomers.Add(td.Customer); });
            SelectedCustomers.ForEach(sc => { SelectedCustomersForTour.Add(sc); });
            oldTourDestinations.AddRange(tourDestinations);
            // Recorded before any command can change Order, so these are the values cancel
            // restores.
            oldTourDestinations.ForEach(td => { _originalOrders[td] = td.Order; });
            // Subscribed only after the initial adds above; otherwise each preloaded customer
            // would create a second destination.
            SelectedCustomersForTour.CollectionChanged += SelectedCustomersChangedEvent;
            TranslateControls(dataCollection);
            InitializeDataGrid();
            HandleCommandBindings();
        }

        /// <summary>
        /// Binds each command to its executed handler and, for save, delete, up and down, to a
        /// can-execute check; cancel and add-customer have no check and so stay enabled.
        /// </summary>
        public void HandleCommandBindings() {
            // Save
            CommandBinding saveBinding = new CommandBinding(CommandSave, CommandSaveExecuted, CanSaveTour);
            this.CommandBindings.Add(saveBinding);
            _commandCollection.Add("CommandSave", CommandSave);
            ButtonSaveTour.Command = CommandSave;
            // Delete
            CommandBinding deleteBinding = new CommandBinding(CommandDelete, CommandDeleteExecuted, CanDeleteTour);
            this.CommandBindings.Add(deleteBinding);
            _commandCollection.Add("CommandDelete", CommandDelete);
            ButtonDelete.Command = CommandDelete;
            // Cancel
            CommandBinding cancelBinding = new CommandBinding(CommandCancel, CommandCancelExecuted);
            this.CommandBindings.Add(cancelBinding);
            _commandCollection.Add("CommandCancel", CommandCancel);
            ButtonCancel.Command = CommandCancel;
            // AddCustomer
            CommandBinding addBinding = new CommandBinding(CommandAddCustomer, CommandAddCustomerExecuted);
            this.CommandBindings.Add(addBinding);
            _commandCollection.Add("CommandAddCustomer", CommandAddCustomer);
            ButtonAddCustomer.Command = CommandAddCustomer;
            // Up
            CommandBinding upBinding = new CommandBinding(CommandUp, CommandUpExecuted, CanChangeIndexUp);
            this.CommandBindings.Add(upBinding);
            _commandCollection.Add("CommandUp", CommandUp);
            ButtonUp.Command = CommandUp;
            // Down
            CommandBinding downBinding = new CommandBinding(CommandDown, CommandDownExecuted, CanChangeIndexDown);
            this.CommandBindings.Add(downBinding);
            _commandCollection.Add("CommandDown", CommandDown);
            ButtonDown.Command = CommandDown;
        }
        #region CommandBinding methods

        /// <summary>
        /// Enabled only for a single selected row that is not first. Example: with 3 rows,
        /// selecting index 0 disables Up and selecting index 2 enables it.
        /// </summary>
        private void CanChangeIndexUp(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = DataGridSelectedCustomers.SelectedItems.Count == 1 && DataGridSelectedCustomers.Items.IndexOf(DataGridSelectedCustomers.SelectedItem as TourDestination) > 0;
        }

        /// <summary>
        /// Enabled only for a single selected row that is not last. With 3 rows, index 2 fails
        /// because 2 &lt; 2 is false.
        /// </summary>
        private void CanChangeIndexDown(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = DataGridSelectedCustomers.SelectedItems.Count == 1 && DataGridSelectedCustomers.Items.IndexOf(DataGridSelectedCustomers.SelectedItem as TourDestination) < DataGridSelectedCustomers.Items.Count - 1;
        }

        /// <summary>
        /// Saving needs at least one destination in the grid.
        /// </summary>
        private void CanSaveTour(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = DataGridSelectedCustomers.Items.Count > 0;
        }

        private void CanDeleteTour(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = DataGridSelectedCustomers.SelectedItems.Count >= 1;
        }

        /// <summary>
        /// TourController changes the destination's position in the static list, and the re-render
        /// then shows the new Order sorting; exceptions are logged, not rethrown.
        /// </summary>
        private void CommandUpExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                TourDestination moveDestination = DataGridSelectedCustomers.SelectedItem as TourDestination;
                TourController.MoveTourDestinationUp(tourDestinations, moveDestination);
                ReRenderDataGrid();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void CommandDownExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                TourDestination moveDestination = DataGridSelectedCustomers.SelectedItem as TourDestination;
                TourController.MoveTourDestinationDown(tourDestinations, moveDestination);
                ReRenderDataGrid();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens a modal customer chooser and puts a bouncing marker for the chosen customer on the
        /// map. The customer joins the tour only when that marker is clicked.
        /// </summary>
        private void CommandAddCustomerExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                PersonChooseHandler personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.Customer);
                personChooseHandler.Owner = this;
                personChooseHandler.ShowDialog();
                // A cancelled chooser, or a choice that is not a Customer, adds nothing.
                if (personChooseHandler.Saved) {
                    Customer newCustomer = personChooseHandler.CurrentPerson as Customer;
                    if (newCustomer != null) {
                        string address = newCustomer.Address;
                        MapPoint point = null;
                        // Geocoding runs only when an API key is configured; without one point
                        // stays null and no marker is drawn.
                        if (!string.IsNullOrWhiteSpace(_dataCollection.IxriNoSettings.GoogleMapsApiKey)) {
                            GoogleLocationService ls = new GoogleLocationService(_dataCollection.IxriNoSettings.GoogleMapsApiKey);
                            point = ls.GetLatLongFromAddress(address);
                        }
                        string metadata = TourController.CreateCustomerMetaData(_dataCollection, newCustomer);
                        if (point != null) {
                            // addSingleMarker adds one marker without rebuilding the others, and
                            // its bounce is stopped after animationTimer milliseconds.
                            WebBrowser.InvokeScript("addSingleMarker", new object[] { newCustomer.Name, point.Latitude, point.Longitude, address,newCustomer.Hashcode, metadata });
                        }
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Undoes this session's changes on the shared objects: restores deleted flags and original
        /// orders, reloads the tour's destinations, and closes with Saved still false.
        /// </summary>
        private void CommandCancelExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                //Recover all deleted tourDestinations
                foreach (TourDestination td in deletedTourDestinations) {
                    td.IsDeleted = false;
                }
                // Empty in add mode, so there the loop restores nothing.
                foreach (KeyValuePair<TourDestination, int> entry in _originalOrders) {
                    entry.Key.Order = entry.Value;
                }
                // Replaces any destinations merged in during this session with the stored ones.
                _tour.TourDestinations = _dataCollection.GetToursDestinationsForTour(_tour.Hashcode);
                this.Close();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes every selected row and closes the gap in Order after each one. Example: orders
        /// 0,1,2,3 with order 1 deleted become 0,1,2; a second selected row is then compared with
        /// the already shifted values.
        /// </summary>
        private void CommandDeleteExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (DataGridSelectedCustomers.SelectedItem != null) {
                    // Keeps the grid source and selection stable while SelectedItems is iterated,
                    // then refreshes once at the end.
                    _noRefresh = true;
                    for (int i = 0; i < DataGridSelectedCustomers.SelectedItems.Count; i++) {
                        TourDestination tourDestinationToDelete = DataGridSelectedCustomers.SelectedItems[i] as TourDestination;
                        // Runs before Remove, so only destinations after the deleted one shift
                        // down by one.
                        foreach (TourDestination td in tourDestinations.Where(td => td.Order > tourDestinationToDelete.Order)) {
                            td.Order = td.Order - 1;
                        }
                        tourDestinations.Remove(tourDestinationToDelete);
                        tourDestinationToDelete.IsDeleted = true;
                        deletedTourDestinations.Add(tourDestinationToDelete);
                    }
                    _noRefresh = false;
                    ReRenderDataGrid();
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Merges the working list into the tour. Add mode then opens TourHandler for the remaining
        /// tour data; edit mode just flags success and closes.
        /// </summary>
        private void CommandSaveExecuted(object sender, ExecutedRoutedEventArgs e) {
            // AddUniqueRange merges the working list into the tour's own destination list.
            _tour.TourDestinations.AddUniqueRange(tourDestinations);
            TourHandler th = new TourHandler(_dataCollection, _tour, true);
            // In add mode this window stays open if TourHandler is not saved, so the user can keep
            // editing.
            if (_editMode == EditMode.Add) {
                th.Owner = this;
                th.ShowDialog();
                if (th.Saved) {
                    Close();
                }
            } else {
                _saved = true;
                Close();
            }
        }

        #endregion

        #region Init

        /// <summary>
        /// The culture must be set up before the translator instance is taken; the no-data label is
        /// read straight from the translation collection.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection) {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator ct = ControlTranslator.Instance(dataCollection);
            this.Title = ct.TranslateCode("TitleTourPlanMapHandler");
            NoDataLabelCustomers.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            ct.TranslateButton(ButtonSaveTour, "ButtonSave");
            ct.TranslateButton(ButtonDelete, "ButtonRemove");
            ct.TranslateButton(ButtonCancel, "ButtonCancel");
            ct.TranslateButton(ButtonAddCustomer, "ButtonAdd");
        }

        /// <summary>
        /// Columns come from the configured tour-destination column set; the grid gets a sequence
        /// sorted by Order, not the list itself.
        /// </summary>
        private void InitializeDataGrid() {
            DataGridSelectedCustomers.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSelectedCustomers, _dataCollection.Configuration.TourDestinationsColumns, true);
            DataGridSelectedCustomers.ItemsSource = tourDestinations.OrderBy(td => td.Order);
        }

        /// <summary>
        /// Assigning a newly ordered sequence makes the grid pick up added or removed items and
        /// changed Order values.
        /// </summary>
        public void ReRenderDataGrid() {
            if (!_noRefresh) {
                DataGridSelectedCustomers.ItemsSource = tourDestinations.OrderBy(td => td.Order);
            }
        }

        #region JavascriptMap

        /// <summary>
        /// Geocodes each customer's address and queues it as a page location; customers without a
        /// result, or all of them when no API key is set, get no marker. The splash is closed at
        /// the end or, on failure, by the caller.
        /// </summary>
        private void SetCustomerLocationMarks(List<Customer> customers) {
            SplashScreenFactory.ShowSplashScreen();
            // only try to locate existing objects
            if (customers != null && customers.Count > 0) {
                #region For Each
                foreach (Customer customer in customers) {
                    string address = customer.Address;
                    MapPoint point = null;
                    if (!string.IsNullOrWhiteSpace(_dataCollection.IxriNoSettings.GoogleMapsApiKey)) {
                        GoogleLocationService ls = new GoogleLocationService(_dataCollection.IxriNoSettings.GoogleMapsApiKey);
                        point = ls.GetLatLongFromAddress(address);
                    }
                    string metadata = TourController.CreateCustomerMetaData(_dataCollection, customer);
                    if (point != null) {
                        // addLocation pushes to the page's locations array and, once the map
                        // exists, redraws every marker from that array.
                        WebBrowser.InvokeScript("addLocation", new object[] { customer.Name, point.Latitude, point.Longitude, address, customer.Hashcode, metadata });
                    }
                }
                #endregion
            }
            SplashScreenFactory.StopSplashScreen();
        }

        /// <summary>
        /// Same as the customer overload, but geocodes the destination's CustomerAddress while
        /// name, hashcode and metadata come from its Customer. The parameter hides the static field
        /// of the same name.
        /// </summary>
        private void SetCustomerLocationMarks(List<TourDestination> tourDestinations) {
            SplashScreenFactory.ShowSplashScreen();
            // only try to locate existing objects
            if (tourDestinations != null && tourDestinations.Count > 0) {
                #region For Each
                foreach (TourDestination td in tourDestinations) {
                    // Address taken from the destination, which may differ from the customer's
                    // current Address.
                    string address = td.CustomerAddress;
                    MapPoint point = null;
                    if (!string.IsNullOrWhiteSpace(_dataCollection.IxriNoSettings.GoogleMapsApiKey)) {
                        GoogleLocationService ls = new GoogleLocationService(_dataCollection.IxriNoSettings.GoogleMapsApiKey);
                        point = ls.GetLatLongFromAddress(address);
                    }
                    string metadata = TourController.CreateCustomerMetaData(_dataCollection, td.Customer);
                    if (point != null) {
                        WebBrowser.InvokeScript("addLocation", new object[] { td.Customer.Name, point.Latitude, point.Longitude, address, td.Customer.Hashcode, metadata });
                    }
                }
                #endregion
            }
            SplashScreenFactory.StopSplashScreen();
        }
        #endregion


        #endregion

        #region WebBrowser Scripting

        /// <summary>
        /// Sets the object that the page's window.external refers to, so selectCustomer in the
        /// script reaches SelectCustomerForTour.
        /// </summary>
        private void SetupObjectForScripting(object sender, RoutedEventArgs e) {
            // Use this object for scripting
            ((WebBrowser)sender).ObjectForScripting = new HtmlInteropInternalClass();
        }

        /// <summary>
        /// WPF's WebBrowser needs a public ComVisible object for ObjectForScripting, which is why
        /// this is a nested public class.
        /// </summary>
        [ComVisible(true)]
        public class HtmlInteropInternalClass {
            /// <summary>
            /// Called from marker clicks with the marker's id, which is the customer hashcode; the
            /// lookup uses DataCollection.CurrentInstance because this object has no reference to
            /// the window.
            /// </summary>
            public void SelectCustomerForTour(string hashcode) {
                Customer customerToAdd = DataCollection.CurrentInstance.PersonCustomer[hashcode];
                if (customerToAdd != null) {
                    CustomerMapTourPlanHandler.SelectedCustomersForTour.Add(customerToAdd);
                }
            }
        }

        /// <summary>
        /// Markers are placed only after the page has loaded, because InvokeScript needs the script
        /// functions to exist. On failure the splash is closed here, because the mark methods would
        /// not reach their own stop.
        /// </summary>
        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e) {
            try {
                if (_editMode == EditMode.Add) {
                    SetCustomerLocationMarks(this.SelectedCustomers);
                } else {
                    SetCustomerLocationMarks(tourDestinations);
                }
            } catch (Exception ex) {
                ex.Log();
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Ignores the event arguments and always turns the last customer in the collection into a
        /// destination, which matches SelectCustomerForTour appending at the end.
        /// </summary>
        private void SelectedCustomersChangedEvent(object sender, NotifyCollectionChangedEventArgs e) {
            List<TourDestination> tourDestinationsToAdd = new List<TourDestination>();
            // The new Order is the current count, which puts it at the end. Example: orders 0,1,2
            // give the new destination order 3.
            tourDestinationsToAdd.Add(TourController.CreateTourDestination(_tour, SelectedCustomersForTour.Last(), tourDestinations.Count));
            tourDestinations.AddUniqueRange(tourDestinationsToAdd);
            ReRenderDataGrid();
        }
        #endregion

        #region HTML-Interoperability

        /// <summary>
        /// Field initializers run before the constructor body, so these are set when
        /// InitializeMapHTMLFile uses them.
        /// </summary>
        private string path = TempFileController.GetIxrinoTempFilePath();
        private string filename = "CustomerMap.html";

        #region Window Initialisierung

        /// <summary>
        /// Deletes any earlier page, then writes a new one that embeds the API key and points the
        /// WebBrowser at it. Without a key nothing is written and no Source is set.
        /// </summary>
        private void InitializeMapHTMLFile() {
            string apiKey = "";
            if (File.Exists(path + filename)) {
                File.Delete(path + filename);
            }
            // Every geocoding and map step depends on this key; an empty value leaves the map
            // unloaded.
            if (!string.IsNullOrEmpty(DataCollection.CurrentInstance.IxriNoSettings.GoogleMapsApiKey)) {
                #region APIKey != null
                apiKey = DataCollection.CurrentInstance.IxriNoSettings.GoogleMapsApiKey;
                // Milliseconds a marker bounces before the script stops it; inserted into both
                // setTimeout calls.
                var animationTimer = 3000;
                // The page keeps a locations array and a markers array. addLocation queues entries
                // and, once the map exists, redraws all markers; initialize draws the entries
                // queued before it ran. Hovering opens an info window with the name and address
                // passed through escapeHtml, and clicking calls selectCustomer, which goes to
                // window.external. toggleBounce finds a marker by id.
                string strPage = @"<html xmlns='http://www.w3.org/1999/xhtml' xmlns:v='urn:schemas-microsoft-com:vml' style='width:98%; height:97%'>
<head>
<meta http-equiv='X-UA-Compatible' content='IE=EDGE' />
<meta name='viewport' content='initial-scale=1.0, user-scalable=no' />
<script type='text/javascript' 
src='https://maps.google.com.mx/maps/api/js?sensor=true&language=de&key=" + apiKey + @"'></script>
<script src='https://google-maps-utility-library-v3.googlecode.com/svn/trunk/markerclusterer/src/markerclusterer.js'>
</script><script type='text/javascript'>
var map;
var contentString;
var locations = [];
var markers = [];
var counter = 0;
var infowindow = new google.maps.InfoWindow();
   
  
  function initialize() {

    var latlng = new google.maps.LatLng(52.520, 8.404);
    var myOptions = {
      zoom: 5,
      center: latlng,
      mapTypeId: google.maps.MapTypeId.ROADMAP,
	  disableDefaultUI: true
    };
    map = new google.maps.Map(document.getElementById('map_canvas'), myOptions);
	addMarker();
  }

  
</script>
</head>
<body onload='initialize()'  style='width:100%; height:100%'>
<div id='map_canvas' style='width:100%; height:100%'></div>
<script type='text/javascript'>
   
	function addLocation( Name, Lat, Lon, Address, Number, highlighted ){
		locations.push([Name, Lat, Lon, Address, Number, highlighted]);
		if (map) {
			deleteMarkers();
			addMarker();
		}
	}

	function escapeHtml( text ) {
		return String(text).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/\x22/g, '&quot;').replace(/'/g, '&#39;');
	}
	
	function addMarker() {    
		for (var i = 0; i < locations.length; i++) {		
			// init markers		
				var marker = new google.maps.Marker({
					position: new google.maps.LatLng(locations[i][1],locations[i][2]),
					map: map,
					id: locations[i][4],
									title: locations[i][0],
					animation: google.maps.Animation.DROP
			    });
			
	
			// process multiple info windows
			(function(marker, i) {
				// add click event
				google.maps.event.addListener(marker, 'mouseover', function() {
					infowindow = new google.maps.InfoWindow({
						content: escapeHtml(locations[i][0])+'<br>'+escapeHtml(locations[i][3])+'<center><br>'+locations[i][5]+'</center>'
					});
					infowindow.open(map, marker);
		            if (marker.getAnimation() !== null) {
						marker.setAnimation(null);
		            }
		        });
				marker.addListener('mouseout', function() {
					infowindow.close();
				});
				marker.addListener('click', function() {
					selectCustomer( locations[i][4] );
				});
			})(marker, i);	
			
			markers.push(marker);
		}
	}
	
	
	function toggleBounce( customerid ) {
			const marker = markers.find(function(mark){ return mark.id === customerid });
			if( marker !== undefined ){
				marker.setAnimation(google.maps.Animation.BOUNCE);
				setTimeout(function(){ marker.setAnimation(null); }, " + animationTimer.ToString() + @");
			}
	} 		
	function addSingleMarker( Name, Lat, Lon, Address, Number, highlighted ) {    	
			var marker = new google.maps.Marker({
				position: new google.maps.LatLng(Lat, Lon),
				map: map,
				id: Number,
				title: Name,
				animation: google.maps.Animation.BOUNCE
		    });			

		(function(marker) {
				setTimeout(function(){ marker.setAnimation(null); }, " + animationTimer.ToString() + @");
			// add click event
			google.maps.event.addListener(marker, 'mouseover', function() {
				infowindow = new google.maps.InfoWindow({
					content:  escapeHtml(Name)+'<br>'+escapeHtml(Address)+'<br><center>'+highlighted+'</center>'
				});
				infowindow.open(map, marker);
	            if (marker.getAnimation() !== null) {
					marker.setAnimation(null);
	            }
	          });
			  
			marker.addListener('mouseout', function() {
				infowindow.close();
			});
			marker.addListener('click', function() {
				selectCustomer( Number );
			});
                     
		})(marker);	
	
		markers.push(marker);
	}
	
	
	
	
	function selectCustomer( hashcode ){
		window.external.SelectCustomerForTour( hashcode );
	}
    function deleteMarkers() {
		setMapOnAll(null);
		markers = [];
    }
    function setMapOnAll(map) {
		for (let i = 0; i < markers.length; i++) {
			markers[i].setMap(map);
		}
	}
</script>
</body>
</html>";
                // Written through Path.Combine, while the existence checks join path and filename
                // directly.
                FileStream fs = File.Create(Path.Combine(path, filename));
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(strPage);
                sw.Close();
                fs.Close();
                // Setting Source starts navigation, and WebBrowser_LoadCompleted runs when that
                // finishes.
                WebBrowser.Source = new Uri(Path.Combine(path, filename));
                #endregion
            }
        }

        /// <summary>
        /// Closes a splash screen that may still be showing when the window appears, then brings
        /// the window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owner and removes the generated map page from the temp folder.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            try {
                if (Owner != null) {
                    Owner.Activate();
                }
                if (File.Exists(path + filename)) {
                    File.Delete(path + filename);
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// With exactly one row selected, makes the matching map marker bounce; multiple or empty
        /// selections do nothing.
        /// </summary>
        private void DataGridSelectedCustomers_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                // new selected item? - switch active marker
                if (DataGridSelectedCustomers.SelectedItems.Count == 1) {
                    WebBrowser.InvokeScript("toggleBounce", new object[] { (DataGridSelectedCustomers.SelectedItem as TourDestination).CustomerHashcode });
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// Moves each selected destination up or down, but passes a copy made by ToList, so any
        /// reordering of that list does not reach tourDestinations; the grid is not re-rendered
        /// here.
        /// </summary>
        private void MoveSelectedItem(bool moveDown = false) {
            for (int i = 0; i < DataGridSelectedCustomers.SelectedItems.Count; i++) {
                TourDestination selectedDestination = DataGridSelectedCustomers.SelectedItems[i] as TourDestination;
                if (moveDown) {
                    TourController.MoveTourDestinationDown(tourDestinations.ToList(), selectedDestination);
                } else {
                    TourController.MoveTourDestinationUp(tourDestinations.ToList(), selectedDestination);
                }
            }
        }
        #endregion
    }
}
