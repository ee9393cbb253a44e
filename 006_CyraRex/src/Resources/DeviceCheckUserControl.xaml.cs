/*
 * Shows the device check templates linked to an article summary and the device check protocols
 * recorded for it. It runs in one of two modes. When _article is null it is in summary (model)
 * mode, where templates are added, edited and removed and the check order can be edited. After
 * AugmentForm(ArticleInstance) it is in instance mode, where several templates can be selected to
 * start a new device check and protocols can be imported. Initialize must run first because
 * translation, command binding and column setup all read _dataCollection. AugmentForm then loads
 * the data, template edits stay in a working list, and Save writes that list and the order back to
 * the summary.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class DeviceCheckUserControl : UserControl
    {
        #region privat fields

        /// <summary>
        /// Source of configuration, the current user's rights and protocol queries; set only by
        /// Initialize, so every other member depends on Initialize having run.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Window set as Owner of every dialog this control opens, so those dialogs stay modal to
        /// the host window.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Summary whose templates and DeviceCheckOrder are shown; set by both AugmentForm
        /// overloads.
        /// </summary>
        private ArticleSummary _summary;
        /// <summary>
        /// Set only by AugmentForm(ArticleInstance) and never cleared here. Whether it is null
        /// decides the mode that every CanExecute handler and the UI toggles test.
        /// </summary>
        private ArticleInstance _article;
        /// <summary>
        /// Working copy of the summary's templates, built with ToList in AugmentForm. New, edit and
        /// remove change this list and the grid, and nothing reaches the summary until Save runs.
        /// </summary>
        private List<ArticleSummaryDeviceCheckTemplate> _articleDeviceCheckTemplates;
        /// <summary>
        /// Cached protocols for the current article or summary. The parameterless refresh only
        /// re-sorts this cache, while the overloads that take an argument reload it from
        /// _dataCollection.
        /// </summary>
        private List<DeviceCheckProtocol> _deviceCheckProtocols;
        private string _readOnlyMessage;
        #endregion
        #region public properties

        /// <summary>
        /// Set through EnableReadOnlyForm and read by most CanExecute handlers, so a read-only form
        /// also blocks commands run from the context menu or a double-click, not just the buttons.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        #endregion
        #region constructor + init

        public DeviceCheckUserControl()
        {
            // Only builds the XAML tree; Initialize must still be called before the control can
            // translate, bind commands or render columns.
            InitializeComponent();
        }

        /// <summary>
        /// attach given datacollection via Initialize method and do translation, datacontext and attach event stuff 
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="owner"></param>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            // Both fields are stored before the calls below, since translation, the CanExecute
            // handlers and column rendering all read _dataCollection.
            _dataCollection = dataCollection;
            _owner = owner;
            TranslateControls();
            HandleCommandBindings();

            // render DataGridDeviceCheckTemplates that shows the applicale DeviceCheckTemplates
            InitializeDataGridDeviceCheckTemplates();

            // render DataGridDeviceCheckProtocols columns as they are configured
            DataGridControls.RenderDataGridColumns(DataGridDeviceCheckProtocols, _dataCollection.Configuration.DeviceCheckProtocolColumns, addHideUnhideContextMenu: true);

            // Runs before any AugmentForm, so _article is still null and ButtonImport starts
            // collapsed; AugmentForm(ArticleInstance) later makes it visible again.
            EnableRestrictionChecks();
        }
        /// <summary>
        /// Registers controls with the restriction checks: the template controls under the
        /// ArticleSummary owner type and the order controls under ArticleInstance. It then applies
        /// the mode-specific visibility and enabled state, so it is also re-run after read-only
        /// changes.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelDeviceCheckTemplates, OwnerType.ArticleSummary, "DeviceCheckTemplate");
            RestrictionController.EnableRestrictionChecks(DataGridDeviceCheckTemplates, OwnerType.ArticleSummary, "DeviceCheckTemplate");
            RestrictionController.EnableRestrictionChecks(ButtonNewDeviceCheckTemplate, OwnerType.ArticleSummary, "DeviceCheckTemplate");
            RestrictionController.EnableRestrictionChecks(ButtonEditDeviceCheckTemplate, OwnerType.ArticleSummary, "DeviceCheckTemplate");
            RestrictionController.EnableRestrictionChecks(ButtonRemoveDeviceCheckTemplate, OwnerType.ArticleSummary, "DeviceCheckTemplate");

            RestrictionController.EnableRestrictionChecks(LabelOrder, OwnerType.ArticleInstance, "DeviceCheckOrder");
            RestrictionController.EnableRestrictionChecks(TextBoxOrder, OwnerType.ArticleInstance, "DeviceCheckOrder");

            // wenn artikelmodell
            if (_article == null)
            {
                // Import exists only for a concrete article, because the import dialog and the
                // protocol reload both take _article.
                this.ButtonImport.Visibility = Visibility.Collapsed;
            }
            else // wenn artikel instanz
            {
                // The check order belongs to the summary, so in instance mode it is shown but
                // never editable.
                this.TextBoxOrder.IsEnabled = false;
            }
        }

        private void TranslateControls()
        {
            // Each call pairs a control with translation keys; labels also take an optional
            // tooltip key, which is null where no tooltip is wanted.
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(this.LabelOrder, "FormOrder", "ToolTipDeviceCheckOrder");
            translator.TranslateLabel(this.LabelDeviceCheckTemplates, "FormDeviceCheckTemplates", null);
            translator.TranslateButton(this.ButtonNewDeviceCheckTemplate, "ButtonNew");
            translator.TranslateButton(this.ButtonNewDeviceCheck, "ButtonNew");
            translator.TranslateButton(this.ButtonEditDeviceCheckTemplate, "ButtonEdit");
            translator.TranslateButton(this.ButtonRemoveDeviceCheckTemplate, "ButtonRemove");
            translator.TranslateLabel(this.LabelDeviceCheckProtocols, "FormDeviceCheckProtocols", null);
            translator.TranslateButton(this.ButtonPrint, "ButtonExportPrint");
            translator.TranslateButton(this.ButtonPdf, "ButtonExportPdf");
            translator.TranslateButton(this.ButtonImport, "Import");
            translator.TranslateButton(this.ButtonEdit, "ButtonEdit");
        }

        /// <summary>
        /// Stores the read-only state and sets IsEnabled on the buttons directly. The template edit
        /// button and the new-check button are not toggled here; they depend only on their
        /// CanExecute handlers, which also check IsReadOnly.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;

            // UI anpassen:
            // wenn artikelmodell
            if (_article == null)
            {
                // In summary mode the order box follows the read-only flag; in instance mode it
                // stays disabled whatever the flag says.
                this.TextBoxOrder.IsEnabled = !isReadOnly;
            }
            else // wenn artikel instanz
            {
                this.TextBoxOrder.IsEnabled = false;
            }

            this.ButtonNewDeviceCheckTemplate.IsEnabled = !isReadOnly;
            this.ButtonRemoveDeviceCheckTemplate.IsEnabled = !isReadOnly;
            this.ButtonPrint.IsEnabled = !isReadOnly;
            this.ButtonPdf.IsEnabled = !isReadOnly;
            this.ButtonImport.IsEnabled = !isReadOnly;
            this.ButtonEdit.IsEnabled = !isReadOnly;

            // Re-applied last so the restriction checks and the mode-specific settings, such as
            // Import being collapsed in summary mode, take effect again after the changes above.
            EnableRestrictionChecks();
        }

        private void InitializeDataGridDeviceCheckTemplates()
        {
            // Columns are cleared first so that rendering again does not add a second set of
            // columns to the grid.
            this.DataGridDeviceCheckTemplates.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridDeviceCheckTemplates, _dataCollection.Configuration.ArticleSummaryDeviceCheckTemplateColumns, addHideUnhideContextMenu: true);
        }


        #endregion
        #region CommandHandling

        /// <summary>
        /// Each control instance creates its own commands, so the CommandBindings added in
        /// HandleCommandBindings only answer commands from this instance.
        /// </summary>
        public RoutedCommand CommandNewArticleSummaryDeviceCheckTemplate = new RoutedCommand();
        public RoutedCommand CommandEditArticleSummaryDeviceCheckTemplate = new RoutedCommand();
        public RoutedCommand CommandRemoveArticleSummaryDeviceCheckTemplate = new RoutedCommand();
        public RoutedCommand CommandNewDeviceCheck = new RoutedCommand();
        public RoutedCommand CommandEditDeviceCheckProtocol = new RoutedCommand();
        public RoutedCommand CommandImportDeviceCheckProtocol = new RoutedCommand();
        public RoutedCommand CommandExportPdfDeviceCheckProtocol = new RoutedCommand();
        public RoutedCommand CommandExportPrintDeviceCheckProtocol = new RoutedCommand();

        /// <summary>
        /// bind commands for button access and context menu access
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each block registers the command with its Executed and CanExecute handlers on this
            // control, then attaches it to a button. WPF then enables the button from the
            // CanExecute result, and context menus can use the same command.
            CommandBinding binding = new CommandBinding(CommandNewArticleSummaryDeviceCheckTemplate, CommandNewArticleSummaryDeviceCheckTemplate_Executed, CanCreateArticleSummaryDeviceCheckTemplate);
            this.CommandBindings.Add(binding);
            ButtonNewDeviceCheckTemplate.Command = CommandNewArticleSummaryDeviceCheckTemplate;

            binding = new CommandBinding(CommandNewDeviceCheck, CommandNewDeviceCheck_Executed, CanNewDeviceCheck);
            this.CommandBindings.Add(binding);
            ButtonNewDeviceCheck.Command = CommandNewDeviceCheck;

            binding = new CommandBinding(CommandEditArticleSummaryDeviceCheckTemplate, CommandEditArticleSummaryDeviceCheckTemplate_Executed, CanEditArticleSummaryDeviceCheckTemplate);
            this.CommandBindings.Add(binding);
            ButtonEditDeviceCheckTemplate.Command = CommandEditArticleSummaryDeviceCheckTemplate;

            binding = new CommandBinding(CommandRemoveArticleSummaryDeviceCheckTemplate, CommandRemoveArticleSummaryDeviceCheckTemplate_Executed, CanRemoveDeviceCheckTemplate);
            this.CommandBindings.Add(binding);
            ButtonRemoveDeviceCheckTemplate.Command = CommandRemoveArticleSummaryDeviceCheckTemplate;

            binding = new CommandBinding(CommandImportDeviceCheckProtocol, CommandImportDeviceCheckProtocolExecuted, CanCreateDeviceCheckProtcol);
            this.CommandBindings.Add(binding);
            ButtonImport.Command = CommandImportDeviceCheckProtocol;

            binding = new CommandBinding(CommandEditDeviceCheckProtocol, CommandEditDeviceCheckProtocolExecuted, CanEditDeviceCheckProtcol);
            this.CommandBindings.Add(binding);
            ButtonEdit.Command = CommandEditDeviceCheckProtocol;

            binding = new CommandBinding(CommandExportPdfDeviceCheckProtocol, CommandExportPdfDeviceCheckProtocolExecuted, CanExportDeviceCheckProtcol);
            this.CommandBindings.Add(binding);
            this.ButtonPdf.Command = CommandExportPdfDeviceCheckProtocol;

            binding = new CommandBinding(CommandExportPrintDeviceCheckProtocol, CommandExportPrintDeviceCheckProtocolExecuted, CanExportDeviceCheckProtcol);
            this.CommandBindings.Add(binding);
            this.ButtonPrint.Command = CommandExportPrintDeviceCheckProtocol;
        }

        private void CanCreateArticleSummaryDeviceCheckTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Templates are created only in summary mode, when the form is not read-only and the
            // user holds the CREATE right on DeviceCheckTemplate.
            e.CanExecute = !IsReadOnly && _article == null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckTemplate, "CREATE");
        }

        private void CanNewDeviceCheck(object sender, CanExecuteRoutedEventArgs e)
        {
            // A new device check needs instance mode, at least one selected template (they become
            // the checked templates), and the CREATE right on DeviceCheckProtocol.
            e.CanExecute = !IsReadOnly && (this._article != null && DataGridDeviceCheckTemplates.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "CREATE"));
        }

        private void CanEditArticleSummaryDeviceCheckTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing also tests the CREATE right rather than a separate edit right, and requires
            // that the selected row really is an ArticleSummaryDeviceCheckTemplate.
            e.CanExecute = !IsReadOnly && _article == null && DataGridDeviceCheckTemplates.SelectedItem is ArticleSummaryDeviceCheckTemplate && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckTemplate, "CREATE");
        }

        private void CanReadDeviceCheckTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _article == null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckTemplate, "READ");
        }

        private void CanRemoveDeviceCheckTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Removing tests only the read-only flag and the mode, not a user right; the Executed
            // handler also does nothing when no row is selected.
            e.CanExecute = !IsReadOnly && _article == null;
        }

        private void CanCreateDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            // Import tests CombinedRightsBitMask like the other checks.
            e.CanExecute = this._article != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "CREATE");
        }

        private void CanEditDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing a protocol needs a selected row and the EDIT right. It does not test
            // IsReadOnly, because EnableReadOnlyForm disables ButtonEdit directly.
            e.CanExecute = DataGridDeviceCheckProtocols.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "EDIT");
        }

        private void CanExportDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export and print need exactly one selected protocol, although ExportPrintPdf itself
            // can handle several.
            e.CanExecute = DataGridDeviceCheckProtocols.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "EXPORT");
        }

        #endregion
        #region DataGridDeviceCheckTemplates event handling

        /// <summary>
        /// Setting ItemsSource to null first and then to a freshly sorted list makes the grid
        /// rebind even when the list object is the same. Sorting uses the template name, and rows
        /// with no DeviceCheckTemplate sort first. The earlier selection is restored only if that
        /// same object is still among the items, so a removed template leaves the grid with no
        /// selection.
        /// </summary>
        private void RefreshDataGridDeviceCheckTemplates()
        {
            object selectedItem = DataGridDeviceCheckTemplates.SelectedItem;
            this.DataGridDeviceCheckTemplates.ItemsSource = null;
            this.DataGridDeviceCheckTemplates.ItemsSource = _articleDeviceCheckTemplates.OrderBy(dct => dct.DeviceCheckTemplate?.Name).ToList();
            if (selectedItem != null && DataGridDeviceCheckTemplates.Items.Contains(selectedItem))
            {
                DataGridDeviceCheckTemplates.SelectedItem = selectedItem;
            }
        }

        private void CommandNewArticleSummaryDeviceCheckTemplate_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without an existing template the handler dialog creates a new one; it is added
                // to the working list only if the user saved.
                ArticleSummaryDeviceCheckTemplateHandler dialog = new ArticleSummaryDeviceCheckTemplateHandler(_dataCollection);
                dialog.Owner = _owner;
                dialog.ShowDialog();
                if (dialog.Saved) // bei Erfolg (kein annulieren))
                {
                    _articleDeviceCheckTemplates.Add(dialog.ArticleSummaryDeviceCheckTemplate);
                    RefreshDataGridDeviceCheckTemplates();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandEditArticleSummaryDeviceCheckTemplate_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleSummaryDeviceCheckTemplate articleSummaryDeviceCheckTemplate = DataGridDeviceCheckTemplates.SelectedItem as ArticleSummaryDeviceCheckTemplate;
                if (articleSummaryDeviceCheckTemplate != null)
                {
                    // The dialog edits the selected object in place, so a save only needs the grid
                    // to re-sort and redraw; nothing is added to the working list.
                    ArticleSummaryDeviceCheckTemplateHandler dialog = new ArticleSummaryDeviceCheckTemplateHandler(_dataCollection, articleSummaryDeviceCheckTemplate);
                    dialog.Owner = _owner;
                    dialog.ShowDialog();
                    if (dialog.Saved) // bei Erfolg (kein annulieren))
                    {
                        RefreshDataGridDeviceCheckTemplates();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandRemoveArticleSummaryDeviceCheckTemplate_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleSummaryDeviceCheckTemplate articleSummaryDeviceCheckTemplate = DataGridDeviceCheckTemplates.SelectedItem as ArticleSummaryDeviceCheckTemplate;
                if (articleSummaryDeviceCheckTemplate != null)
                {
                    // Removal affects only the working list until Save. The protocol refresh that
                    // follows re-sorts the cached protocols and does not query them again.
                    _articleDeviceCheckTemplates.Remove(articleSummaryDeviceCheckTemplate);
                    RefreshDataGridDeviceCheckTemplates();

                    RefreshDataGridDeviceCheckProtocols();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void DataGridDeviceCheckTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Re-sorts and rebinds the cached protocols on every template selection change; it
                // does not filter them by the selected template.
                RefreshDataGridDeviceCheckProtocols();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void DataGridDeviceCheckTemplates_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Uses the element actually under the mouse, so a double-click on a scrollbar can
                // be told apart from one on a row or on empty grid space.
                var originalSource = e.MouseDevice.DirectlyOver as FrameworkElement;

                if (originalSource != null)
                {
                    var element = originalSource;
                    var scrollBar = element.FindAncestor<ScrollBar>();
                    if (scrollBar == null)
                    {
                        // With no ListViewItem ancestor the click counts as one on empty space and
                        // runs New. Otherwise it runs Edit. Both first ask CanExecute so the same
                        // rights and mode rules as the buttons apply.
                        var item = element.FindAncestor<ListViewItem>();
                        if (item == null)
                        {
                            if (!CommandNewArticleSummaryDeviceCheckTemplate.CanExecute(null, this))
                            {
                                return;
                            }

                            this.CommandNewArticleSummaryDeviceCheckTemplate.Execute(null, null);
                        }
                        else
                        {
                            if (!CommandEditArticleSummaryDeviceCheckTemplate.CanExecute(null, this))
                            {
                                return;
                            }

                            this.CommandEditArticleSummaryDeviceCheckTemplate.Execute(null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        #endregion
        #region DataGridDeviceCheckProtocols event handling
        /// <summary>
        /// A null argument leaves both the cache and the grid unchanged. Otherwise the protocols
        /// are reloaded from the data collection and then shown.
        /// </summary>
        private void RefreshDataGridDeviceCheckProtocols(ArticleInstance article)
        {
            if (article != null)
            {
                _deviceCheckProtocols = _dataCollection.GetDeviceCheckProtocolsForArticle(article);
                RefreshDataGridDeviceCheckProtocols();
            }
        }
        private void RefreshDataGridDeviceCheckProtocols(ArticleSummary summary)
        {
            if (summary != null)
            {
                _deviceCheckProtocols = _dataCollection.GetDeviceCheckProtocolsForArticle(summary);
                RefreshDataGridDeviceCheckProtocols();
            }
        }
        /// <summary>
        /// Does nothing until a protocol list has been loaded. It shows the protocols oldest first
        /// by Created, again clearing ItemsSource first so the grid rebinds.
        /// </summary>
        private void RefreshDataGridDeviceCheckProtocols()
        {
            if (_deviceCheckProtocols != null)
            {
                this.DataGridDeviceCheckProtocols.ItemsSource = null;
                this.DataGridDeviceCheckProtocols.ItemsSource = _deviceCheckProtocols.OrderBy(dcp => dcp.Created).ToList();
            }
        }

        private void DataGridDeviceCheckProtocols_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Loads the articles of the selected protocol when it is selected; with several
                // rows selected only SelectedItem, the first, is loaded.
                if(DataGridDeviceCheckProtocols.SelectedItem != null)
                    ((DeviceCheckProtocol)DataGridDeviceCheckProtocols.SelectedItem).LoadDeviceCheckArticles(_dataCollection);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandNewDeviceCheck_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                List<DeviceCheckArticle> deviceCheckArticles = new List<DeviceCheckArticle>();
                // One DeviceCheckArticle is built for the current article from all selected
                // templates. Multiple selection is enabled in instance mode, so a single check can
                // cover several templates.
                DeviceCheckArticle deviceCheckArticle = DeviceCheckController.CreateDeviceCheckArticle(_dataCollection, _article, DataGridDeviceCheckTemplates.SelectedItems.Cast<ArticleSummaryDeviceCheckTemplate>().ToList());
                deviceCheckArticles.Add(deviceCheckArticle);

                Window dialog = new DeviceCheckProtocolHandler(_dataCollection, deviceCheckArticles);
                dialog.Owner = _owner;
                // The result of the dialog is not checked; the steps below run whether the user
                // saved or cancelled.
                dialog.ShowDialog();

                // set checkboxes
                var parent = this.FindParent<ArticleInstanceHandler>();
                // Only when this control sits inside an ArticleInstanceHandler does that window's
                // property form get re-augmented as a rental instance, so values changed by the
                // check show up there.
                if (parent != null)
                {
                    parent.ArticlePropertyValueUserControl.AugmentForm(_article, OwnerType.ArticleInstance, ArticleType.Rental.NumericValue, ArticleInstanceSummaryManagementType.Instance, _article.Summary.ManagementType);
                }

                // Reloads from the data collection so that a protocol created by the dialog
                // appears in the grid.
                RefreshDataGridDeviceCheckProtocols(_article);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandEditDeviceCheckProtocolExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridDeviceCheckProtocols.SelectedItem != null)
                {
                    Window dialog = new DeviceCheckProtocolHandler(_dataCollection, (DeviceCheckProtocol)DataGridDeviceCheckProtocols.SelectedItem);
                    dialog.Owner = _owner;
                    dialog.ShowDialog();

                    // The dialog works on the selected protocol object, so re-sorting the cache is
                    // enough and no reload happens.
                    RefreshDataGridDeviceCheckProtocols();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandImportDeviceCheckProtocolExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dialog = new DeviceCheckProtocolImportHandler(_dataCollection, _article);
                dialog.Owner = _owner;
                dialog.ShowDialog();

                // Reloads from the data collection because the import dialog may have added
                // protocols for _article.
                RefreshDataGridDeviceCheckProtocols(_article);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandExportPdfDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Repeats the selection check of CanExecute, so running the command with nothing
                // selected does nothing.
                if (this.DataGridDeviceCheckProtocols.SelectedItems.Count > 0)
                {
                    ExportPrintPdf(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandExportPrintDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridDeviceCheckProtocols.SelectedItems.Count > 0)
                {
                    ExportPrintPdf(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// The print flag picks printing (true) or PDF output (false). Each selected protocol is
        /// prepared before a single PdfHandler dialog is given all of them.
        /// </summary>
        private void ExportPrintPdf(bool print)
        {
            List<DeviceCheckProtocol> selectedDeviceCheckProtocols = DataGridDeviceCheckProtocols.SelectedItems.Cast<DeviceCheckProtocol>().ToList();
            foreach (DeviceCheckProtocol selectedDeviceCheckProtocol in selectedDeviceCheckProtocols)
            {
                // The articles and their template property values are loaded for each protocol, so
                // the export does not depend on which row was selected earlier.
                selectedDeviceCheckProtocol.LoadDeviceCheckArticles(_dataCollection);
                DeviceCheckArticle.LoadDeviceCheckTemplatePropertyValues(_dataCollection, selectedDeviceCheckProtocol.DeviceCheckArticles);

                // ordere deviceCheckArticles
                selectedDeviceCheckProtocol.DeviceCheckArticles = selectedDeviceCheckProtocol.DeviceCheckArticles.Where(dca => dca.ArticleInstance != null).OrderBy(dca => dca.ArticleInstance.Summary.DeviceCheckOrder).ToList();
            }

            PdfHandler pdfHandler = new PdfHandler(_dataCollection, _owner, selectedDeviceCheckProtocols.Cast<IExportable>().ToList(), print, true, true, ExportType.Pdf, true, true);
            // The dialog is shown only if the handler reports it initialized fully; otherwise the
            // export ends silently.
            if (pdfHandler.FullyInitialized)
            {
                pdfHandler.Owner = _owner;
                pdfHandler.ShowDialog();
            }
        }
        #endregion

        #region form override methods

        /// <summary>
        /// Switches the control to instance mode; it expects article.Summary to be set, since its
        /// templates and order are read from it.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            _summary = article.Summary;
            _article = article;
            // ToList gives the control its own list, so template edits made here do not reach the
            // summary until Save.
            _articleDeviceCheckTemplates = article.Summary.ArticleSummaryDeviceCheckTemplates.ToList();

            this.TextBoxOrder.Value = _summary.DeviceCheckOrder;
            this.TextBoxOrder.IsEnabled = false;
            this.ButtonImport.Visibility = Visibility.Visible;
            // Multiple selection lets the new device check cover several templates at once;
            // summary mode uses single selection.
            this.DataGridDeviceCheckTemplates.SelectionMode = SelectionMode.Multiple;
            RefreshDataGridDeviceCheckTemplates();
            RefreshDataGridDeviceCheckProtocols(article);
        }

        /// <summary>
        /// Sets up summary mode without changing _article, so the mode follows the overload used
        /// and _article stays null as long as the instance overload has not been called.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            _summary = summary;
            _articleDeviceCheckTemplates = summary.ArticleSummaryDeviceCheckTemplates.ToList();
            RefreshDataGridDeviceCheckTemplates();

            this.ButtonImport.Visibility = Visibility.Collapsed;

            this.TextBoxOrder.Value = _summary.DeviceCheckOrder;
            this.DataGridDeviceCheckTemplates.SelectionMode = SelectionMode.Single;
            RefreshDataGridDeviceCheckTemplates();
            // Loads the protocols of all articles under the summary; a null summary would already
            // fail on the lines above.
            RefreshDataGridDeviceCheckProtocols(summary);
        }

        /// <summary>
        /// Hands the working template list and the current order back to the summary. If no
        /// AugmentForm has run, the template field is still null and that is what gets assigned.
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            summary.ArticleSummaryDeviceCheckTemplates = _articleDeviceCheckTemplates;
            summary.DeviceCheckOrder = TextBoxOrder.Value;
        }

        /// <summary>
        /// Does the same as the summary overload, but writes into the summary of the given article,
        /// since templates and order are stored on the summary and not on the instance.
        /// </summary>
        public void Save(ArticleInstance article)
        {
            article.Summary.ArticleSummaryDeviceCheckTemplates = _articleDeviceCheckTemplates;
            article.Summary.DeviceCheckOrder = TextBoxOrder.Value;
        }
        #endregion
    }
}
