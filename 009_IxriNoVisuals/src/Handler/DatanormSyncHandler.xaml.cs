/*
 * Shows the Datanorm helper entries in a grid, lets the user filter them by name and mark entries,
 * and on save hands the marked ones to DatanormController. The entries are loaded once in the
 * constructor. Each render then sorts and filters that in-memory list again. The constructor has
 * to assign the data collection, build the columns and load the list before the first render,
 * because ReRenderDataGrid reads the list and the search box. Save, Cancel and their key gestures
 * run through routed commands. The Saved flag tells the caller whether the sync finished.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Properties;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class DatanormSyncHandler : Window
    {
        /// <summary>
        /// Becomes true only after both controller calls in Save return. It stays false on cancel
        /// or when Save throws.
        /// </summary>
        public bool Saved { get; set; }
        private DataCollection _dataCollection;
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Filtering never reloads this list. Save reads Sync from here, not from the filtered grid
        /// rows, so marked entries hidden by the filter are still saved.
        /// </summary>
        private List<DatanormHelper> _datanormHelpers;

        /// <summary>
        /// True only while ResetFilter clears the search box. The KeyUp handler renders nothing
        /// while it is set.
        /// </summary>
        private bool _lockFilter;

        public DatanormSyncHandler(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            HandleCommandBindings();

            InitializeDataGrid();

            // Must run before ReRenderDataGrid at the end of the constructor, which enumerates
            // this list.
            _datanormHelpers = DatanormController.GetAllDatanormHelper(_dataCollection, false);

            TranslateControls(dataCollection);

            ResetButton.Button.Click += ResetFilter;
            SearchButton.Button.Click += SearchFilter;
            TextBoxFilterSearchMaterial.KeyUp += TextBoxFilterSearchMaterial_KeyUp_1;
            // Focus goes to the search box so the user can type a filter and press Return at once.
            TextBoxFilterSearchMaterial.Focus();

            ReRenderDataGrid();
        }

        public void HandleCommandBindings()
        {
            var saveCommandBinding = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(saveCommandBinding);
            SaveButton.Command = CommandSave;

            var cancelCommandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cancelCommandBinding);
            CancelButton.Command = CommandCancel;

            // Ctrl+S and Ctrl+Return both save, and Escape with no modifier cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        public void InitializeDataGrid()
        {
            // The columns come from the configuration's DatanormColumns, so the grid layout
            // follows the configuration.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DatanormColumns);
        }

        public void ReRenderDataGrid()
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            // Each render starts again from the full list sorted by name. The current search text
            // is applied from scratch, so clearing it shows every entry again.
            var matches = _datanormHelpers.OrderBy(d => d.Name).ToList();

            var search = this.TextBoxFilterSearchMaterial.Text;

            if (!string.IsNullOrEmpty(search))
            {
                // Case-insensitive substring match: with search "bolt", the name "Hex BOLT M8"
                // stays. An empty box skips filtering.
                matches = matches.Where(m => m.Name.Contains(search, StringComparison.InvariantCultureIgnoreCase)).ToList();
            }

            // Clearing the source first makes the grid rebuild its rows from the new list.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = matches;

            SplashScreenFactory.StopSplashScreen();
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "DatanormArticleSync");
            controlTranslator.TranslateButton(this.SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(this.CancelButton, "ButtonCancel");
            // The label is not a window or button, so its text is read straight from the
            // translation collection.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public void Save()
        {
            // Only entries with Sync set are passed on. If nothing is marked, an empty list still
            // goes through both calls.
            var temporarySelectedMaaterial = _datanormHelpers.Where(d => d.Sync).ToList();
            DatanormController.UpdateSync(_dataCollection, temporarySelectedMaaterial);
            // Runs after the selection is stored. If either call throws, Saved stays false and
            // SaveButton_Click logs the error.
            DatanormController.SyncDatanormToIxrino(_dataCollection);

            Saved = true;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                // Closing only after Save returns keeps the window open when saving fails.
                Close();
            }
            catch (Exception ex)
            {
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

        private void ResetFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                _lockFilter = true;
                TextBoxFilterSearchMaterial.Text = string.Empty;
                _lockFilter = false;
                // Renders with the now empty search, so every entry shows.
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SearchFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxFilterSearchMaterial_KeyUp_1(object sender, KeyEventArgs e)
        {
            try
            {
                if (!_lockFilter)
                {
                    // Only Return re-renders. Other keys only change the text.
                    if (e.Key == Key.Return || e.Key == Key.Return)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops a splash screen if one is still showing and brings this window to the
                // front.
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
                // Gives focus back to the owning window, if any, after this one closes.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
