/*
 * Provides a WPF window for creating, editing, finishing and releasing a device check protocol,
 * which groups device check articles for article instances. Each constructor runs Initialize
 * first, which builds the controls, the grid columns, translations and command bindings; two of
 * the constructors then call AugmentForm, which loads a protocol into the form and a working copy
 * of its article list. Scanning barcodes, deleting rows and copying template values all change
 * only that working copy, and Save writes it back to the protocol before storing through
 * StoringProcessor. CanExecute handlers read the protocol's IsDone and Released flags and the
 * current user's rights to decide which buttons are enabled. Closing the window without saving can
 * prompt the user and save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for DeviceCheckProtocolHandler.xaml
    /// </summary>
    public partial class DeviceCheckProtocolHandler : Window, Models.IStorableHandler<DataWarehouse.Models.Storable.DeviceCheckProtocol>
    {
        //Variables
        private DataCollection _dataCollection;
        /// <summary>
        /// Set only after a successful Save triggered by a button or by the closing prompt;
        /// Window_Closing reads it through Saved to skip its save question.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Decides in Save whether the protocol is new, in which case it gets a reserved identifier
        /// and is added to the data collection's protocol list, or already exists. It does not
        /// block editing in the form.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// Working copy of the protocol's articles that the grid shows and all edits change. It is
        /// written back to DeviceCheckProtocol.DeviceCheckArticles only inside Save, so cancelling
        /// leaves the protocol's own list as it was.
        /// </summary>
        private List<DeviceCheckArticle> _deviceCheckArticles;

        //Properties
        public bool Saved { get { return _saved; } }

        /// <summary>
        /// Gets the DeviceCheckProtocol.
        /// </summary>
        public DataWarehouse.Models.Storable.DeviceCheckProtocol DeviceCheckProtocol { get; private set; }
        /// <summary>
        /// Copied from the protocol in AugmentForm and written back to it in Save.
        /// </summary>
        private string ProcessHashcode { get; set; }

        /// <summary>
        /// True when there is no protocol yet or it is not released, and the user's combined rights
        /// bit mask grants RELEASE_DEVICE_CHECK for device check protocols. Once a protocol is
        /// released this is false, so the checkbox is disabled and the done branch of Save will not
        /// change the flag again.
        /// </summary>
        public bool CanRelease { get => (DeviceCheckProtocol == null || !DeviceCheckProtocol.Released) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "RELEASE_DEVICE_CHECK"); }

        //Commands
        /// <summary>
        /// The CommandAppendDeviceCheckTemplatePropertyValues command is used to append the device check template property values from the selected device check article to the device check articles where the selected device check articles summary number matches and the same device check templates are used.
        /// </summary>
        public RoutedCommand CommandAppendDeviceCheckTemplatePropertyValues = new RoutedCommand();

        /// <summary>
        /// The CommandEditDeviceCheckArticle command is used to edit a device check.
        /// </summary>
        public RoutedCommand CommandEditDeviceCheckArticle = new RoutedCommand();

        /// <summary>
        /// The CommandDeleteDeviceCheckArticle command is used to delete a device check.
        /// </summary>
        public RoutedCommand CommandDeleteDeviceCheckArticle = new RoutedCommand();

        /// <summary>
        /// The CommandExportPdfDeviceCheckProtocol command is used to export the device check protocol as a PDF document.
        /// </summary>
        public RoutedCommand CommandExportPdfDeviceCheckProtocol = new RoutedCommand();

        /// <summary>
        /// The CommandExportPrintDeviceCheckProtocol command is used to export and instantly print the device check protocol as a PDF document.
        /// </summary>
        public RoutedCommand CommandExportPrintDeviceCheckProtocol = new RoutedCommand();

        /// <summary>
        /// The CommandCancel command is used to cancel the <see cref="DeviceCheckProtocolHandler"/>.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// The CommandSave command is used to save the <see cref="DeviceCheckProtocolHandler"/>.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// The CommandFinish command is used to finish the <see cref="DeviceCheckProtocolHandler"/> and all <see cref="DataWarehouse.Models.Storable.DeviceCheckArticle"/> will be set to done.
        /// </summary>
        public RoutedCommand CommandFinish = new RoutedCommand();

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="processHashcode">The process hashcode.</param>
        /// <param name="deviceCheckArticles"></param>
        public DeviceCheckProtocolHandler(DataCollection dataCollection, List<DataWarehouse.Models.Storable.DeviceCheckArticle> deviceCheckArticles, string processHashcode = null)
        {
            // Must run before anything else because it calls InitializeComponent, which creates
            // the controls used below.
            Initialize(dataCollection);

            // Only assigned ahead of AugmentForm; AugmentForm then sets it again from the new
            // protocol, which carries the same value.
            ProcessHashcode = processHashcode;

            DeviceCheckProtocol = new DataWarehouse.Models.Storable.DeviceCheckProtocol();
            // ToList gives the protocol its own list, so rows deleted in this window never touch
            // the caller's list.
            DeviceCheckProtocol.DeviceCheckArticles = deviceCheckArticles.ToList();
            // The start time of a new protocol is the moment the window is created; AugmentForm
            // shows it in the start picker.
            DeviceCheckProtocol.DateTimeStart = DateTime.Now;
            DeviceCheckProtocol.ProcessHashcode = processHashcode;

            // NEW makes Save reserve a generated identifier and add the protocol to the data
            // collection.
            _editMode = EditMode.NEW;

            // Fills the form and makes a second copy of the list into _deviceCheckArticles, which
            // is the copy that later edits change.
            AugmentForm(DeviceCheckProtocol);
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="deviceCheckProtocol">The DeviceCheckProtocol.</param>
        public DeviceCheckProtocolHandler(DataCollection dataCollection, DataWarehouse.Models.Storable.DeviceCheckProtocol deviceCheckProtocol)
        {
            Initialize(dataCollection);

            // Articles and their template property values are loaded before AugmentForm, because
            // AugmentForm copies the article list and the grid and append command read those
            // values.
            deviceCheckProtocol.LoadDeviceCheckArticles(dataCollection);
            DeviceCheckArticle.LoadDeviceCheckTemplatePropertyValues(dataCollection, deviceCheckProtocol.DeviceCheckArticles);

            // READONLY here only means the protocol already exists, so Save stores it without a
            // new identifier and without adding it to the collection again.
            _editMode = EditMode.READONLY;

            AugmentForm(deviceCheckProtocol);
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        public DeviceCheckProtocolHandler()
        {
            // Uses the shared current data collection. DeviceCheckProtocol stays null until
            // AugmentForm is called, which the CanExecute handlers allow for through their null
            // checks; Save, Closing and delete do not check for null.
            Initialize(DataWarehouse.DataCollection.CurrentInstance);

            // No AugmentForm call here, so the grid stays empty and the start and end pickers are
            // not set.
            _editMode = EditMode.READONLY;
        }

        /// <summary>
        /// Augment the form.
        /// </summary>
        public void AugmentForm(DataWarehouse.Models.Storable.DeviceCheckProtocol deviceCheckProtocol)
        {
            // Replaces any protocol held before, so calling this on an open window switches the
            // form to another protocol and drops unsaved changes in the working copy.
            DeviceCheckProtocol = deviceCheckProtocol;
            // A new list holding the same article objects, so edits made to those articles stay
            // visible through the protocol's list, while additions and removals do not until Save.
            _deviceCheckArticles = deviceCheckProtocol.DeviceCheckArticles.ToList();
            ProcessHashcode = deviceCheckProtocol.ProcessHashcode;

            // A finished protocol keeps its stored end time, so the end picker is locked.
            DateTimePickerEnd.IsEnabled = !DeviceCheckProtocol.IsDone;

            DateTimePickerStart.SetDateTime(deviceCheckProtocol.DateTimeStart);
            // An open protocol has no end time yet, so the picker shows the current time instead;
            // Save reads that value only when finishing.
            if (deviceCheckProtocol.DateTimeEnd.HasValue)
            {
                DateTimePickerEnd.SetDateTime(deviceCheckProtocol.DateTimeEnd);
            }
            else
            {
                DateTimePickerEnd.SetDateTime(DateTime.Now);
            }
            
            // No further articles can be scanned into a finished protocol. The control is never
            // re-enabled in this window.
            if (deviceCheckProtocol.IsDone)
            {
                BarcodeInputUserControl.IsEnabled = false;
            }

            // Shows stored file information for the protocol; the last modified and changed rows
            // were hidden in Initialize.
            FileInformationUserControl.DisplayFileInformationForStorable(DeviceCheckProtocol);

            // Sets the checkbox state, whether it can be used (from CanRelease) and the released
            // by label.
            RenderReleasedCheckbox(DeviceCheckProtocol.Released);

            // Sorts the working copy into the grid and selects the first row.
            RefreshDataGrid();
        }

        #region [Helpers]

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="dataCollection">The <see cref="DataCollection"/>.</param>
        private void Initialize(DataCollection dataCollection)
        {
            // Creates the XAML controls; every later step in this method uses them.
            InitializeComponent();
            _dataCollection = dataCollection;
            // Starts empty so the parameterless constructor has a valid list before AugmentForm
            // replaces it.
            _deviceCheckArticles = new List<DataWarehouse.Models.Storable.DeviceCheckArticle>();

            // Builds the columns and wires the barcode input, which must exist before AugmentForm
            // can fill the grid.
            InitializeDatagrid();

            FileInformationUserControl.Initialize(_dataCollection);
            // Only creation details are shown; the last modified and changed rows are collapsed.
            FileInformationUserControl.GridLastModifiedBy.Visibility = System.Windows.Visibility.Collapsed;
            FileInformationUserControl.GridChanged.Visibility = System.Windows.Visibility.Collapsed;

            TranslateControls();
            // Registers the routed commands and keyboard shortcuts; the buttons stay inert until
            // this runs.
            HandleCommandBindings();
        }

        /// <summary>
        /// Translate controls.
        /// </summary>
        private void TranslateControls()
        {
            // Every caption is looked up by key in the configured translation collection, so the
            // texts depend on the active language.
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleDeviceCheckProtocolHandler");

            //Left side of the form
            LabelTimeStart.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTimeStart");
            // Uses the key LabelTimeEnd, not a Form key like the start label.
            LabelTimeEnd.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("LabelTimeEnd");
            LabelArticles.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormArticles");

            //Tools grid
            ButtonAppendDeviceCheckTemplatePropertyValues.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonAppendDeviceCheckTemplatePropertyValues");
            ButtonEditDeviceCheckArticle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCheckDevice");
            ButtonDeleteDeviceCheckArticle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDelete");
            ButtonExportPrint.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonExportPrint");
            ButtonExportPdf.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonExportPdf");
            // Uses the data collection's own GetTranslation helper instead of the configuration's
            // translation collection.
            ButtonFinish.Text = _dataCollection.GetTranslation("ButtonFinish");

            //Bottom grid
            ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");

            // The caption of the release checkbox; the released by label is filled separately in
            // RenderReleasedCheckbox.
            LabelReleased.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleaseDeviceCheck");

            //Date time picker
            DateTimePickerStart.TranslateControls(_dataCollection);
            // Both pickers need the data collection to translate their own parts.
            DateTimePickerEnd.TranslateControls(_dataCollection);
        }

        /// <summary>
        /// Initialize datagrid.
        /// </summary>
        private void InitializeDatagrid()
        {
            // Clears existing columns so repeated initialisation does not add duplicates before
            // the configured columns are rendered.
            DataGrid.Columns.Clear();
            // Columns come from the configured DeviceCheckArticleColumns.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DeviceCheckArticleColumns, true, 0);

            BarcodeInputUserControl.Initialize(_dataCollection);
            // Quantity input is switched off because each scan adds one article check, not a
            // count.
            BarcodeInputUserControl.DisableQuantityInput();
            // Every confirmed barcode entry goes to HandleBarcodeInputPieces.
            BarcodeInputUserControl.EnterText += HandleBarcodeInputPieces;
        }

        /// <summary>
        /// Refresh datagrid.
        /// </summary>
        private void RefreshDataGrid()
        {
            // Remembers the current selection so it can be restored after the items source is
            // rebuilt.
            object itemToSelect = DataGrid.SelectedItem;

            // Clearing first makes the grid drop its old rows before the newly sorted list is set.
            DataGrid.ItemsSource = null;

            // Sorts by days until overdue, then by the summary's device check order, then by
            // summary name, each ascending. A check due in 2 days therefore comes before one due
            // in 10, and ties are broken by order and name. ToList makes a snapshot, so later
            // changes to the working copy show only after another refresh.
            DataGrid.ItemsSource = _deviceCheckArticles.OrderBy(dca => dca.DaysUntilOverDue).ThenBy(dca => dca.ArticleInstance?.Summary.DeviceCheckOrder).ThenBy(dca => dca.ArticleInstance?.Summary?.Name).ToList();

            // The same article object is still in the new list unless it was deleted, so the
            // selection can be restored.
            if (itemToSelect != null && DataGrid.Items.Contains(itemToSelect))
            {
                // Returns early so the fallback to the first row does not override the restored
                // selection.
                DataGrid.SelectedItem = itemToSelect;
                return;
            }

            // Falls back to the first row when nothing was selected or the selected article was
            // removed.
            DataGrid.SelectedIndex = 0;
        }

        /// <summary>
        /// Command append device check template property values executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void CommandAppendDeviceCheckTemplatePropertyValuesExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs only with a selected row and after the user confirms with OK; Cancel leaves
                // every article unchanged.
                if (DataGrid.SelectedItem != null && PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageAppendDeviceCheckTemplatePropertyValues"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineAppendDeviceCheckTemplatePropertyValues")) == MessageBoxResult.OK)
                {
                    // CanAppendDeviceCheckTemplatePropertyValues only enables this command for a
                    // selected article that is done and has an article instance.
                    var selectedDeviceCheckArticle = (DataWarehouse.Models.Storable.DeviceCheckArticle)DataGrid.SelectedItem;
                    // Targets are articles not yet done whose article instance has the same
                    // summary and whose templates have the same hashcodes in the same order;
                    // SequenceEqual is order-sensitive, so templates [A, B] do not match [B, A].
                    List<DataWarehouse.Models.Storable.DeviceCheckArticle> deviceCheckArticlesToChange = _deviceCheckArticles.Where(dca => !dca.IsDone && dca.ArticleInstance?.Summary == selectedDeviceCheckArticle.ArticleInstance.Summary && dca.ArticleSummaryDeviceCheckTemplates.Select(t => t.Hashcode).SequenceEqual(selectedDeviceCheckArticle.ArticleSummaryDeviceCheckTemplates.Select(t => t.Hashcode))).ToList();

                    //Skip the selected device check article, because its device check template property values should not be changed
                    foreach (DataWarehouse.Models.Storable.DeviceCheckArticle dca in deviceCheckArticlesToChange)
                    {
                        if (dca != selectedDeviceCheckArticle)
                        {
                            // Each value of the selected article is matched by its template
                            // property in the target article.
                            foreach (var selectedDctpv in selectedDeviceCheckArticle.DeviceCheckTemplatePropertyValues)
                            {
                                DeviceCheckTemplatePropertyValue dctpvToChange = dca.DeviceCheckTemplatePropertyValues.FirstOrDefault(v => v.DeviceCheckTemplateProperty == selectedDctpv.DeviceCheckTemplateProperty);
                                // A target without a value for this property gets a new value
                                // object, added to its list before filling.
                                if (dctpvToChange == null)
                                {
                                    dctpvToChange = new DeviceCheckTemplatePropertyValue();
                                    dca.DeviceCheckTemplatePropertyValues.Add(dctpvToChange);
                                }

                                // Clone fills the existing or new target value from the selected
                                // one.
                                selectedDctpv.Clone(ref dctpvToChange);
                                // Points the copied value at its own article, because the clone
                                // came from a value that belongs to the selected article.
                                dctpvToChange.DeviceCheckArticle = dca;
                            }

                            // A target that gets copied values counts as checked, which matters
                            // for Finish and for the success rule in Save.
                            dca.IsDone = true;

                            // Passes the target and its new values on to the device check article
                            // user control for further handling.
                            DeviceCheckArticleUserControl.HandleDeviceCheckArticle(this, _dataCollection, dca, dca.DeviceCheckTemplatePropertyValues);
                        }
                    }

                    // Refreshes once after all targets are changed so their done state and sort
                    // order show.
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the window stays open; targets changed before the
                // failure stay changed.
                ex.Log();
            }
        }

        /// <summary>
        /// Command edit device check article executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void CommandEditDeviceCheckArticleExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing when no row is selected, so a double click on an empty grid has no
                // effect.
                if(DataGrid.SelectedItem != null)
                {
                    // The article is edited in its own modal window owned by this one; edits go
                    // straight to the same article object in the working copy.
                    DeviceCheckArticleHandler deviceCheckArticleHandler = new DeviceCheckArticleHandler(_dataCollection, (DataWarehouse.Models.Storable.DeviceCheckArticle)DataGrid.SelectedItem) { Owner = this };
                    deviceCheckArticleHandler.ShowDialog();

                    // When the article was saved and the protocol is still open, the proposed end
                    // time moves to now, since the check just went on.
                    if (deviceCheckArticleHandler.Saved && !DeviceCheckProtocol.IsDone)
                    {
                        DateTimePickerEnd.SetDateTime(DateTime.Now);

                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Command delete device check article executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void CommandDeleteDeviceCheckArticleExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                // A finished protocol keeps all its articles, even if this is called directly.
                if (!DeviceCheckProtocol.IsDone)
                {
                    // The pattern match also guards against a selection that is not an article.
                    if (DataGrid.SelectedItem is DataWarehouse.Models.Storable.DeviceCheckArticle deviceCheckArticle)
                    {
                        // Only the working copy is changed; the protocol's own list gets the
                        // shorter list in Save, so cancelling restores the article.
                        _deviceCheckArticles.Remove(deviceCheckArticle);

                        // Each change to the article list moves the proposed end time to now.
                        DateTimePickerEnd.SetDateTime(DateTime.Now);

                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Check if released checkbox is checked.
        /// </summary>
        /// <param name="isChecked"></param>
        private void RenderReleasedCheckbox(bool isChecked)
        {
            // The checkbox can only be used while CanRelease holds; its state is still shown when
            // it is disabled.
            if (CanRelease)
            {
                CheckBoxReleased.IsEnabled = true;
            }
            else
            {
                CheckBoxReleased.IsEnabled = false;
            }

            CheckBoxReleased.IsChecked = isChecked;
            if (isChecked)
            {
                // The released by name comes from the protocol, so it shows who released it when
                // stored, not the current user.
                LabelReleasedBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy")} {DeviceCheckProtocol?.ReleasedBy?.FirstnameLastname}";
            }
            else
            {
                // An unreleased protocol shows no released by text.
                LabelReleasedBy.Content = string.Empty;
            }
        }

        /// <summary>
        /// Handle the barcode input for pieces.
        /// If the user entered an article number, the chosen device check tasks will be created and added to the device check article list.
        /// </summary>
        /// <param name="sender">The <see cref="BarcodeInputUserControl"/>.</param>
        /// <param name="articleNumber">The article number.</param>
        /// <param name="countLeft">The count left. Will always be zero.</param>
        private void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string articleNumber, decimal countLeft)
        {
            try
            {
                // Empty input is ignored and the text box is not cleared.
                if (!string.IsNullOrEmpty(articleNumber))
                {
                    // The input is cleared before the lookup, so an unmatched scan is dropped
                    // without a message.
                    BarcodeInputUserControl.Clear();

                    // The scanned text is treated as a wildcard pattern against article, serial
                    // and scan code values.
                    Wildcard wildcard = new Wildcard(articleNumber);
                    ArticleInstance articleToCheck = _dataCollection.ArticleInstances.FirstOrDefault(a => wildcard.MatchAny(a.ArticleNumber, a.SerialNumber) || a.ScanCodes.Any(sc => wildcard.IsMatch(sc.Code)) && a.Summary.ArticleSummaryDeviceCheckTemplates.Count > 0);

                    // With no matching article instance the scan does nothing further.
                    if (articleToCheck != null)
                    {
                        // Property values are loaded before the checks are built.
                        articleToCheck.LoadPropertyValues();

                        // Leaves out templates already covered by an article in this protocol for
                        // the same article instance. Example: a summary with templates T1 and T2,
                        // and an article for this instance already holding T1, offers only T2;
                        // scanning it again after T2 is added offers nothing.
                        List<ArticleSummaryDeviceCheckTemplate> checksForArticle = articleToCheck.Summary.ArticleSummaryDeviceCheckTemplates.Where(template => !_deviceCheckArticles.Any(dca => dca.ArticleInstance?.Hashcode == articleToCheck.Hashcode && dca.ArticleSummaryDeviceCheckTemplates.Any(t => t.Hashcode == template.Hashcode))).ToList();
                        // When every template is already covered, no chooser opens and nothing is
                        // added.
                        if (checksForArticle.Any())
                        { 
                            // The user picks which of the remaining templates to use in a modal
                            // chooser.
                            ArticleSummaryDeviceCheckTemplateChooseHandler articleSummaryDeviceCheckTemplateChooseHandler = new ArticleSummaryDeviceCheckTemplateChooseHandler(_dataCollection, checksForArticle, true) { Owner = this };
                            articleSummaryDeviceCheckTemplateChooseHandler.ShowDialog();

                            // Closing the chooser without saving adds nothing.
                            if (articleSummaryDeviceCheckTemplateChooseHandler.Saved)
                            {
                                // All chosen templates go into one new device check article for
                                // this instance.
                                DeviceCheckArticle deviceCheckArticle = DataWarehouse.Controller.DeviceCheckController.CreateDeviceCheckArticle(_dataCollection, articleToCheck, articleSummaryDeviceCheckTemplateChooseHandler.SelectedObjects);
                                _deviceCheckArticles.Add(deviceCheckArticle);

                                // A new article moves the proposed end time to now.
                                DateTimePickerEnd.SetDateTime(DateTime.Now);

                                RefreshDataGrid();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Command export PDF device check protocol executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/>.</param>
        private void CommandExportPdfDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<IExportable> exportables = new List<IExportable>();
                // The protocol itself is the only exportable; CanExportDeviceCheckProtcol makes
                // sure it is stored before this runs.
                exportables.Add(DeviceCheckProtocol);

                PdfHandler pdfHandler = new PdfHandler(_dataCollection, this, exportables, false, true, true);
                // The dialog is shown only when the PDF handler reports it finished initialising;
                // otherwise nothing opens.
                if (pdfHandler.FullyInitialized)
                {
                    pdfHandler.Owner = this;
                    pdfHandler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Command export print device check protocol executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/>.</param>
        private void CommandExportPrintDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<IExportable> exportables = new List<IExportable>();
                exportables.Add(DeviceCheckProtocol);

                // Differs from the PDF export only in the fourth PdfHandler argument.
                PdfHandler pdfHandler = new PdfHandler(_dataCollection, this, exportables, true, true, true);
                if (pdfHandler.FullyInitialized)
                {
                    pdfHandler.Owner = this;
                    pdfHandler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region [DataGrid]

        /// <summary>
        /// Event will be raised, if you double click on a row in the datagrid
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/>.</param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks on a header or on empty space below the rows are ignored; only clicks
            // inside a row open the edit window.
            try
            {
                // Get the element directly under the mouse.
                IInputElement element = e.MouseDevice.DirectlyOver;

                // Try to cast to FrameworkElement and try to traverse up to see if there is a DataGridRow parent.
                if (element != null && element is FrameworkElement && (element as FrameworkElement).FindAncestor<DataGridRow>() != null)
                {
                    // Executed with no target, so WPF routes it from the focused element up to
                    // this window's binding; the edit command has no CanExecute check.
                    CommandEditDeviceCheckArticle.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
        #endregion

        #region [ButtonClicks]
        #region [Helpers]

        /// <summary>
        /// Handle command bindings.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each command gets an execute handler and, where given, a CanExecute handler, and its
            // button is bound to it, so WPF enables and disables the buttons through these checks.
            CommandBinding appendDeviceCheckTemplatePropertyValues = new CommandBinding(CommandAppendDeviceCheckTemplatePropertyValues, CommandAppendDeviceCheckTemplatePropertyValuesExecuted, CanAppendDeviceCheckTemplatePropertyValues);
            CommandBindings.Add(appendDeviceCheckTemplatePropertyValues);
            ButtonAppendDeviceCheckTemplatePropertyValues.Command = CommandAppendDeviceCheckTemplatePropertyValues;
            // No CanExecute handler, so editing is always allowed, even on a finished protocol.
            CommandBinding editDeviceCheckArticle = new CommandBinding(CommandEditDeviceCheckArticle, CommandEditDeviceCheckArticleExecuted);
            CommandBindings.Add(editDeviceCheckArticle);
            ButtonEditDeviceCheckArticle.Command = CommandEditDeviceCheckArticle;
            CommandBinding deleteDeviceCheckArticle = new CommandBinding(CommandDeleteDeviceCheckArticle, CommandDeleteDeviceCheckArticleExecuted, CommandDeleteDeviceCheckArticle_CanExecuted);
            CommandBindings.Add(deleteDeviceCheckArticle);
            ButtonDeleteDeviceCheckArticle.Command = CommandDeleteDeviceCheckArticle;
            // PDF export and print share one CanExecute rule.
            CommandBinding exportPdf = new CommandBinding(CommandExportPdfDeviceCheckProtocol, CommandExportPdfDeviceCheckProtocolExecuted, CanExportDeviceCheckProtcol);
            CommandBindings.Add(exportPdf);
            ButtonExportPdf.Command = CommandExportPdfDeviceCheckProtocol;
            CommandBinding exportPrint = new CommandBinding(CommandExportPrintDeviceCheckProtocol, CommandExportPrintDeviceCheckProtocolExecuted, CanExportDeviceCheckProtcol);
            CommandBindings.Add(exportPrint);
            ButtonExportPrint.Command = CommandExportPrintDeviceCheckProtocol;
            CommandBinding finish = new CommandBinding(CommandFinish, ButtonFinish_Click, ButtonFinish_CanClick);
            CommandBindings.Add(finish);
            ButtonFinish.Command = CommandFinish;

            CommandBinding save = new CommandBinding(CommandSave, ButtonSave_Click, ButtonSave_CanClick);
            CommandBindings.Add(save);
            ButtonSave.Command = CommandSave;

            // Cancel has no CanExecute handler and is always available.
            CommandBinding cancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Ctrl+Enter both run Save and Escape runs Cancel, so they follow the same
            // CanExecute rules as the buttons.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Button finish can click.
        /// Returns a boolean, if the command can be executed or not.
        /// </summary>
        /// <param name="sender">The button.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/>.</param>
        private void ButtonFinish_CanClick(object sender, CanExecuteRoutedEventArgs e)
        {
            // Finishing needs an open protocol whose articles are all done; with no articles, All
            // returns true, so an empty protocol can be finished.
            e.CanExecute = DeviceCheckProtocol != null && !DeviceCheckProtocol.IsDone && _deviceCheckArticles.All(dca => dca.IsDone);
        }

        /// <summary>
        /// Button save can click.
        /// Returns a boolean, if the command can be executed or not.
        /// </summary>
        /// <param name="sender">The button.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/>.</param>
        private void ButtonSave_CanClick(object sender, CanExecuteRoutedEventArgs e)
        {
            // Saving is allowed while the protocol is open, or when it is done but not yet
            // released, so the release flag can still be stored. A done and released protocol
            // cannot be saved here at all.
            e.CanExecute = DeviceCheckProtocol != null && (!DeviceCheckProtocol.IsDone || !DeviceCheckProtocol.Released);
        }

        /// <summary>
        /// Check, if the command <see cref="CommandDeleteDeviceCheckArticle"/> can be executed.
        /// </summary>
        private void CommandDeleteDeviceCheckArticle_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting needs an open protocol and a selected article that is not done yet, so
            // checked articles cannot be removed.
            e.CanExecute = DeviceCheckProtocol != null && !DeviceCheckProtocol.IsDone && DataGrid.SelectedItem is DataWarehouse.Models.Storable.DeviceCheckArticle deviceCheckArticle && !deviceCheckArticle.IsDone;
        }

        /// <summary>
        /// Check, if the command <see cref="CommandAppendDeviceCheckTemplatePropertyValues"/> can be executed.
        /// </summary>
        private void CanAppendDeviceCheckTemplatePropertyValues(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = true;
            // Needs an open protocol and a selected article with an article instance; anything
            // else disables the command.
            if(DeviceCheckProtocol != null && !DeviceCheckProtocol.IsDone && DataGrid.SelectedItem != null && ((DataWarehouse.Models.Storable.DeviceCheckArticle)DataGrid.SelectedItem).ArticleInstance != null)
            {
                var selectedDeviceCheckArticle = (DataWarehouse.Models.Storable.DeviceCheckArticle)DataGrid.SelectedItem;

                // Only a checked article may act as the source of the copied values.
                if (!selectedDeviceCheckArticle.IsDone)
                {
                    canExecute = false;
                }

                // Looks for articles with the same summary and the same template hashcodes in the
                // same order as the selection.
                canExecute = canExecute && _deviceCheckArticles.Any(dca => dca.ArticleInstance?.Summary == selectedDeviceCheckArticle.ArticleInstance?.Summary && dca.ArticleSummaryDeviceCheckTemplates.Select(t => t.Hashcode).SequenceEqual(selectedDeviceCheckArticle.ArticleSummaryDeviceCheckTemplates.Select(t => t.Hashcode)));
            }
            else
            {
                canExecute = false;
            }

            e.CanExecute = canExecute;
        }

        /// <summary>
        /// Check, if member exists and if it is stored, so that the pdf export cann be executed.
        /// </summary>
        private void CanExportDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            // The user's rights must grant EXPORT for device check protocols.
            var bitMaskIsSet = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "EXPORT");
            // When the release process for device checks is switched off in the settings, release
            // is not needed; otherwise only a released protocol can be exported.
            bool release = DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForDeviceChecks == false || DeviceCheckProtocol?.Released == true;
            // Only a stored protocol can be exported, so a new protocol must be saved first.
            e.CanExecute = DeviceCheckProtocol != null && DeviceCheckProtocol.IsStored && bitMaskIsSet && release;
        }
        #endregion

        /// <summary>
        /// Event will be raised, if finish button input has been executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void ButtonFinish_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save(true) marks the protocol as done only when all its articles end up done.
                if (Save(true))
                {
                    // Setting this before Close keeps Window_Closing from asking to save again.
                    _saved = true;
                    // The window stays open when saving fails, so the user can correct the input.
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Event will be raised, if save button input or shortcut has been executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saves without finishing; the protocol stays open.
                if (Save(false))
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Event will be raised, if cancel button input or shortcut has been executed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Window_Closing still runs and may offer to save unsaved changes or cancel the
                // close.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Event will be raised, when window is loaded.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once this window is shown.
                SplashScreenFactory.StopSplashScreen();

                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Event will be raised, when window is closed.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="EventArgs"/>.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Brings the owner window back to the front after this one closes.
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Event will be raised, when window is closing.
        /// </summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/>.</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Asks only when Save can still run, the current user wants the save question,
                // nothing was saved yet and the protocol is open.
                if (
                       ButtonSave.IsEnabled
                    && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                    && !Saved
                    && !DeviceCheckProtocol.IsDone
                )
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Yes saves without finishing; if saving fails, closing is cancelled so
                        // the input is not lost.
                        if (Save(false))
                        { 
                            _saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if(result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open, while No closes it and drops changes to
                        // the working copy.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region [Interface]

        /// <summary>
        /// Enables the read only form.
        /// </summary>
        /// <param name="readOnly">Read only.</param>
        /// <param name="message">The message to display.</param>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Validate the content of the window.
        /// </summary>
        public bool Validate()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Save the storable.
        /// </summary>
        public bool Save()
        {
            // The public interface save never finishes the protocol.
            return Save(false);
        }

        #region Window
        /// <summary>
        /// Forwards the interface event to the window's own Closed event, so subscribers through
        /// the interface hear the real close.
        /// </summary>
        event EventHandler IStorableHandler<DataWarehouse.Models.Storable.DeviceCheckProtocol>.Closed
        {
            add
            {
                Closed += value;
            }
            remove
            {
                Closed -= value;
            }
        }

        /// <summary>
        /// Explicit interface members from here on forward to the same Window members.
        /// </summary>
        Window IWindow.Owner
        {
            get
            {
                return Owner;
            }
            set
            {
                Owner = value;
            }
        }

        bool IWindow.IsVisible { get => IsVisible; }

        WindowState IWindow.WindowState { get => WindowState; set => WindowState = value; }

        void IWindow.Show()
        {
            Show();
        }

        bool? IWindow.ShowDialog()
        {
            return ShowDialog();
        }

        bool IWindow.Activate()
        {
            return Activate();
        }

        void IWindow.Close()
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Exposes the protocol being edited to callers through the interface.
        /// </summary>
        public DataWarehouse.Models.Storable.DeviceCheckProtocol CurrentStorable => DeviceCheckProtocol;

        /// <summary>
        /// Always reports false, regardless of edit mode or whether the protocol is done.
        /// </summary>
        public bool IsReadOnly => false;

        public object TabToOpen
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public object ObjectToSelect
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region [Functions]

        /// <summary>
        /// Save.
        /// </summary>
        /// <param name="finish">Finish or not.</param>
        /// <returns>Return true, if saving process was successful.</returns>
        private bool Save(bool finish)
        {
            // FormIsValid appends its messages to this string.
            string errorMessage = string.Empty;
            bool saved = false;
            // The synchronizing log object is handed to StoringProcessor in both save branches.
            SynchronizingLogDataAccessObject synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(this._dataCollection);

            // An open protocol goes through full validation and storing; a done protocol can only
            // change its release flag in the else branch.
            if (!DeviceCheckProtocol.IsDone)
            {                
                // FormIsValid may show a dialog when finishing; refusing it makes Save return
                // false without a message.
                if (FormIsValid(ref errorMessage, finish))
                {
                    // The start time is taken from the picker, so the user can change it before
                    // saving.
                    DeviceCheckProtocol.DateTimeStart = DateTimePickerStart.GetDateTime();
                    // The release checkbox value and the current user as ReleasedBy are both
                    // written on every save of an open protocol.
                    DeviceCheckProtocol.Released = CheckBoxReleased.IsChecked.Value;
                    DeviceCheckProtocol.ReleasedBy = _dataCollection.CurrentUser;                    
                    // Carries the process hashcode over to the protocol.
                    DeviceCheckProtocol.ProcessHashcode = ProcessHashcode;

                    bool setToSuccessful = true;
                    // Writes the working copy back, so rows added or removed in the form take
                    // effect here.
                    DeviceCheckProtocol.DeviceCheckArticles = _deviceCheckArticles;
                    if (DeviceCheckProtocol.DeviceCheckArticles != null)
                    {
                        foreach (DataWarehouse.Models.Storable.DeviceCheckArticle dca in DeviceCheckProtocol.DeviceCheckArticles)
                        {
                            // An article not yet done and without template property values is
                            // marked done and linked to this protocol, because it has nothing left
                            // to check.
                            if (!dca.IsDone && dca.DeviceCheckTemplatePropertyValues.Count == 0)
                            {
                                dca.DeviceCheckProtocol = DeviceCheckProtocol;
                                dca.IsDone = true;
                            }
                            else if(dca.IsBroken || !dca.IsDone)
                            {
                                // A broken or unfinished article spoils the success only when it
                                // has template property values. Example: a done article that is
                                // broken but has no values leaves the protocol successful, while
                                // one with values makes it unsuccessful.
                                if(dca.DeviceCheckTemplatePropertyValues.Count > 0)
                                {
                                    setToSuccessful = false;
                                }
                            }
                        }
                    }

                    // The success flag is recalculated on every save, so it reflects the articles
                    // as they are now.
                    DeviceCheckProtocol.IsSuccessful = setToSuccessful;

                    // Checked after the loop above, so articles auto-completed there count as
                    // done.
                    bool allDone = true;
                    if (DeviceCheckProtocol.DeviceCheckArticles != null)
                    {
                        foreach (DataWarehouse.Models.Storable.DeviceCheckArticle dca in DeviceCheckProtocol.DeviceCheckArticles)
                        {
                            if (!dca.IsDone)
                            {
                                allDone = false;
                                break;
                            }
                        }
                    }
                        
                    // Only a finish with all articles done closes the protocol and stores the end
                    // time from the picker; otherwise it stays open, even after finishing was
                    // confirmed.
                    if (finish && allDone)
                    {
                        DeviceCheckProtocol.IsDone = allDone;
                        DeviceCheckProtocol.DateTimeEnd = DateTimePickerEnd.GetDateTime();
                    }

                    // A new protocol gets the next reserved number for device check protocol
                    // targets and is added to the collection once.
                    if (this._editMode == EditMode.NEW)
                    {
                        GenericNumber generatedNumber = GenericNumberAssignment.GetGenericNumber(this._dataCollection.GenericNumberAssignments, GenericNumberTargetType.DeviceCheckProtocol);
                        DeviceCheckProtocol.Identifier = generatedNumber.ReserveNumber();
                        this._dataCollection.DeviceCheckProtocols.Add(this.DeviceCheckProtocol);
                    }

                    // Stores the protocol; this runs for new and existing protocols alike.
                    StoringProcessor.HandleStorable(this._dataCollection, synchronizingLogDataAccessObject, this.DeviceCheckProtocol);

                    saved = true;
                }
                else
                {
                    saved = false;

                    // An empty message means the user cancelled a prompt, so no validation popup
                    // is shown.
                    if (!String.IsNullOrEmpty(errorMessage))
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                    }
                }
            }
            else
            {
                // For a done protocol only a change of the release flag is stored, and only by a
                // user allowed to release while it is not yet released.
                if (CanRelease)
                {
                    if(DeviceCheckProtocol.Released != CheckBoxReleased.IsChecked)
                    {
                        // Every article is linked to this protocol before storing the change.
                        DeviceCheckProtocol.DeviceCheckArticles.ForEach(dca => dca.DeviceCheckProtocol = DeviceCheckProtocol);
                        DeviceCheckProtocol.Released = CheckBoxReleased.IsChecked.Value;
                        DeviceCheckProtocol.ReleasedBy = _dataCollection.CurrentUser;
                        // The protocol is flagged as changed so it is stored although its articles
                        // were not edited.
                        DeviceCheckProtocol.HasChanged = true;

                        StoringProcessor.HandleStorable(this._dataCollection, synchronizingLogDataAccessObject, this.DeviceCheckProtocol);
                    }
                }

                // Returns true even when nothing changed or the user may not release, so the
                // window can close normally.
                saved = true;
            }

            return saved;
        }

        /// <summary>
        /// Validate form.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="finish">Finish or not.</param>
        /// <returns>Returns <c>true</c>, if form is valid, and <c>false</c>, if form is not valid.</returns>
        private bool FormIsValid(ref string errorMessage, bool finish)
        {
            // Starts from the passed message so new errors are added after any text already
            // present.
            var stringBuilder = new StringBuilder(errorMessage);
            bool valid = true;

            // A plain save has no checks and is always valid; finishing adds the checks below.
            if (finish)
            {
                // Checked on the working copy before Save auto-completes articles without values,
                // so the prompt can appear for articles that Save then marks done.
                bool allDone = true;
                foreach (var dca in _deviceCheckArticles)
                {
                    if (!dca.IsDone)
                    {
                        allDone = false;
                        break;
                    }
                }

                if (!allDone)
                {
                    // Anything other than OK on the prompt makes the form invalid, and no error
                    // text is added.
                    if (PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSetDeviceCheckProtocolToDone"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineSetDeviceCheckProtocolToDone")) != MessageBoxResult.OK)
                    {
                        valid = false;
                    }
                }
                else
                {
                    try
                    {
                        DateTime? dateTimeStart = DateTimePickerStart.GetDateTime();
                        DateTime? dateTimeEnd = DateTimePickerEnd.GetDateTime();

                        // The end must not come before the start. If either picker returns null,
                        // the comparison is false and the times count as valid.
                        if (dateTimeEnd < dateTimeStart)
                        {
                            valid = false;
                            stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTimes"));
                        }
                    }
                    catch
                    {
                        // A picker that throws while reading its value makes the form invalid with
                        // the same time error message.
                        valid = false;
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTimes"));
                    }
                }
            }

            // Hands the collected messages back through the ref parameter for the caller to show.
            errorMessage = stringBuilder.ToString();
            return valid;
        }
        #endregion
    }
}
