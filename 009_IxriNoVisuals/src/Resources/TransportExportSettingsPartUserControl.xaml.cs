/*
 * Shows the export settings of one transport export template and lets the user edit one row at a
 * time. Initialize picks either the template's temporary or its permanent export, and that choice
 * holds for the rest of the control's life. It then translates labels, renders the columns, wires
 * CommandEdit to the button, the context menu and CanEdit, and creates the controller that
 * produces the rows. Editing always runs through CommandEdit. A double-click or the button opens a
 * TransportExportSettingsPartHandler dialog. A saved result goes into the carrier template, the
 * image export flag or the matching language entry, and then the grid is rebuilt.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{

    public partial class TransportExportSettingsPartUserControl : UserControl
    {
        private TransportExportSettingsTemplate _currentTransportExportSettingsTemplate;
        private TransportExportSettingsPartController _transportExportSettingsPartController;
        /// <summary>
        /// True edits the template's TemporaryExport and false its PermanentExport; RefreshDataGrid
        /// and ButtonEdit_Click both branch on it.
        /// </summary>
        private bool _isTemporaryExport;

        ResourcesContextMenu _contextMenu;

        private DataCollection _dataCollection;
        private Window _owner;
        private string _readOnlyMessage;

        /// <summary>
        /// Commands by name, handed to ResourcesContextMenu to build the grid's context menu.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Edit command shared by the button, the context menu and double-click; CanEdit decides
        /// when it may run and ButtonEdit_Click carries it out.
        /// </summary>
        public RoutedCommand CommandEdit = new RoutedCommand();

        public TransportExportSettingsPartUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(
            DataCollection dataCollection, Window owner, TransportExportSettingsTemplate exportSettingsTemplate, bool isTemporaryExport)
        {
            this._dataCollection = dataCollection;
            this._owner = owner;
            this._currentTransportExportSettingsTemplate = exportSettingsTemplate;
            this._isTemporaryExport = isTemporaryExport;

            // Translation and column rendering both read _dataCollection, so it has to be set
            // above first.
            this.HandleTranslation();

            DataGridControls.RenderDataGridColumns(this.DataGrid, this._dataCollection.Configuration.TransportExportSettingsPartColumns);

            this.HandleCommandBindings();

            // The controller must exist before RefreshDataGrid, which asks it for the rows.
            this._transportExportSettingsPartController = new TransportExportSettingsPartController(dataCollection, this._currentTransportExportSettingsTemplate);
            this.RefreshDataGrid();
        }

        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(this._dataCollection);
            ControlTranslator.Instance(this._dataCollection).TranslateButton(this.ButtonEdit, "ButtonEdit", "ToolTipButtonEditArticleCondition");

            this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The button is disabled directly, and CanEdit also checks IsReadOnly, so the command
        /// cannot run from the other entry points either.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;
            this._readOnlyMessage = readOnlyMessage;

            this.ButtonEdit.IsEnabled = !isReadOnly;
        }

        #region DataGrid Events
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element under the mouse; a double-click that does not
                // resolve to a DataGridRow does nothing.
                object source = e.MouseDevice.DirectlyOver;
                if (source != null && source is FrameworkElement)
                {
                    if (((FrameworkElement)source).FindAncestor<DataGridRow>() != null)
                    {
                        // Goes through CommandEdit so that CanEdit decides whether editing is
                        // allowed.
                        if (this.CommandEdit.CanExecute(null, this))
                        {
                            this.CommandEdit.Execute(null, this);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown, so a failing edit does not escape
                // the event handler.
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Also serves as the Executed handler of CommandEdit. The selected row is cast to
        /// TransportExportSettingsPartDataSourceHelper, the dialog runs modally, and nothing
        /// changes unless it reports Saved.
        /// </summary>
        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TransportExportSettingsPartHandler handler = new TransportExportSettingsPartHandler(this._dataCollection, (TransportExportSettingsPartDataSourceHelper)this.DataGrid.SelectedItem);
                handler.Owner = this._owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    TransportExportSettingsPartDataSourceHelper setting = handler.CurrentExportSetting;

                    // Identifier picks the field: CARRIERTEMPLATE and EXPORTIMAGES map to their
                    // own properties, and any other identifier is taken as a language Hashcode and
                    // looked up among the ExportLanguages keys.
                    if (this._isTemporaryExport)
                    {
                        if (setting.Identifier == TransportExportSettingsPart.CARRIERTEMPLATE)
                        {
                            this._currentTransportExportSettingsTemplate.TemporaryExport.CarrierTemplate = setting.Value;
                        }
                        else if (setting.Identifier == TransportExportSettingsPart.EXPORTIMAGES)
                        {
                            this._currentTransportExportSettingsTemplate.TemporaryExport.ExportImages = setting.Value;
                        }
                        else
                        {
                            // The dictionary is searched by each key's Hashcode to obtain the key
                            // object itself, which the indexer then uses to overwrite that
                            // language's value.
                            var valueToChange = this._currentTransportExportSettingsTemplate.TemporaryExport.ExportLanguages.FirstOrDefault(l => l.Key.Hashcode == setting.Identifier);
                            this._currentTransportExportSettingsTemplate
                                .TemporaryExport
                                .ExportLanguages[valueToChange.Key] = setting.Value;
                        }
                    }
                    else
                    {
                        if (setting.Identifier == TransportExportSettingsPart.CARRIERTEMPLATE)
                        {
                            this._currentTransportExportSettingsTemplate.PermanentExport.CarrierTemplate = setting.Value;
                        }
                        else if (setting.Identifier == TransportExportSettingsPart.EXPORTIMAGES)
                        {
                            this._currentTransportExportSettingsTemplate.PermanentExport.ExportImages = setting.Value;
                        }
                        else
                        {
                            var valueToChange = this._currentTransportExportSettingsTemplate.PermanentExport.ExportLanguages.FirstOrDefault(l => l.Key.Hashcode == setting.Identifier);
                            this._currentTransportExportSettingsTemplate
                                .PermanentExport
                                .ExportLanguages[valueToChange.Key] = setting.Value;
                        }
                    }

                    // The rows are rebuilt from the template so the grid shows the value just
                    // written.
                    this.RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A fresh data source is generated from the chosen export on every call, and Items.Refresh
        /// makes the grid re-read it.
        /// </summary>
        public void RefreshDataGrid()
        {
            if (this._isTemporaryExport)
            {
                this.DataGrid.ItemsSource = this._transportExportSettingsPartController.GenerateDataSource(this._currentTransportExportSettingsTemplate.TemporaryExport);
            }
            else
            {
                this.DataGrid.ItemsSource = this._transportExportSettingsPartController.GenerateDataSource(this._currentTransportExportSettingsTemplate.PermanentExport);
            }

            this.DataGrid.Items.Refresh();
        }

        #region CommandBindings
        private void HandleCommandBindings()
        {
            // ButtonEdit_Click can be the Executed handler because its RoutedEventArgs parameter
            // accepts ExecutedRoutedEventArgs.
            CommandBinding cb_CommandEdit = new CommandBinding(CommandEdit, ButtonEdit_Click, CanEdit);
            this.CommandBindings.Add(cb_CommandEdit);
            // Dictionary.Add throws on a repeated key, so HandleCommandBindings, and with it
            // Initialize, can run only once per control.
            this._commandCollection.Add("CommandEdit", CommandEdit);

            // The context menu is built from the collection only after CommandEdit has been added
            // to it.
            this._contextMenu = new ResourcesContextMenu(this._dataCollection, this._commandCollection);
            this.DataGrid.ContextMenu = this._contextMenu.GetContextMenu(this);

            this.ButtonEdit.Command = CommandEdit;
        }

        /// <summary>
        /// Example: with IsReadOnly false and one selected row the command may run; with no
        /// selection, or in read-only mode, it cannot.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly && this.DataGrid.SelectedItems.Count > 0;
        }
        #endregion
    }
}
