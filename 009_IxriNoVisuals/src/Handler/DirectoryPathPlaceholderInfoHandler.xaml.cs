/*
 * Lists the directory path placeholders returned by DirectoryPathPlaceholder.GetPlaceholders in a
 * grid whose columns come from the configuration. The user can narrow the rows with a text filter
 * and copy a row's placeholder through a context menu. Initialize runs in a fixed order: controls,
 * shared data collection and translator, columns, translated texts, command and menu, then the
 * item source. The menu item only raises a window-level routed command, whose binding runs
 * CopyPropertyToClipboard. Each change of the filter text installs a new item filter on the grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Zeigt Platzhalter für Verzeichnispfade
    /// </summary>
    public partial class DirectoryPathPlaceholderInfoHandler : Window
    {
        #region fields
        /// <summary>
        /// Both fields are set in Initialize before any other method runs, and TranslateControls
        /// and HandleCommandBindings read them.
        /// </summary>
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        #endregion

        #region constructor
        /// <summary>
        /// Konstrtuktor
        /// </summary>
        public DirectoryPathPlaceholderInfoHandler()
        {
            Initialize();
        }
        #endregion

        #region methods
        private void Initialize()
        {
            InitializeComponent();

            // Prepare
            _dataCollection = DataCollection.CurrentInstance;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);
            DataGridControls.RenderDataGridColumns(DataGridAllDirecotryPathPlaceholder, _dataCollection.Configuration.DirectoryPathPlaceholderColumns, true);
            
            TranslateControls();
            HandleCommandBindings();

            DataGridAllDirecotryPathPlaceholder.ItemsSource = DirectoryPathPlaceholder.GetPlaceholders();
        }

        private void HandleCommandBindings()
        {
            CommandBinding bindCopyPropertyToClipboard = new CommandBinding(CommandCopyPropertyToClipboard, this.CopyPropertyToClipboard);
            this.CommandBindings.Add(bindCopyPropertyToClipboard);

            // The menu belongs to the whole grid, so which row gets copied depends only on the
            // current selection, not on where the user right-clicked.
            System.Windows.Controls.ContextMenu CMExportableProperties = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem miCopyPropertyToClipboard = new System.Windows.Controls.MenuItem();
            miCopyPropertyToClipboard.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyProperty");
            miCopyPropertyToClipboard.Command = CommandCopyPropertyToClipboard;
            CMExportableProperties.Items.Add(miCopyPropertyToClipboard);
            this.DataGridAllDirecotryPathPlaceholder.ContextMenu = CMExportableProperties;
        }

        #endregion

        #region command

        /// <summary>
        /// This is a field initializer, so the command exists before the constructor calls
        /// Initialize and HandleCommandBindings binds it.
        /// </summary>
        public RoutedCommand CommandCopyPropertyToClipboard = new RoutedCommand();

        #endregion commands

        #region eventhandlers
        public void CopyPropertyToClipboard(object sender, RoutedEventArgs e)
        {
            // With no row selected the command does nothing; otherwise the selected row's
            // Placeholder text goes to the clipboard, not its name or value.
            if (DataGridAllDirecotryPathPlaceholder.SelectedItem != null)
                System.Windows.Clipboard.SetText((DataGridAllDirecotryPathPlaceholder.SelectedItem as DirectoryPathPlaceholder).Placeholder);
        }

        #endregion

        #region private methods

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleDirectoryPathPlaceholderInfoHandler");
            LabelHeadline.Content = _controlTranslator.TranslateCode("DirectoryPathPlaceholderInfoHandlerHeadline");
        }

        private void FilterDataGridAllExportableProperties()
        {
            // The predicate reads the text box each time a row is tested, and assigning a new
            // Filter makes the grid re-evaluate all rows. Example: with filter text "doc", a row
            // passes if its TranslatedName, Placeholder or Value contains "doc", "Doc" or "DOC". A
            // null property counts as no match because the null-conditional result is not equal to
            // true. An empty filter lets every row through.
            DataGridAllDirecotryPathPlaceholder.Items.Filter = ep =>
            {
                var exportableProperty = ep as DirectoryPathPlaceholder;
                var filterText = TextBoxFilterAllExportableProperties.Text;
                var foundText = false;
                if (!string.IsNullOrEmpty(filterText))
                {
                    foundText = exportableProperty.TranslatedName?.Contains(filterText, StringComparison.InvariantCultureIgnoreCase) == true;
                    foundText |= exportableProperty.Placeholder?.Contains(filterText, StringComparison.InvariantCultureIgnoreCase) == true;
                    foundText |= exportableProperty.Value?.Contains(filterText, StringComparison.InvariantCultureIgnoreCase) == true;
                }
                else
                {
                    foundText = true;
                }
                return foundText;
            };
        }

        /// <summary>
        /// Any exception from rebuilding the filter is logged and swallowed, so typing never breaks
        /// out of the window.
        /// </summary>
        private void TextBoxFilterAllExportableProperties_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try 
            {
                FilterDataGridAllExportableProperties();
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
                // Closes any splash screen still showing and brings this window to the front once
                // it has loaded.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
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
                // After this window closes, focus goes back to the owner window if one was set.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
