/*
 * Shows a window where the user picks one transport from a grid, narrowed by a text search and a
 * transport type, with any transports passed in as excluded hidden. The constructor loads the type
 * list, wires the filter buttons, builds the grid columns, translates the captions and binds the
 * save and cancel commands to keys. On load, Filter refills the grid from TransportSqlFilter,
 * limited to the current user's warehouses, and drops excluded entries by Hashcode. A confirmed
 * selection is stored in CurrentTransport and Saved is set before the window closes, so a caller
 * reads Saved afterwards to tell a choice from a cancel.
 */
using CyraRex.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for TransportChooseHandler.xaml
    /// </summary>
    public partial class TransportChooseHandler : Window
    {
        /// <summary>
        /// Becomes true only in SaveButton_Click when a row is selected. It stays false when the
        /// window is closed through cancel, Escape or any other path.
        /// </summary>
        private bool _saved;
        private Transport _currentTransport;
        private DataCollection _dataCollection;
        /// <summary>
        /// Transports to hide, matched by Hashcode. It is never null once the constructor has run.
        /// </summary>
        private List<Transport> _notVisibleTransport;

        public bool Saved { get { return _saved; } }
        public Transport CurrentTransport { get { return _currentTransport; } }
        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public TransportChooseHandler(DataCollection dataCollection, List<Transport> notVisibleTransport = null)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _notVisibleTransport = notVisibleTransport;

            // A null argument becomes an empty list so the Any checks need no null test. An empty
            // list hides nothing.
            if (_notVisibleTransport == null)
            {
                _notVisibleTransport = new List<Transport>();
            }

            // The type chosen here feeds Filter. Its SelectionChanged handler below reruns the
            // query.
            ComboBoxFilterTransportType.ItemsSource = _dataCollection.TransportTypeCollection;
            ResetButton.Button.Click += ResetFilter;
            SearchButton.Button.Click += ButtonFilter;
            InitializeDatagridTransport();
            TranslateControls(dataCollection);
            HandleCommandBindings();
            TextBoxFilterSearchTransport.Focus();
        }

        public void HandleCommandBindings()
        {
            // The bindings sit on the window, so the key gestures added below reach these handlers
            // from any focused control. The buttons use the same commands, so a click runs the
            // same code.
            CommandBinding saveBinding = new CommandBinding(CommandSave, SaveButton_Click);
            this.CommandBindings.Add(saveBinding);
            SaveButton.Command = CommandSave;
            CommandBinding cancelBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cancelBinding);
            CancelButton.Command = CommandCancel;
            // Ctrl+S and Ctrl+Return both save, and Escape with no modifier cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void InitializeDatagridTransport()
        {
            DataGridTransport.Columns.Clear();
            // Columns come from the configuration's TransportColumns. They are cleared first so
            // that a second call does not duplicate them.
            DataGridControls.RenderDataGridColumns(DataGridTransport, _dataCollection.Configuration.TransportColumns, true);
            var transports = _dataCollection.TransportCollection.Where(t => !_notVisibleTransport.Any(nt => nt.Hashcode == t.Hashcode)).ToList();

            DataGridControls.AssignDataToDataGrid(DataGridTransport, _dataCollection.TransportCollection);
            DataGridTransport.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialised before the translator is fetched, so the captions use the
            // current culture.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "SelectTransport");
            controlTranslator.TranslateButton(this.SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(this.CancelButton, "ButtonCancel");
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no row selected, a validation popup appears and the window stays open with
                // _saved unchanged.
                if (DataGridTransport.SelectedItem != null)
                {
                    _currentTransport = (Transport)DataGridTransport.SelectedItem;
                    _saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseTransport"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, which leaves the window open.
                ex.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridTransport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click takes the save path. Double-clicking with nothing selected shows the
            // same popup.
            SaveButton_Click(sender, e);
        }

        private void ResetFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                TextBoxFilterSearchTransport.Text = string.Empty;
                ComboBoxFilterTransportType.SelectedItem = null;
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxFilterSearchTransport_KeyUp_1(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Return runs the filter, so typing alone does not refresh the grid.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterTransportType_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Filter()
        {
            // A null SelectedItem casts to a null TransportType when no type is chosen. The search
            // text, the user's warehouses and the flag are passed through as given.
            var transports = TransportSqlFilter.Filter(this._dataCollection, TextBoxFilterSearchTransport.Text, (TransportType)ComboBoxFilterTransportType.SelectedItem, null, null, null, _dataCollection.CurrentUser.Warehouses, true);
            // Exclusion is applied after the query. For example, if the query returns 5 transports
            // and one shares a Hashcode with an excluded entry, the grid shows 4.
            transports = transports.Where(t => !_notVisibleTransport.Any(nt => nt.Hashcode == t.Hashcode)).ToList();
            DataGridControls.AssignDataToDataGrid(DataGridTransport, transports);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Running Filter here replaces whatever the constructor put in the grid with the
                // query result, minus the excluded transports.
                Filter();
                // The splash screen is stopped only after the first fill, and Activate then brings
                // this window to the front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Owner is null when none was set. Otherwise focus goes back to the owning window
                // after closing.
                if (Owner != null) { Owner.Activate(); }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
