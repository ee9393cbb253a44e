/*
 * Shows exportable properties in a data grid, with an option to fill each property's current value
 * from a given export object. The user can filter the rows by text and copy a row's placeholder to
 * the clipboard. The constructor sets up culture, translation, the grid columns and the copy
 * command, and the caller then fills the grid through one of the AugmentForm overloads. On load
 * the splash screen is stopped, and on close the owner window gets focus again.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
    public partial class ExportablePropertyInfoHandler : Window
    {
        /// <summary>
        /// Shared data source for the configuration, the translations and the full list of
        /// exportable properties.
        /// </summary>
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Bound in HandleCommandBindings to CopyPropertyToClipboard and used by the grid's context
        /// menu item.
        /// </summary>
        public RoutedCommand CommandCopyPropertyToClipboard = new RoutedCommand();

        public ExportablePropertyInfoHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, because the later steps use the grid, the label and the filter box
            // created from the XAML.
            InitializeComponent();

            this._dataCollection = dataCollection;

            // Control-Culture zuweisen
            CultureControls.InitializeCulture(dataCollection);

            // ControlTranslator Instanz holen
            this._controlTranslator = ControlTranslator.Instance(dataCollection);

            // Datagrids rendern
            DataGridControls.RenderDataGridColumns(DataGridAllExportableProperties, _dataCollection.Configuration.PropertyColumns);

            // Controls übersetzen
            TranslateControls();

            // CommandBindings verarbeiten
            HandleCommandBindings();
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingAutotexteSuchen = new CommandBinding(CommandCopyPropertyToClipboard, CopyPropertyToClipboard);
            this.CommandBindings.Add(commandBindingAutotexteSuchen);

            // The context menu is built in code so that its header can come from the translation
            // collection.
            ContextMenu contextMenu = new ContextMenu();
            MenuItem menuItem = new MenuItem();
            menuItem.Header = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyProperty");
            menuItem.Command = CommandCopyPropertyToClipboard;
            contextMenu.Items.Add(menuItem);
            this.DataGridAllExportableProperties.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Does nothing when no row is selected; the selected item is cast to Property.
        /// </summary>
        public void CopyPropertyToClipboard(object sender, RoutedEventArgs e)
        {
            if (this.DataGridAllExportableProperties.SelectedItem != null)
            {
                Clipboard.SetText(((Property)this.DataGridAllExportableProperties.SelectedItem).RtfPlaceholder);
            }
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleExportablePropertyInfoHandler");
        }

        public void AugmentForm(OwnerType ownerType, IExportable exportable = null)
        {
            // Sharepoint export and import are mapped to Process, so both the rows and the
            // headline use the process properties.
            if(ownerType == OwnerType.SharepointExport || ownerType == OwnerType.SharepointImport)
            {
                ownerType = OwnerType.Process;
            }
            // Keeps only the owner type's top-level properties, meaning those whose SubObject is
            // null or empty.
            var exportableProperties = _dataCollection.ExportableProperties.Where(ep => ep.OwnerType == ownerType && string.IsNullOrEmpty(ep.SubObject)).ToList();

            if (exportable != null)
            {
                // Reset current value
                _dataCollection.ExportableProperties.ToList().ForEach(p => p.CurrentValue = "");

                foreach (Property property in exportableProperties)
                {
                    // Properties whose SubObject is an empty string pass the list filter but are
                    // not filled here, so they keep the cleared empty value.
                    if (property != null && property.ContentType == Property.PropertyContentType.String
                        && property.SubObject == null)
                    {
                        if (property.IsGenericTextVariable)
                        {
                            // Generic text variables are resolved by the controller using the
                            // visible list; if none is found, the value stays empty.
                            GenericTextVariable gtv = GenericTextVariableController.GetGenericTextVariableForExportableProperty(property, exportable, exportableProperties);
                            if (gtv != null)
                                property.CurrentValue = gtv.Value;
                        }
                        else
                        {
                            var gettedValue = exportable.GetProperty(property.PropertyName);
                            // A null result stores null instead of an empty string.
                            property.CurrentValue = gettedValue != null ? gettedValue.ToString() : null;
                        }
                    }
                }
            }

            this.DataGridAllExportableProperties.ItemsSource = exportableProperties;
            // The translated format string gets the display name of the owner type, which may have
            // been remapped.
            LabelHeadline.Content = String.Format(_controlTranslator.TranslateCode("ExportablePropertyInfoHandlerHeadline"), ownerType.DisplayName);
        }

        /// <summary>
        /// Shows an already prepared list as it is, without filling in values, and uses a second
        /// headline.
        /// </summary>
        public void AugmentForm(IEnumerable<Property> exportableProperties)
        {
            this.DataGridAllExportableProperties.ItemsSource = exportableProperties;
            LabelHeadline.Content = _controlTranslator.TranslateCode("ExportablePropertyInfoHandlerHeadline2");
        }

        private void FilterDataGridAllExportableProperties()
        {
            // Assigning the predicate again makes the grid's view re-evaluate every item against
            // the current text.
            DataGridAllExportableProperties.Items.Filter = FilterExportableProperty;
        }

        private bool FilterExportableProperty(object ep)
        {
            Property exportableProperty = ep as Property;
            string filterText = TextBoxFilterAllExportableProperties.Text;
            bool result = false;

            if (!string.IsNullOrEmpty(filterText))
            {
                // Matches case-insensitively in the name, the placeholder or the current value,
                // and null fields never match; for example, the filter "abc" matches a placeholder
                // containing "ABC".
                result = (exportableProperty.TranslatedName?.Contains(filterText, StringComparison.InvariantCultureIgnoreCase) ?? false)
                    || (exportableProperty.RtfPlaceholder?.Contains(filterText, StringComparison.InvariantCultureIgnoreCase) ?? false)
                    || (exportableProperty.CurrentValue?.Contains(filterText, StringComparison.InvariantCultureIgnoreCase) ?? false);
            }
            else
            {
                // An empty filter shows every row.
                result = true;
            }

            return result;
        }

        private void TextBoxFilterAllExportableProperties_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                FilterDataGridAllExportableProperties();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so typing in the filter box cannot close the
                // window.
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped only once the window has loaded, and then this
                // window is brought to the front.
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
                // Gives focus back to the window that opened this one, if an owner was set.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
