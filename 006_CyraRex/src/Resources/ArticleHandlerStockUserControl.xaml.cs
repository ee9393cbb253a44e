/*
 * Shows the individual stock instances of one ArticleSummary in a data grid and lets the user add,
 * edit, delete, archive, transfer, export and mark them as broken. Initialize must run first: it
 * stores the owner window, data collection and article type, builds the grid columns and registers
 * the commands and the context menu. AugmentForm then copies the summary's instances into the
 * working list _stockArticles and starts an empty _removedStockArticles. RefreshDataGridStock
 * filters that working list into the grid and updates the counters from _summary. Additions and
 * deletions only change the two lists until Save passes them to the summary, while toggling broken
 * and archiving act on the instances at once.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Ribbon.Resources;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using CyraRex.Handler;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerStockUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerStockUserControl : UserControl
    {
        #region fields

        /// <summary>
        /// Window used as owner for every dialog and popup opened from this control; set in
        /// Initialize.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Supplies the configuration, translations, client, current user rights and generic number
        /// assignments used throughout the control.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Decides the grid column set, which edit window class is opened, and whether new
        /// instances receive a generated article number.
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// Set as the last step of Initialize; CheckBoxHideArchived_Checked skips its refresh while
        /// this is false.
        /// </summary>
        private bool _isInitialized;

        //content
        private ArticleSummary _summary;
        /// <summary>
        /// Only HandleBarcodeInputStockArticleNumber assigns this; it stays null otherwise.
        /// </summary>
        private ArticleInstance _createdStockArticle;
        /// <summary>
        /// Working list of instances for the current summary, built as a new list in AugmentForm so
        /// that changes do not reach summary.ArticleInstances before Save. The grid shows a
        /// filtered copy of it. TerminateStock sets it to null.
        /// </summary>
        private List<ArticleInstance> _stockArticles;
        /// <summary>
        /// Collects deleted instances that were already stored, so that Save can pass them on;
        /// deleted instances that were never stored are only dropped from _stockArticles and never
        /// land here.
        /// </summary>
        private List<ArticleInstance> _removedStockArticles;
        /// <summary>
        /// Holds the generator fetched by the latest call to AugmentNextGeneratedArticleNumber; it
        /// is fetched again for every new instance.
        /// </summary>
        private GenericNumber _genericNumber;
        /// <summary>
        /// When true, a serial entry with empty text creates nothing; this also makes the
        /// bulk-create button create nothing, since it passes an empty serial.
        /// </summary>
        private bool _serialRequired;

        /// <summary>
        /// Passed on to the edit form when this control is read-only.
        /// </summary>
        private string _readOnlyMessage;
        // Context menu
        private ArticleContextMenu _contextMenu;

        // Commands
        public RoutedCommand CommandToggleIsBroken = new RoutedCommand();
        /// <summary>
        /// Each of these commands gets its binding in HandleCommandBindings and is also placed in
        /// _commandCollection, from which ArticleContextMenu builds the grid's context menu.
        /// </summary>
        public RoutedCommand CommandTransfer = new RoutedCommand();
        public RoutedCommand CommandNewStock = new RoutedCommand();
        public RoutedCommand CommandEditStock = new RoutedCommand();
        public RoutedCommand CommandArchiveStock = new RoutedCommand();
        public RoutedCommand CommandUnarchiveStock = new RoutedCommand();
        public RoutedCommand CommandDeleteStock = new RoutedCommand();
        public RoutedCommand CommandBarcodesInput = new RoutedCommand();
        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportPrintBarcode = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportPdfBarcode = new RoutedCommand();
        public RoutedCommand CommandOpenWhereIsProcess = new RoutedCommand();
        public RoutedCommand CommandOpenLastAssignedProcess = new RoutedCommand();
        /// <summary>
        /// The string keys do not always match the field names ("Transfer", "PDFExport",
        /// "PrintExport"). Dictionary.Add throws on a duplicate key, so HandleCommandBindings can
        /// run only once per control instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Every context menu built for this control, kept so that CleanUpGarbage can clear the
        /// commands on their items.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();
        #endregion

        #region properties

        /// <summary>
        /// Gets the created stock article.
        /// </summary>
        /// <value>
        /// The created stock article.
        /// </value>
        public ArticleInstance CreatedStockArticle
        {
            // Returns the instance from the latest HandleBarcodeInputStockArticleNumber call, or
            // null if that method has not run.
            get { return _createdStockArticle; }
        }

        /// <summary>
        /// Gets the stock articles.
        /// </summary>
        /// <value>
        /// The stock articles.
        /// </value>
        public List<ArticleInstance> StockArticles
        {
            // Returns the working list itself, so anything a caller adds to it bypasses
            // StockChanged and is not shown until the next refresh.
            get { return _stockArticles; }
        }

        /// <summary>
        /// Gets the generic number.
        /// </summary>
        /// <value>
        /// The generic number.
        /// </value>
        public GenericNumber GenericNumber
        {
            // Null until the first instance with a generated article number is created.
            get { return _genericNumber; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable edit button].
        /// </summary>
        /// <value><c>true</c> if [enable edit button]; otherwise, <c>false</c>.</value>
        public bool EnableEditButton { get; set; }

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised after a serial or article-number entry, after a saved "new" dialog, and once for
        /// every row removed by delete. CSV import, editing, toggling broken, archiving and
        /// transfer do not raise it.
        /// </summary>
        public event EventHandler StockChanged;

        #endregion

        /// <summary>
        /// Only loads the XAML. Initialize and then AugmentForm must run before the grid or any
        /// command is used.
        /// </summary>
        public ArticleHandlerStockUserControl()
        {
            InitializeComponent();
        }

        #region functions

        /// <summary>
        /// Stores the context first, because Translate, the column rendering and
        /// HandleCommandBindings all read _dataCollection. The handlers are attached with +=, so a
        /// second call would attach them twice, and the dictionary adds in HandleCommandBindings
        /// would throw.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool serialRequired = false, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            _serialRequired = serialRequired;
            // Edit is allowed by default until EnableReadOnlyForm decides otherwise.
            this.EnableEditButton = true;

            // Caps the bulk-create count at 1000 instances per click.
            this.NumericUpDownNewMultipleQuick.MaxValue = 1000;

            Translate(dataCollection);

            // The column set comes from the configuration entry for the type. A type that is none
            // of the five listed here leaves the grid with no columns at all.
            this.DataGridStock.Columns.Clear();
            if (_type == ArticleType.GetType("RENTAL", false))
            {
                DataGridControls.RenderDataGridColumns(this.DataGridStock, _dataCollection.Configuration.StockRentalColumns, true, 0);
            }
            else if (_type == ArticleType.GetType("CREW", false))
            {
                DataGridControls.RenderDataGridColumns(this.DataGridStock, _dataCollection.Configuration.StockCrewColumns, true, 0);
            }
            else if (_type == ArticleType.GetType("TRANSPORT", false))
            {
                DataGridControls.RenderDataGridColumns(this.DataGridStock, _dataCollection.Configuration.StockTransportColumns, true, 0);
            }
            else if (_type == ArticleType.GetType("SELLING", false))
            {
                DataGridControls.RenderDataGridColumns(this.DataGridStock, _dataCollection.Configuration.StockSellingColumns, true, 0);
            }
            else if (_type == ArticleType.GetType("FACILITIES", false))
            {
                DataGridControls.RenderDataGridColumns(this.DataGridStock, _dataCollection.Configuration.StockFacilityColumns, true, 0);
            }

            //event handlers
            this.BarcodeInputStock.TextBoxSerialNewQuick.KeyUp += new KeyEventHandler(BarcodeInputStock_KeyUp);
            // Pressing Enter in the serial box and clicking the detect button both end up in
            // HandleBarcodeInputStockSerial with the trimmed text.
            this.BarcodeInputStock.DetectButton.Click += new RoutedEventHandler(BarcodeInputStock_Click);

            //quantity and quantity ownn
            this.BarcodeInputStock.DisableQuantityInput();

            // Only the rental type makes the CSV serial import button visible here.
            if (_type == ArticleType.Rental)
            {
                this.ButtonStockCsv.Visibility = Visibility.Visible;
            }

            // Must come after _dataCollection is set, since the CanExecute handlers and the
            // context menu built inside read it.
            HandleCommandBindings();

            // Setting the flag last means a CheckBoxHideArchived event raised during setup does
            // not call RefreshDataGridStock.
            _isInitialized = true;
        }

        /// <summary>
        /// Enables the type of the read only form.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        /// <param name="readOnlyMessage">The read only message.</param>
        public void EnableReadOnlyForm(bool isReadOnly, bool? enableEditButton = null, string readOnlyMessage = null)
        {
            // If enableEditButton is null, edit follows !isReadOnly. For example, (true, null)
            // disables edit, while (true, true) keeps edit open so instances can still be opened,
            // and ButtonStockEdit_Click then passes read-only mode on to the form.
            this.IsReadOnly = isReadOnly;
            this.EnableEditButton = enableEditButton.HasValue ? enableEditButton.Value : !isReadOnly;
            _readOnlyMessage = readOnlyMessage;

            // These lines only switch the controls directly. The command CanExecute handlers check
            // IsReadOnly and EnableEditButton separately, so menu entries and key gestures follow
            // the same flags.
            this.ButtonSerialNewMultipleQuick.IsEnabled = !isReadOnly;
            //toolbar
            this.ButtonStockDelete.IsEnabled = !isReadOnly;
            this.ButtonStockEdit.IsEnabled = EnableEditButton;
            this.ButtonStockNew.IsEnabled = !isReadOnly;
            this.ButtonStockCsv.IsEnabled = !isReadOnly;
            this.BarcodeInputStock.IsEnabled = !isReadOnly;
            this.NumericUpDownNewMultipleQuick.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Sets labels, tooltips and button texts from translation codes through the shared
        /// ControlTranslator for this data collection.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            // One translator per data collection, used for every control below.
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            //content
            translator.TranslateLabel(this.LabelHideArchived, "FormHideArchived");
            this.LabelHideArchived.ToolTip = translator.TranslateCode("ToolTipHideArchived");

            // Export menu
            this.ExportPDFButton.Text = translator.TranslateCode("RibbonLargePDF");
            translator.TranslateToolTipOfButton(ExportPDFButton, "ToolTipArticlePDFButton");
            this.ExportPDFButton.ExportPdfArticleButton.Text = translator.TranslateCode("RibbonLargeArticle");
            translator.TranslateToolTipOfButton(ExportPDFButton.ExportPdfArticleButton, "ToolTipArticlePDFArticleButton");
            this.ExportPDFButton.ExportPdfLabelButton.Text = translator.TranslateCode("RibbonLargeLabel");
            translator.TranslateToolTipOfButton(ExportPDFButton.ExportPdfLabelButton, "ToolTipArticlePDFLabelButton");

            this.ExportPrintButton.Text = translator.TranslateCode("RibbonLargePrint");
            translator.TranslateToolTipOfButton(ExportPrintButton, "ToolTipArticlePDFButton");
            this.ExportPrintButton.ExportPrintArticleButton.Text = translator.TranslateCode("RibbonLargeArticle");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintArticleButton, "ToolTipArticlePrintButton");
            this.ExportPrintButton.ExportPrintLabelButton.Text = translator.TranslateCode("RibbonLargeLabel");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintLabelButton, "ToolTipArticlePrintLabelButton");

            //stock
            translator.TranslateLabel(this.LabelStockAmountName, "FormAmount");
            this.LabelStockAmountName.ToolTip = translator.TranslateCode("ToolTipStockAmount");
            this.ImageInfoStockAmount.ToolTip = translator.TranslateCode("ToolTipStockAmount");
            translator.TranslateLabel(this.LabelStockAmountOwnName, "FormAmountOwn");
            this.LabelStockAmountOwnName.ToolTip = translator.TranslateCode("ToolTipStockAmountOwn");
            this.ImageInfoStockAmountOwn.ToolTip = translator.TranslateCode("ToolTipStockAmountOwn");
            translator.TranslateLabel(this.LabelStockAmountAvailableName, "FormGeneralAvailability");
            this.LabelStockAmountAvailableName.ToolTip = translator.TranslateCode("ToolTipStockAmountAvailable");
            this.ImageInfoGeneralAvailability.ToolTip = translator.TranslateCode("ToolTipStockAmountAvailable");
            translator.TranslateLabel(this.LabelStockAmountBrokenName, "FormIsBroken");
            this.LabelStockAmountBrokenName.ToolTip = translator.TranslateCode("ToolTipStockAmountBroken");
            this.ImageInfoStockAmountBroken.ToolTip = translator.TranslateCode("ToolTipStockAmountBroken");
            //edit rows
            translator.TranslateLabel(this.BarcodeInputStock.LabelSerialNewQuick, "FormSerial");

            //toolbar
            translator.TranslateButton(this.ButtonStockCsv, "ButtonCsv");
            this.ButtonStockCsv.ToolTip = translator.TranslateCode("ToolTipImportArticleSerialsCSV");
            translator.TranslateButton(this.ButtonStockNew, "ButtonNew");
            this.ButtonStockNew.ToolTip = translator.TranslateCode("ToolTipStockNewButton");
            translator.TranslateButton(this.ButtonStockEdit, "ButtonEdit");
            this.ButtonStockEdit.ToolTip = translator.TranslateCode("ToolTipStockEditButton");
            translator.TranslateButton(this.ButtonStockDelete, "ButtonDelete");
            this.ButtonStockDelete.ToolTip = translator.TranslateCode("ToolTipStockDeleteButton");
            translator.TranslateButton(ArchiveButton, "RibbonLargeArchive", "ToolTipButtonArchive");
            translator.TranslateButton(UnarchiveButton, "RibbonLargeUnarchive", "ToolTipButtonUnarchive");

            // The search box translates its own parts using the stored _dataCollection rather than
            // the parameter.
            FilterSearchTextBox.TranslateControls(this._dataCollection);
            translator.TranslateButton(ButtonFilter, "ButtonSearch", "ToolTipFilterSearchButton");
            translator.TranslateButton(ButtonReset, "ButtonReset", "ToolTipFilterResetButton");
        }

        #region publish state functions

        /// <summary>
        /// Rebuilds the grid from _stockArticles. It keeps the current sort, orders by article
        /// number, loads delivery and parent container data, applies the archive, client and search
        /// filters, rebinds the grid, updates the counters from _summary and puts the sort back. It
        /// needs both _stockArticles and _summary, so AugmentForm must have run.
        /// </summary>
        private void RefreshDataGridStock()
        {
            // Get sorting
            string lastSort = IxriNo.Visuals.Controller.DataGridFactory.GetDataGridSortColumn(this.DataGridStock);
            // The sort column and direction are read before the grid is rebound below and
            // reapplied at the end, so the user's sort survives each refresh.
            System.ComponentModel.ListSortDirection dir = IxriNo.Visuals.Controller.DataGridFactory.GetDataGridSortDirection(this.DataGridStock);

            // Article number is the base order; a user sort restored at the end takes priority in
            // the display.
            var stockArticlesOrdered = this._stockArticles.OrderBy(s => s.ArticleNumber).ToList();
            stockArticlesOrdered = stockArticlesOrdered.ToList();
            // Runs on the full ordered list before any filtering, so instances that end up hidden
            // are processed too.
            ArticleDeliveryStatusHelper.LoadLastHelperForArticle(_dataCollection.Configuration, this._dataCollection.Client, stockArticlesOrdered, true);
            
            foreach (var stockArticle in stockArticlesOrdered)
            {
                // Parent containers are looked up again for every instance on each refresh and
                // stored on the instance for display.
                stockArticle.TemporaryParentContainerInstances = ContainerArticleChildrenController
                    .GetParents(this._dataCollection, stockArticle)
                    .Select(ca => ca.ParentArticle).ToList();
            }
            // filter archived articles
            if (this.CheckBoxHideArchived.IsChecked.Value)
            {
                // Skips archived instances only while the hide-archived box is checked.
                stockArticlesOrdered = stockArticlesOrdered.Where(sa => !sa.IsArchived).ToList();
            }

            // Filtering
            stockArticlesOrdered = stockArticlesOrdered.Where(sa =>
            {
                // Instances not visible to the current client are hidden whatever the search text.
                if (!sa.IsVisibleForCurrentClient)
                    return false;

                // The search is a case-insensitive substring match against article number, serial
                // number, any scan code, and the company name of the crew supplier, person or
                // supply supplier. For example "ab12" keeps an instance with serial "XAB123". The
                // null-conditional chains treat a missing party as no match, and empty search text
                // keeps every instance.
                if (!string.IsNullOrEmpty(FilterSearchTextBox.Text))
                {
                    if (!sa.ArticleNumber.Contains(FilterSearchTextBox.Text, StringComparison.InvariantCultureIgnoreCase) &&
                        !sa.SerialNumber.Contains(FilterSearchTextBox.Text, StringComparison.InvariantCultureIgnoreCase) &&
                        !sa.ScanCodes.Any(sc => sc.Code.Contains(FilterSearchTextBox.Text, StringComparison.InvariantCultureIgnoreCase)) &&
                        !(sa.CrewSupplier?.CompanyFirstnameLastname?.Contains(FilterSearchTextBox.Text, StringComparison.InvariantCultureIgnoreCase) ?? false) &&
                        !(sa.Person?.CompanyFirstnameLastname?.Contains(FilterSearchTextBox.Text, StringComparison.InvariantCultureIgnoreCase) ?? false) &&
                        !(sa.Supply?.Supplier?.CompanyFirstnameLastname?.Contains(FilterSearchTextBox.Text, StringComparison.InvariantCultureIgnoreCase) ?? false)
                    )
                    {
                        // The instance is hidden only when none of the fields matched.
                        return false;
                    }
                }

                return true;
            }).ToList();

            // Update
            this.DataGridStock.ItemsSource = null;
            // Clearing ItemsSource first forces the grid to rebind even when WPF would otherwise
            // see the same source.
            this.DataGridStock.ItemsSource = stockArticlesOrdered;

            // Both ends of the summary's count key date are set to the current moment before the
            // counts are read.
            this._summary.CountKeyDateStart = DateTime.Now;
            this._summary.CountKeyDateEnd = DateTime.Now;

            // The counters come from _summary, not from the filtered grid list, so search text
            // does not change them. Only the broken count takes the hide-archived box into
            // account.
            this.LabelStockAmountValue.Content = _summary.Count;
            this.LabelStockAmountOwnValue.Content = _summary.CountOwn;
            this.LabelStockAmountAvailableValue.Content = _summary.CountNotBroken;
            if (this.CheckBoxHideArchived.IsChecked.GetValueOrDefault())
            {
                // With hide-archived checked, a broken archived instance is not counted; otherwise
                // every broken instance is.
                this.LabelStockAmountBrokenValue.Content = _summary.ArticleInstances.Count(ai => !ai.IsArchived && ai.IsBroken);
            }
            else
            {
                this.LabelStockAmountBrokenValue.Content = _summary.ArticleInstances.Count(_ai => _ai.IsBroken);
            }

            // Restore sorting
            IxriNo.Visuals.Controller.DataGridFactory.SortDataGrid(this.DataGridStock, lastSort, dir);
        }

        //click ToggleButtonShowArchived
        private void CheckBoxHideArchived_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checked events can arrive before Initialize has completed; the flag keeps
                // refresh from running that early.
                if (_isInitialized)
                {
                    RefreshDataGridStock();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Drops both lists. Afterwards AugmentForm must run again before refresh, serial entry,
        /// delete or Save, since all of them use the lists.
        /// </summary>
        private void TerminateStock()
        {
            _stockArticles = null;
            _removedStockArticles = null;
        }

        //GenerateSerial
        private void BarcodeInputStock_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter triggers creation. Focus returns to the box so the next scan can be
                // typed straight away.
                if (e.Key == Key.Enter)
                {
                    HandleBarcodeInputStockSerial(BarcodeInputStock.TextBoxSerialNewQuick.Text.Trim(), _serialRequired);
                    BarcodeInputStock.TextBoxSerialNewQuick.Focus();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        //GenerateSerial
        private void BarcodeInputStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The click path does the same as Enter but does not move focus back to the box.
                HandleBarcodeInputStockSerial(BarcodeInputStock.TextBoxSerialNewQuick.Text.Trim(), _serialRequired);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Handles the barcode input stock.
        /// </summary>
        /// <param name="serial">The serial.</param>
        /// <param name="serialRequired">if set to <c>true</c> [serial required].</param>
        public void HandleBarcodeInputStockSerial(String serial, bool serialRequired, bool refresh = true)
        {
            // Decides whether the serial rule is met. With serialRequired false, even an empty
            // serial goes on to validation. With serialRequired true and an empty serial, nothing
            // happens and no popup is shown.
            bool serialRequirementSatisfied = false;
            if (!serialRequired)
            {
                serialRequirementSatisfied = true;
            }
            else if (serialRequired && !String.IsNullOrEmpty(serial))
            {
                serialRequirementSatisfied = true;
            }

            //does serial exist?
            if (serialRequirementSatisfied)
            {
                // Validation is given the summary and the working list, which includes instances
                // not yet saved. On failure a translated popup is shown and nothing is added.
                bool serialOk = ArticleController.ValidateArticleSerialNumber(_dataCollection, serial, _summary, null, _stockArticles, null);
                if (!serialOk)
                {
                    string message = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSerialNumberAlreadyExists");
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, message);
                }

                //no insert new
                if (serialOk)
                {
                    // The new instance already carries a generated article number (except for
                    // CONSUMABLE) before the serial is set on it.
                    ArticleInstance articleInstance = CreateStockArticle(_summary);
                    articleInstance.SerialNumber = serial;
                    _stockArticles.AddUnique(articleInstance);
                    // re-load -> sorted
                    if (refresh)
                    {
                        // The bulk button passes refresh=false and refreshes once after its loop
                        // instead of once per instance.
                        RefreshDataGridStock();
                    }
                    // The box is cleared only after a successful add, so a rejected serial stays
                    // in the box for correction.
                    this.BarcodeInputStock.TextBoxSerialNewQuick.Text = String.Empty;
                    this.StockChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handles the barcode input stock article number.
        /// </summary>
        /// <param name="articleNumber">The article number.</param>
        public void HandleBarcodeInputStockArticleNumber(String articleNumber)
        {
            // CreateStockArticle already reserves a generated number, and this method then
            // replaces it with the given article number. The instance is added with plain Add and
            // without validation. StockChanged fires before the grid refresh here.
            _createdStockArticle = CreateStockArticle(_summary);
            _createdStockArticle.ArticleNumber = articleNumber;
            _stockArticles.Add(_createdStockArticle);
            this.StockChanged?.Invoke(this, EventArgs.Empty);
            RefreshDataGridStock();
            this.BarcodeInputStock.TextBoxSerialNewQuick.Text = String.Empty;
        }

        /// <summary>
        /// Creates the stock article.
        /// </summary>
        /// <param name="summary">The summary.</param>
        /// <returns></returns>
        public ArticleInstance CreateStockArticle(ArticleSummary summary)
        {
            //insert
            ArticleInstance articleInstance = new ArticleInstance();
            // Marked as loaded from the start; a new instance has nothing to load from storage.
            articleInstance.IsLoaded = true;
            //properties
            articleInstance.DefaultWarehouseStoragePlace = summary.DefaultWarehouseStoragePlace;
            articleInstance.WarehouseStoragePlace = summary.DefaultWarehouseStoragePlace;
            articleInstance.Summary = summary;
            // Compares the type's Value string. Every type other than "CONSUMABLE" gets the next
            // generated article number here.
            if (_type.Value != "CONSUMABLE")
            {
                AugmentNextGeneratedArticleNumber(articleInstance);
            }
            // New instances start available, with today's purchase date and no checkup or DGUV3
            // dates.
            articleInstance.IsAvailable = true;
            articleInstance.PurchasingDate = DateTime.Now;
            articleInstance.NextCheckup = null;
            articleInstance.NextCheckupDate = null;
            articleInstance.LastDGUV3Date = null;

            return articleInstance;
        }

        #endregion publish state functions

        #endregion functions

        #region ui events

        /// <summary>
        /// Calls the serial handler NumericUpDown times with an empty serial and no per-item
        /// refresh. For example, a value of 5 creates up to five instances, raises StockChanged up
        /// to five times and refreshes once. When _serialRequired is true the empty serial fails
        /// the rule, so nothing is created.
        /// </summary>
        private void ButtonSerialNewMultipleQuick_Click(object sender, RoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Wait);
            try
            {
                for (int index = 0; index < NumericUpDownNewMultipleQuick.Value; index++)
                {
                    HandleBarcodeInputStockSerial(string.Empty, _serialRequired, false);
                }
                RefreshDataGridStock();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
            // Placed after the catch, so the splash screen is also stopped when the loop throws.
            SplashScreenFactory.StopSplashScreen();
        }

        /// <summary>
        /// Creates the instance, and with it reserves a number, before the dialog opens. If the
        /// dialog is not saved, the instance is discarded. RENTAL and CREW are chosen from _type,
        /// while the other forms are chosen from _summary.ArticleType.
        /// </summary>
        private void ButtonStockNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //insert

                ArticleInstance articleInstance = CreateStockArticle(_summary);

                //showform
                Window writerWindow = null;
                if (_type.Value == "RENTAL")
                {
                    // Only the rental form receives the working list.
                    writerWindow = new ArticleInstanceHandler(_dataCollection, articleInstance, false, _stockArticles);
                }
                else if (_type.Value == "CREW")
                {
                    writerWindow = new ArticleCrewInstanceHandler(_dataCollection, articleInstance, false);
                }
                else if(_summary.ArticleType.Value == "TRANSPORT")
                {
                    writerWindow = new ArticleTransportInstanceHandler(_dataCollection, articleInstance, false);
                }
                else if (_summary.ArticleType.Value == "SELLING")
                {
                    writerWindow = new ArticleSellingInstanceHandler(_dataCollection, articleInstance, false);
                }
                else if (_summary.ArticleType.Value == "FACILITIES")
                {
                    writerWindow = new ArticleFacilityInstanceHandler(_dataCollection, articleInstance, false);
                }
                // If no branch matched, writerWindow is still null here and the exception is
                // caught and logged below.
                writerWindow.Owner = _owner;
                writerWindow.ShowDialog();

                //publish data
                if (((INotificationWindow)writerWindow).Saved)
                {
                    // The instance joins the working list only when the dialog reports Saved; it
                    // is stored in the database only by Save.
                    _stockArticles.Add(articleInstance);
                    this.StockChanged?.Invoke(this, EventArgs.Empty);
                    RefreshDataGridStock();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Opens the selected instance in the form that matches its type. After a save it refreshes
        /// the grid and, when hosted in an ArticleCrewSummaryHandler, refreshes that window's
        /// supplier list as well. Double-click, the edit button and the edit command all land here.
        /// </summary>
        private void ButtonStockEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // EnableEditButton is checked here too, because the double-click path calls this
                // handler directly without going through CanExecute.
                if (this.DataGridStock.SelectedItem != null && EnableEditButton)
                {
                    ArticleInstance articleInstance = this.DataGridStock.SelectedItem as ArticleInstance;
                    //to load clientvisible
                    articleInstance.OnObjectLoaded(new StorableEventArgs());

                    //showform
                    IStorableHandlerUserControl<ArticleInstance> formControl = null;
                    // RENTAL and CREW are chosen from _type. The other forms are chosen from the
                    // instance's own summary type.
                    if (_type.Value == "RENTAL")
                    {
                        formControl = new ArticleInstanceHandler(_dataCollection, articleInstance, false, _stockArticles);
                    }
                    else if (_type.Value == "CREW")
                    {
                        formControl = new ArticleCrewInstanceHandler(_dataCollection, articleInstance, false);
                    }
                    else if (articleInstance.Summary.ArticleType.Value == "TRANSPORT")
                    {
                        formControl = new ArticleTransportInstanceHandler(_dataCollection, articleInstance, false);
                    }
                    else if (articleInstance.Summary.ArticleType.Value == "SELLING")
                    {
                        formControl = new ArticleSellingInstanceHandler(_dataCollection, articleInstance, false);
                    }
                    else if (articleInstance.Summary.ArticleType.Value == "FACILITIES")
                    {
                        formControl = new ArticleFacilityInstanceHandler(_dataCollection, articleInstance, false);
                    }

                    // Read-only mode is passed on only when this control is read-only;
                    // EnableEditButton can still be true, which lets the user view the instance
                    // without changing it.
                    if (formControl != null && IsReadOnly)
                    {
                        formControl.EnableReadOnlyForm(this.IsReadOnly, _readOnlyMessage);
                    }

                    (formControl as Window).Owner = _owner;
                    (formControl as Window).ShowDialog();

                    //publish data
                    if (((INotificationWindow)formControl).Saved)
                    {
                        //relaod table
                        RefreshDataGridStock();

                        // Walks up the visual tree. When the control is not hosted in an
                        // ArticleCrewSummaryHandler the result is null and the supplier refresh is
                        // skipped.
                        var parentWin = this.FindParent<ArticleCrewSummaryHandler>();
                        parentWin?.ArticleHandlerSuppliersUserControl.AugmentForm(articleInstance.Summary);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Asks for confirmation, then asks for a reason through SimpleTextHandler, then archives
        /// the single selected instance through ArticleController and refreshes.
        /// </summary>
        private void ButtonStockArchive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridStock.SelectedItem != null && EnableEditButton)
                {
                    ArticleInstance article = (ArticleInstance)this.DataGridStock.SelectedItem;

                    MessageBoxResult dialogResult = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchive"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader"));

                    if (dialogResult == MessageBoxResult.OK)
                    {
                        string reason = "";
                        // The getter and setter lambdas let the dialog read and write the local
                        // reason variable; ArchiveArticleInstances receives whatever it holds once
                        // the dialog closes.
                        var view = new IxriNo.Visuals.Handler.SimpleTextHandler(
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReason"),
                            new Func<string>(() => reason),
                            new Action<string>(s => reason = s),
                            new Func<string, bool>(s =>
                            {
                                // The reason is required only if the ArchivedReason field of
                                // ArticleInstance is configured as required. In that case blank or
                                // whitespace input shows a popup and keeps the dialog from
                                // accepting.
                                if (RequiredFieldValidationController.IsRequired(OwnerType.ArticleInstance, "ArchivedReason") && string.IsNullOrWhiteSpace(s))
                                {
                                    // The label text for the field name is inserted into the
                                    // message with its colon removed.
                                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, string.Format(_dataCollection.GetTranslation("ErrorMessageStringPropertyRequired"), _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReason").Replace(":", "")));
                                    return false;
                                }

                                return true;
                            })
                        );
                        view.Owner = _owner;
                        view.ShowDialog();

                        // Archiving goes through ArticleController right away rather than through
                        // the working list and Save.
                        ArticleController.ArchiveArticleInstances(article.SingleObjectToList(), reason);

                        // Refresh
                        RefreshDataGridStock();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void ButtonStockUnarchive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridStock.SelectedItem != null && EnableEditButton)
                {
                    var selectedArticle = (ArticleInstance)this.DataGridStock.SelectedItem;

                    // Unarchives only the single selected instance, through ArticleController.
                    ArticleController.UnarchiveArticleInstances(new List<ArticleInstance> { selectedArticle });
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Opens the edit form only when the element under the mouse sits inside a DataGridRow, so
        /// double-clicks on headers or on empty grid space do nothing.
        /// </summary>
        private void DataGridStock_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement source = e.MouseDevice.DirectlyOver;
                if (source != null && source is FrameworkElement)
                {
                    if (((FrameworkElement)source).FindAncestor<DataGridRow>() != null)
                    {
                        // Reuses the edit handler with all its checks, including EnableEditButton.
                        ButtonStockEdit_Click(sender, e);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void ButtonStockDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first selected item is checked against the working list and read-only
                // state, but every selected row is removed below.
                if (this.DataGridStock.SelectedItem != null && _stockArticles.Contains((ArticleInstance)this.DataGridStock.SelectedItem) && !IsReadOnly)
                {
                    MessageBoxResult dialogResult = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.ArticleInstance.DisplayName);
                    if (dialogResult == MessageBoxResult.OK)
                    {
                        // The loop runs over the grid's selection while removing from
                        // _stockArticles. The grid is bound to a separate filtered list, so the
                        // selection being looped over is not changed by the removal.
                        foreach (ArticleInstance articleInstance in this.DataGridStock.SelectedItems)
                        {
                            //deletes objects in database, this objects existed only in model, delete only from model
                            if (articleInstance.IsStored)
                            {
                                // Only stored instances need deleting at Save; unsaved ones
                                // disappear once they leave the working list.
                                _removedStockArticles.Add(articleInstance);
                            }
                            _stockArticles.Remove(articleInstance);
                            // Raised once per removed row, not once per delete action.
                            this.StockChanged?.Invoke(this, EventArgs.Empty);
                        }
                        RefreshDataGridStock();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Opens the CSV import for ArticleInstance with the properties allowed for serial import.
        /// Each row is built on a fresh instance from CreateStockArticle, and when the import is
        /// saved the new instances are appended to the working list.
        /// </summary>
        private void ButtonBarcodesInputStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CsvImportHandler csvImportWindow = new CsvImportHandler(
                    this._dataCollection,
                    typeof(ArticleInstance),
                    ArticleSummary.ImportablePropertiesForSerialImport
                );
                csvImportWindow.Owner = _owner;
                // Makes the importer build every row on a new stock instance instead of looking up
                // an existing object.
                csvImportWindow.Importer.GetImportableOverwriteProp = BarcodeInputStock_GetImportable;
                csvImportWindow.ShowDialog();

                // Shown after the import dialog closes, and stopped in finally whether or not the
                // import was saved.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Wait);

                if (csvImportWindow.Saved)
                {
                    // get new articles
                    _stockArticles.AddRange(csvImportWindow.Importer.ImportedObjects.OfType<ArticleInstance>().ToList());
                    // StockChanged is not raised on this path; only the grid is refreshed.
                    RefreshDataGridStock();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #region commands

        /// <summary>
        /// Opens the selected instance's WhereIsProcess with the application's main window as
        /// owner. Nothing happens when that process is null.
        /// </summary>
        private void CommandOpenWhereIsProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridStock.SelectedItem != null && this.EnableEditButton)
                {
                    Process process = ((ArticleInstance)this.DataGridStock.SelectedItem).WhereIsProcess;
                    if (process != null)
                    {
                        ProcessHandlerManager.Instance.OpenProcess(Application.Current.MainWindow, this._dataCollection, process, false, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Does the same as the where-is command, but for the instance's LastAssignedProcess.
        /// </summary>
        private void CommandOpenLastAssignedProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridStock.SelectedItem != null && this.EnableEditButton)
                {
                    Process process = ((ArticleInstance)this.DataGridStock.SelectedItem).LastAssignedProcess;
                    if (process != null)
                    {
                        ProcessHandlerManager.Instance.OpenProcess(Application.Current.MainWindow, this._dataCollection, process, false, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Ignores the row content; it sets isNew so the importer treats every row as a new object.
        /// </summary>
        private IImportable BarcodeInputStock_GetImportable(DataRow row, ref bool isNew)
        {
            isNew = true;

            //for an easy way to get new articles
            return CreateStockArticle(_summary);
        }

        #endregion commands

        #region CommandExecute

        /// <summary>
        /// Index 1 selects print and index 0 selects PDF. All four export commands open the options
        /// dialog.
        /// </summary>
        private void CommandExportPrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportExecuted(1, true);
        }

        private void CommandExportPrintBarcodeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportBarcodeExecuted(1, true);
        }

        private void CommandExportPDFExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportExecuted(0, true);
        }

        private void CommandExportPdfBarcodeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportBarcodeExecuted(0, true);
        }

        /// <summary>
        /// Exports the selected rows as article documents. It builds the exportables, takes the
        /// background setting and printer from the configuration, shows the dialog or exports
        /// directly, writes the choices back to the configuration and records export history when
        /// the export was saved.
        /// </summary>
        private void PdfPrintExportExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            try
            {
                // Both PDF and print export depend on the PDF button being enabled.
                if (this.ExportPDFButton.IsEnabled && this.DataGridStock.SelectedItem != null)
                {
                    List<IExportable> exportables = new List<IExportable>();
                    foreach (object item in this.DataGridStock.SelectedItems)
                    {
                        if (this.DataGridStock.SelectedItems[0] is ArticleInstance)
                        {
                            exportables.Add((ArticleInstance)item);
                        }
                        else
                        {
                            exportables.Add((ArticleSummary)item);
                        }
                    }

                    // Uses the separate background settings for PDF and for printout.
                    bool showBackground = GetShowBackground(pdfPrintSelectorSelectedIndex);

                    // Passes index 1 as the print flag to PdfHandler.
                    PdfHandler pdfWindow = new PdfHandler(this._dataCollection, _owner, exportables, pdfPrintSelectorSelectedIndex == 1, false,
                        showBackground, ExportType.Pdf, true, true);

                    if (pdfWindow.FullyInitialized)
                    {
                        pdfWindow.Owner = _owner;
                        pdfWindow.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                        // Uses the printer last used for articles, or else the system default
                        // printer reported by a new PrinterSettings.
                        if (!String.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterArticle))
                        {
                            pdfWindow.PrinterName = _dataCollection.Configuration.LastUsedPrinterArticle;
                        }
                        else
                        {
                            PrinterSettings printSettings = new PrinterSettings();
                            pdfWindow.PrinterName = printSettings.PrinterName;
                        }

                        if (showOptions)
                        {
                            pdfWindow.ShowDialog();
                        }
                        else
                        {
                            // Direct export without the dialog; every command above passes
                            // showOptions=true, so this branch is not taken from them.
                            pdfWindow.ShowOptions = false;
                            pdfWindow.DoExport();
                        }

                        // The background checkbox is written back to the configuration for the
                        // mode used, and a printer name is remembered only for print.
                        if (pdfPrintSelectorSelectedIndex == 0)
                            this._dataCollection.Configuration.ShowBackgroundImageOnPdfArticle = pdfWindow.CheckboxPrintBackground.IsChecked.Value;
                        else
                        {
                            this._dataCollection.Configuration.ShowBackgroundImageOnPrintoutArticle = pdfWindow.CheckboxPrintBackground.IsChecked.Value;

                            if (!String.IsNullOrEmpty(pdfWindow.PrinterName))
                            {
                                this._dataCollection.Configuration.LastUsedPrinterArticle = pdfWindow.PrinterName;
                            }
                        }

                        if (pdfWindow.Saved)
                        {
                            // History is written only when the export dialog reports Saved.
                            CreateHistoryExported();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Exports barcode labels. A selected summary expands into all of its instances, and each
        /// instance becomes one label per scan code, or one plain label when it has none.
        /// </summary>
        private void PdfPrintExportBarcodeExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            try
            {
                if (this.ExportPDFButton.IsEnabled && this.DataGridStock.SelectedItem != null)
                {
                    List<IExportable> exportables = new List<IExportable>();
                    foreach (object item in this.DataGridStock.SelectedItems)
                    {
                        if (item is ArticleSummary)
                        {
                            foreach (ArticleInstance articleInstance in ((ArticleSummary)item).ArticleInstances)
                            {
                                AddBarcodeArticleToExportables(exportables, articleInstance);
                            }
                        }
                        else if (item is ArticleInstance)
                        {
                            AddBarcodeArticleToExportables(exportables, item as ArticleInstance);
                        }
                    }

                    // Barcode labels keep their own background settings, separate from article
                    // documents.
                    bool showBackground = false;
                    if (pdfPrintSelectorSelectedIndex == 0)
                        showBackground = this._dataCollection.Configuration.ShowBackgroundImageOnPdfBarcodeArticle;
                    else
                        showBackground = this._dataCollection.Configuration.ShowBackgroundImageOnPrintoutBarcodeArticle;

                    PdfHandler pdfWindow = new PdfHandler(this._dataCollection, _owner, exportables, pdfPrintSelectorSelectedIndex == 1, false,
                        showBackground, ExportType.Pdf, true, true);

                    if (pdfWindow.FullyInitialized)
                    {
                        pdfWindow.Owner = _owner;
                        pdfWindow.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                        // Barcode printing remembers its own last-used printer, separate from the
                        // article printer.
                        if (!String.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterBarcodeArticle))
                        {
                            pdfWindow.PrinterName = _dataCollection.Configuration.LastUsedPrinterBarcodeArticle;
                        }
                        else
                        {
                            PrinterSettings printSettings = new PrinterSettings();
                            pdfWindow.PrinterName = printSettings.PrinterName;
                        }

                        if (showOptions)
                        {
                            pdfWindow.ShowDialog();
                        }
                        else
                        {
                            pdfWindow.ShowOptions = false;
                            pdfWindow.DoExport();
                        }

                        if (pdfPrintSelectorSelectedIndex == 0)
                            this._dataCollection.Configuration.ShowBackgroundImageOnPdfBarcodeArticle = pdfWindow.CheckboxPrintBackground.IsChecked.Value;
                        else
                        {
                            this._dataCollection.Configuration.ShowBackgroundImageOnPrintoutBarcodeArticle = pdfWindow.CheckboxPrintBackground.IsChecked.Value;
                            if (!String.IsNullOrEmpty(pdfWindow.PrinterName))
                            {
                                this._dataCollection.Configuration.LastUsedPrinterBarcodeArticle = pdfWindow.PrinterName;
                            }
                        }

                        if (pdfWindow.Saved)
                        {
                            CreateHistoryExported();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// For example, an instance with three scan codes adds three labels, each with one code,
        /// while an instance with a null or empty scan code list adds a single label built from the
        /// instance alone.
        /// </summary>
        private static void AddBarcodeArticleToExportables(List<IExportable> exportables, ArticleInstance instance)
        {
            if (instance.ScanCodes != null && instance.ScanCodes.Count > 0)
            {
                foreach (ScanCode scanCode in instance.ScanCodes)
                {
                    BarcodeArticle barode = new BarcodeArticle(instance, scanCode.Code);
                    exportables.Add(barode);
                }
            }
            else
            {
                BarcodeArticle barode = new BarcodeArticle(instance);
                exportables.Add(barode);
            }
        }

        /// <summary>
        /// Index 0 reads the PDF background setting, and any other index reads the printout
        /// setting.
        /// </summary>
        private bool GetShowBackground(int pdfPrintSelectorSelectedIndex)
        {
            bool showBackground = false;

            if (pdfPrintSelectorSelectedIndex == 0)
                showBackground = this._dataCollection.Configuration.ShowBackgroundImageOnPdfArticle;
            else
                showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPrintoutArticle;
            return showBackground;
        }

        /// <summary>
        /// Creates the history exported.
        /// </summary>
        private void CreateHistoryExported()
        {
            // Writes one export history entry per selected item.
            for (int i = 0; i < this.DataGridStock.SelectedItems.Count; i++)
            {
                if (this.DataGridStock.SelectedItems[0] is ArticleInstance)
                {
                    HistoryHandlerController.CreateHistoryExported(this._dataCollection, HistoryParticipatorType.Article, (IStorableBase)this.DataGridStock.SelectedItems[i], true);
                }
                else
                {
                    foreach (ArticleInstance article in (List<ArticleInstance>)this.DataGridStock.SelectedItems[i])
                    {
                        HistoryHandlerController.CreateHistoryExported(this._dataCollection, HistoryParticipatorType.Article, article, true);
                    }
                }
            }
        }

        //toogle broken
        public void ToggleIsBroken_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //first perform transfer internally
                foreach (ArticleInstance articleInstance in this.DataGridStock.SelectedItems)
                {
                    // Flips the broken flag on every selected instance and marks it changed.
                    articleInstance.IsBroken = !articleInstance.IsBroken;
                    articleInstance.HasChanged = true;
                    // Stores each instance immediately, so the broken state does not wait for
                    // Save.
                    StoringProcessor.HandleStorable(articleInstance);
                }
                //reload
                RefreshDataGridStock();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Transfers the executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        public void Transfer_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // ArticleUIController handles the transfer dialog; the grid is refreshed only when
                // the transfer reports success.
                if (ArticleUIController.TransferArticles(_owner, this.DataGridStock.SelectedItems.Cast<StorableBase>().ToList()))
                {
                    RefreshDataGridStock();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        #region assign number

        /// <summary>
        /// Assigns the next generated article number.
        /// </summary>
        /// <param name="article">The article.</param>
        private void AugmentNextGeneratedArticleNumber(ArticleInstance article)
        {
            // Fetches the generator for _type on every call and reserves its next number for the
            // instance. If anything throws, the error is logged and the article number is left
            // unchanged.
            try
            {
                _genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, _type);

                article.ArticleNumber = _genericNumber.ReserveNumber(null);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        #endregion assign number

        #region implements

        /// <summary>
        /// Augments the form.
        /// </summary>
        /// <param name="summary">The summary.</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // Replaces the state from any previous summary: the working list is a new copy of the
            // summary's instances (empty when they are null), and pending deletions are cleared.
            _summary = summary;
            _stockArticles = new List<ArticleInstance>();
            if (summary.ArticleInstances != null)
            {
                _stockArticles.AddRange(summary.ArticleInstances);
            }
            _removedStockArticles = new List<ArticleInstance>();

            RefreshDataGridStock();
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Always reports valid; this control adds no checks of its own.
            return true;
        }

        /// <summary>
        /// Saves the stock articles to the specified summary.
        /// </summary>
        /// <param name="summary">The summary.</param>
        public void Save(ArticleSummary summary)
        {
            // Passes copies of both lists, so later edits in the control do not change what the
            // summary received.
            summary.SaveArticles(_stockArticles.ToList(), _removedStockArticles.ToList());
        }

        #endregion implements

        #endregion commandexecute

        #region commands

        /// <summary>
        /// Binds each command to a click handler and a CanExecute check. It assigns the commands to
        /// the toolbar and export buttons, adds key gestures, and finally builds the context menu
        /// from the filled command collection.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingToggleIsBroken = new CommandBinding(this.CommandToggleIsBroken, ToggleIsBroken_Click, CanToggleIsBroken);
            this.CommandBindings.Add(commandBindingToggleIsBroken);
            _commandCollection.Add("CommandToggleIsBroken", CommandToggleIsBroken);

            CommandBinding commandBindingTransfer = new CommandBinding(this.CommandTransfer, Transfer_Executed, CanTransferArticle);
            this.CommandBindings.Add(commandBindingTransfer);
            _commandCollection.Add("Transfer", CommandTransfer);

            CommandBinding commandBindingNewStock = new CommandBinding(this.CommandNewStock, ButtonStockNew_Click, CanCreateArticle);
            this.CommandBindings.Add(commandBindingNewStock);
            _commandCollection.Add("CommandNewStock", CommandNewStock);
            // A button bound to a command is enabled or disabled by that command's CanExecute.
            this.ButtonStockNew.Command = this.CommandNewStock;

            CommandBinding commandBindingEditStock = new CommandBinding(this.CommandEditStock, ButtonStockEdit_Click, CanEditArticle);
            this.CommandBindings.Add(commandBindingEditStock);
            _commandCollection.Add("CommandEditStock", CommandEditStock);
            this.ButtonStockEdit.Command = this.CommandEditStock;

            // Archive and unarchive share CanEditArticle, so they need exactly one selected row
            // and the ARTICLE EDIT right.
            CommandBinding commandBindingArchiveStock = new CommandBinding(this.CommandArchiveStock, ButtonStockArchive_Click, CanEditArticle);
            this.CommandBindings.Add(commandBindingArchiveStock);
            _commandCollection.Add("CommandArchiveStock", CommandArchiveStock);
            this.ArchiveButton.Command = this.CommandArchiveStock;

            CommandBinding commandBindingUnarchiveStock = new CommandBinding(this.CommandUnarchiveStock, ButtonStockUnarchive_Click, CanEditArticle);
            this.CommandBindings.Add(commandBindingUnarchiveStock);
            _commandCollection.Add("CommandUnarchiveStock", CommandUnarchiveStock);
            this.UnarchiveButton.Command = this.CommandUnarchiveStock;

            CommandBinding commandBindingDeleteStock = new CommandBinding(this.CommandDeleteStock, ButtonStockDelete_Click, CanDeleteArticle);
            this.CommandBindings.Add(commandBindingDeleteStock);
            _commandCollection.Add("CommandDeleteStock", CommandDeleteStock);
            // The Delete key on the grid also runs this command, with the same CanDeleteArticle
            // check.
            this.ButtonStockDelete.Command = this.CommandDeleteStock;
            //Key Gesture
            this.DataGridStock.AddKeyGesture(Key.Delete, ModifierKeys.None, CommandDeleteStock);

            // The CSV import is gated like creation: not read-only and the ARTICLE CREATE right.
            CommandBinding commandBindingBarcodeInput = new CommandBinding(this.CommandBarcodesInput, ButtonBarcodesInputStock_Click, CanCreateArticle);
            this.CommandBindings.Add(commandBindingBarcodeInput);
            _commandCollection.Add("CommandBarcodesInput", CommandBarcodesInput);
            this.ButtonStockCsv.Command = this.CommandBarcodesInput;

            //Key Gesture - CommandOpenWhereIsProcess
            CommandBinding commandBindingWhereIsProcess = new CommandBinding(this.CommandOpenWhereIsProcess, CommandOpenWhereIsProcess_Executed, CommandOpenWhereIsProcess_CanExecute);
            // These two process commands have no buttons; they are reached only through the
            // context menu built from _commandCollection.
            this.CommandBindings.Add(commandBindingWhereIsProcess);
            _commandCollection.Add("CommandOpenWhereIsProcess", CommandOpenWhereIsProcess);

            //Key Gesture - CommandOpenLastAssignedProcess
            CommandBinding commandBindingLastProcess = new CommandBinding(this.CommandOpenLastAssignedProcess, CommandOpenLastAssignedProcess_Executed, CommandOpenLastAssignedProcess_CanExecute);
            this.CommandBindings.Add(commandBindingLastProcess);
            _commandCollection.Add("CommandOpenLastAssignedProcess", CommandOpenLastAssignedProcess);

            //Export commands
            CommandBinding cmdBindingPdfExport = new CommandBinding(this.CommandExportPdf, CommandExportPDFExecuted, CanExportArticle);
            this.CommandBindings.Add(cmdBindingPdfExport);
            ExportPDFButton.ExportPdfArticleButton.Command = this.CommandExportPdf;
            _commandCollection.Add("PDFExport", CommandExportPdf);

            CommandBinding commandBindingPrintExport2 = new CommandBinding(this.CommandExportPrintBarcode, CommandExportPrintBarcodeExecuted, CanExportArticle);
            this.CommandBindings.Add(commandBindingPrintExport2);
            ExportPrintButton.ExportPrintLabelButton.Command = this.CommandExportPrintBarcode;
            _commandCollection.Add("CommandExportPrintBarcode", CommandExportPrintBarcode);

            CommandBinding commandBindingPrintExport = new CommandBinding(this.CommandExportPrint, CommandExportPrintExecuted, CanExportArticle);
            this.CommandBindings.Add(commandBindingPrintExport);
            ExportPrintButton.ExportPrintArticleButton.Command = this.CommandExportPrint;
            _commandCollection.Add("PrintExport", CommandExportPrint);
            // Adds a key gesture on O for the print export command.
            this.AddKeyGesture(Key.O, CommandExportPrint);

            CommandBinding commandBindingPdfExport2 = new CommandBinding(this.CommandExportPdfBarcode, CommandExportPdfBarcodeExecuted, CanExportArticle);
            this.CommandBindings.Add(commandBindingPdfExport2);
            ExportPDFButton.ExportPdfLabelButton.Command = this.CommandExportPdfBarcode;
            _commandCollection.Add("CommandExportPdfBarcode", CommandExportPdfBarcode);

            //Context Menu

            this._contextMenu = new ArticleContextMenu(this._dataCollection, this._commandCollection);
            // Built last because the menu needs every command to be in _commandCollection already.
            System.Windows.Controls.ContextMenu contextMenu = this._contextMenu.GetContextMenuStockTab(this);
            this._contextMenus.Add(contextMenu);
            this.DataGridStock.ContextMenu = contextMenu;
        }

        private void CanToggleIsBroken(object sender, CanExecuteRoutedEventArgs e)
        {
            // Toggling broken requires the ARTICLE CREATE right, a selection and a control that is
            // not read-only.
            e.CanExecute = !this.IsReadOnly && this.DataGridStock.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE");
        }

        private void CanTransferArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Transfer requires the ARTICLE TRANSFER right and at least one selected row.
            e.CanExecute = !this.IsReadOnly && this.DataGridStock.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "TRANSFER");
        }

        private void CanCreateArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creation does not depend on the selection.
            e.CanExecute = !this.IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE");
        }

        private void CanExportArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export ignores IsReadOnly, so read-only forms can still export the selected rows.
            e.CanExecute = this.DataGridStock.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EXPORT");
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends on EnableEditButton rather than IsReadOnly and requires exactly one selected
            // row, matching the single-instance edit and archive handlers.
            e.CanExecute = this.EnableEditButton && this.DataGridStock.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        private void CanDeleteArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete requires the ARTICLE DELETE right; the handler also checks IsReadOnly again.
            e.CanExecute = !this.IsReadOnly && this.DataGridStock.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "DELETE");
        }

        private void CommandOpenWhereIsProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Opening processes requires the PROCESS EDIT right instead of an ARTICLE right.
            e.CanExecute = !this.IsReadOnly && this.DataGridStock.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CommandOpenLastAssignedProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly && this.DataGridStock.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        #endregion commands

        #region garbage collector

        /// <summary>
        /// Recursively clears the commands on the items of every tracked context menu and then
        /// forgets the menus. The grid's ContextMenu property itself is left assigned.
        /// </summary>
        public void CleanUpGarbage()
        {
            //ContextMenuGarbageCollector
            foreach (System.Windows.Controls.ContextMenu contextMenu in this._contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
            }
            _contextMenus.Clear();
        }

        #endregion garbage collector

        private void ButtonFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Applies the current search text.
                RefreshDataGridStock();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the search text so the refresh shows every instance that passes the
                // archive and client filters.
                this.FilterSearchTextBox.Text = string.Empty;
                RefreshDataGridStock();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void FilterSearchTextBox_OnEnter_KeyDown(object sender, EventArgs e)
        {
            try
            {
                // Enter in the search box refreshes in the same way as the search button.
                RefreshDataGridStock();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }
        #endregion

        private void DataGridStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Uses the first selected item. A selection that is not an ArticleInstance, or an
                // empty one, leaves the buttons as they were.
                var articleInstance = DataGridStock.SelectedItem as ArticleInstance;

                if (articleInstance != null)
                {
                    // Exactly one of Archive and Unarchive is visible, depending on whether the
                    // instance is already archived.
                    UnarchiveButton.Visibility = articleInstance.IsArchived ? Visibility.Visible : Visibility.Collapsed;
                    ArchiveButton.Visibility = !articleInstance.IsArchived ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }
    }
}
