/*
 * Lets the user pick one article summary for a process, enter the amount to charge on it and, for
 * summaries whose pieces are tracked one by one, choose the pieces themselves by checkbox,
 * double-click or barcode. The filter controls feed ArticleSummaryFilter, whose result fills the
 * summary grid; selecting a row runs ArticleSummaryRefresh, which loads that summary's pieces into
 * the children grid through ProcessArticleDisposalController. Typing a positive amount pins the
 * list to that summary and locks the filters, while _selectedSummary, _selectedPiecesHashcodes and
 * the _summaries cache hold the state shared by all handlers. Both constructors call Initialize
 * first, because it creates the controls, the filter object and the empty piece list that
 * everything else uses. Saving copies the selection into the read-only properties and sets Saved
 * for the caller; unless closing is cancelled, ChargedAmount, SelectedCount and ArticlesSelected
 * are cleared on every summary in the data collection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using CyraRex.Models;
using System.Linq;
using System.Windows.Controls;
using System.ComponentModel;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;

using Button = System.Windows.Controls.Button;


namespace CyraRex.Handler
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
    /// <summary>
    ///     Disposal of Articles for process
    /// </summary>
    public partial class ProcessArticleDisposalHandler : Window, INotifyPropertyChanged
    {

        #region Properties
        /// <summary>
        /// Backed by the shared configuration rather than by a field, so the value outlives this
        /// window; the setter raises PropertyChanged so that bound controls update.
        /// </summary>
        public bool EnableAutoDispo
        {
            get { return _dataCollection.Configuration.EnableAutoDispo; }
            set
            {
                _dataCollection.Configuration.EnableAutoDispo = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("EnableAutoDispo"));
            }
        }

        /// <summary>
        /// Becomes true only through the Save button or through answering Yes in the closing dialog
        /// with a valid selection; a caller should check it after ShowDialog before reading
        /// DisposedArticles or AnonymousSummaryArticle.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Null until a save; on save it is rebuilt from _selectedPiecesHashcodes by looking up
        /// each hashcode in the data collection's ArticleInstances.
        /// </summary>
        public List<ArticleInstance> DisposedArticles
        {
            get { return _disposedArticles; }
        }

        /// <summary>
        /// Starts from the constructor argument and is then set true or false by the disposal
        /// expander's Expanded and Collapsed handlers, so it reports whether the disposal area was
        /// last open.
        /// </summary>
        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <summary>
        /// The last amount accepted from the summary amount textbox; the second constructor seeds
        /// it with chargedAmount, and TextBoxSummaryAmount_KeyUp compares each new entry with it.
        /// </summary>
        public decimal AnonymousMassCheckoutSelectedAmount
        {
            get { return _anonymousMassCheckoutSelectedAmount; }
        }

        /// <summary>
        /// Hashcode of the summary whose amount was last raised; it is cleared again when the
        /// amount drops back to zero.
        /// </summary>
        public string SelectedSummaryHashcode
        {
            get { return _selectedSummaryHashcode; }
        }

        /// <summary>
        /// Seeded by the second constructor and replaced by the selected summary when the user
        /// saves.
        /// </summary>
        public ArticleSummary AnonymousSummaryArticle
        {
            get { return _anonymousSummaryArticle; }
        }

        /// <summary>
        /// Its Client is passed to the summary filter and to the barcode lookup, and its revision
        /// data to the reservation calculation and the process overview; the first constructor
        /// never sets it.
        /// </summary>
        public Process CurrentProcess { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// Remembers the last warehouse the user confirmed, so that declining the warehouse reset
        /// question can put the combobox back to it.
        /// </summary>
        Warehouse _currentWarehouse;
        private List<IxriNo.DataWarehouse.Models.Enum.ArticleType> _types;
        private IxriNo.DataWarehouse.Models.Enum.ProcessType _processType;
        private IxriNo.DataWarehouse.Models.Enum.ProcessVariation _processVariation;
        private bool _saved;
        private List<ArticleInstance> _disposedArticles;
        private bool _isDisposed;
        private decimal _anonymousMassCheckoutSelectedAmount;

        /// <summary>
        /// Set as the last step of Initialize; ArticleSummaryRefresh and the piece selection
        /// handler check it, so events raised while controls are still being built do nothing.
        /// </summary>
        private bool _isInitialized;
        private DataCollection _dataCollection;
        /// <summary>
        /// While true, FilterArticleSummary returns at once; ResetFilterGuiLocked sets it around
        /// clearing the filter controls so that each control's change event does not start its own
        /// filter run.
        /// </summary>
        private bool _lockFilter;
        /// <summary>
        /// Hashcodes of the chosen ArticleInstance objects. Every Add is preceded by a Contains
        /// check, so a hashcode appears at most once; the list is handed to the controller so the
        /// children grid can show which pieces are ticked.
        /// </summary>
        private List<string> _selectedPiecesHashcodes;
        /// <summary>
        /// One filter object reused for every run: FilterArticleSummary resets it and then applies
        /// the current criteria again.
        /// </summary>
        private ArticleSummaryFilter _articleSummaryFilter;
        private string _selectedSummaryHashcode;
        private ArticleSummary _anonymousSummaryArticle;
        private List<WorkingDay> _workingDays;
        /// <summary>
        /// Summary the amount is being entered for. FilterArticleSummary swaps it for the object of
        /// the same hashcode in _summaries and for the row restored in the grid, so after a filter
        /// run it points at the object currently shown.
        /// </summary>
        private ArticleSummary _selectedSummary;
        private List<ArticleInstance> _articlesToHide;
        /// <summary>
        /// Filled through a ref parameter by
        /// ProcessArticleMassDisposalHandler.GetAvailableArticles.
        /// </summary>
        private List<ArticleInstance> _availableArticles;
        /// <summary>
        /// Set true once a positive amount is accepted, so later key presses in the amount box skip
        /// the second, applying block of TextBoxSummaryAmount_KeyUp until the first block clears it
        /// again.
        /// </summary>
        private bool _lockSummaryAmount;

        /// <summary>
        /// Filled in HandleCommandBindings and handed to ArticleContextMenu so that the context
        /// menu can reuse these commands; Dictionary.Add throws on a repeated key, so the bindings
        /// may be set up only once per window.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Each command gets its CommandBinding, button and key gestures in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandNewRentalArticle = new RoutedCommand();
        public RoutedCommand CommandNewSellingArticle = new RoutedCommand();
        public RoutedCommand CommandNewCrewArticle = new RoutedCommand();
        public RoutedCommand CommandNewTransportArticle = new RoutedCommand();
        public RoutedCommand CommandNewConsumableArticle = new RoutedCommand();
        public RoutedCommand CommandNewStocklessArticle = new RoutedCommand();
        public RoutedCommand CommandNewServiceArticle = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandEnter = new RoutedCommand();
        public RoutedCommand CommandEditOverlappingProcess = new RoutedCommand();
        public RoutedCommand CommandProcessOverview = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();

        /// <summary>
        /// Context menus created for this window; CleanUpGarbage clears their item commands when
        /// the window closes.
        /// </summary>
        public List<ContextMenu> _contextMenus = new List<ContextMenu>();

        /// <summary>
        /// Snapshot of the data collection's summaries keyed by hashcode, built on first use by
        /// FilterArticleSummary and rebuilt after a warehouse change; the code treats a null lookup
        /// result as not found.
        /// </summary>
        private IxriNo.DataWarehouse.Models.StorableDictionary<ArticleSummary> _summaries = null;
        #endregion

        #region Constructor and Methods

        /// <summary>
        /// The constructor to start the disposal with no information about the selected articles.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="type"></param>
        /// <param name="variation"></param>
        /// <param name="types"></param>
        /// <param name="workingDays"></param>
        /// <param name="articlesToHide"></param>
        public ProcessArticleDisposalHandler(DataCollection dataCollection, ProcessType type, ProcessVariation variation, List<IxriNo.DataWarehouse.Models.Enum.ArticleType> types, List<WorkingDay> workingDays, List<ArticleInstance> articlesToHide = null)
        {
            // onlyAvailablePieces is true here, so the only-available filter starts checked.
            Initialize(dataCollection, type, variation, types, workingDays, true);
            // The hide list is read only by GetAvailableArticles when a summary's pieces are
            // loaded, so setting it after Initialize is early enough.
            _articlesToHide = articlesToHide;
            
            // With no summary argument the list is built from the filter controls, which are still
            // in their empty initial state.
            FilterArticleSummary();
        }
        
        /// <summary>
        /// This must be instantiated with an anonymous summary article. This is to dispose article, which have no instances (serials/rows)
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="type"></param>
        /// <param name="variation"></param>
        /// <param name="types"></param>
        /// <param name="workingDays"></param>
        /// <param name="anonymousSummaryArticle"></param>
        /// <param name="disposedArticles"></param>
        /// <param name="chargedAmount"></param>
        /// <param name="currentProcess"></param>
        public ProcessArticleDisposalHandler(DataCollection dataCollection, ProcessType type, ProcessVariation variation, List<IxriNo.DataWarehouse.Models.Enum.ArticleType> types, List<WorkingDay> workingDays,
            ArticleSummary anonymousSummaryArticle, List<ArticleInstance> disposedArticles, decimal chargedAmount, bool isDisposed, Process currentProcess = null, List<ArticleInstance> articlesToHide = null)
        {
            // onlyAvailablePieces is false here, so all pieces are listed, and isDisposed is
            // forwarded as the initial disposal state.
            Initialize(dataCollection, type, variation, types, workingDays, false, isDisposed);
            _articlesToHide = articlesToHide;
            
            CurrentProcess = currentProcess;
            _anonymousSummaryArticle = anonymousSummaryArticle;
            // Pieces chosen in an earlier run of the dialog are ticked again, and the count label
            // shows their number.
            if (disposedArticles != null && disposedArticles.Count > 0)
            {
                for (int i = 0; i < disposedArticles.Count; i++)
                {
                    _selectedPiecesHashcodes.Add(disposedArticles[i].Hashcode);
                }
            }
            RenderCountDisposed(_selectedPiecesHashcodes.Count);
            // Becomes the baseline that the next typed amount is compared with, so retyping the
            // same value changes nothing.
            this._anonymousMassCheckoutSelectedAmount = chargedAmount;
            // A given summary becomes the selected one, and the filter run below shows only that
            // summary.
            if (anonymousSummaryArticle != null)
            {
                
                _selectedSummaryHashcode = anonymousSummaryArticle.Hashcode;
                _selectedSummary = anonymousSummaryArticle;
                if (_selectedSummary != null)
                    _selectedSummary.ChargedAmount =
                        chargedAmount;
            }
            // FilterArticleSummary may replace _selectedSummary with the cached object of the same
            // hashcode, which is why ChargedAmount is set once more on whatever object it points
            // to afterwards.
            this.FilterArticleSummary(_selectedSummary);
            if (_selectedSummary != null)
            {
                _selectedSummary.ChargedAmount = chargedAmount;
                // The row is found by Name; the filters and the new-article button are then
                // disabled so the user cannot switch away from the preselected summary.
                this.SelectSummaryInGrid(_selectedSummary);
                this.EnableFilter(false);
            }

        }

        /// <summary>
        /// Shared setup for both constructors. InitializeComponent must come first because every
        /// named control is null before it; TranslateControls must follow the assignment of
        /// _dataCollection because it reads translations from it.
        /// </summary>
        private void Initialize(DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.ProcessType type, IxriNo.DataWarehouse.Models.Enum.ProcessVariation variation, List<IxriNo.DataWarehouse.Models.Enum.ArticleType> types, List<WorkingDay> workingDays, bool onlyAvailablePieces, bool isDisposed = false)
        {
            this.InitializeComponent();

            // Uses the parameter because _dataCollection has not been assigned yet.
            this.ResetWindowHeight(dataCollection);

            this._dataCollection = dataCollection;
            this._types = types;
            this._processVariation = variation;
            this._processType = type;
            this._workingDays = workingDays;
            this._articleSummaryFilter = new ArticleSummaryFilter(_dataCollection);
            this._selectedPiecesHashcodes = new List<string>();
            this._isDisposed = isDisposed;

            this.TranslateControls();

            // The time span label is filled only when working days exist; otherwise it keeps its
            // XAML content.
            if (workingDays != null && workingDays.Count > 0)
            {
                LabelTimespanValue.Text = IxriNo.DataWarehouse.Models.Storable.WorkingDay.GetWorkingDaysTimeSpanString(workingDays, true);
            }

            this.CheckBoxAllowDeselectArticle.IsChecked = _dataCollection.Configuration.AllowDeselectArticle;

            this.ComboBoxFilterArticleType.ItemsSource = null;
            this.ComboBoxFilterArticleType.ItemsSource = types;
            // Only customers whose PersonVariation is Company or Person are offered in the person
            // filter.
            ComboBoxFilterPerson.ItemsSource = from p in this._dataCollection.PersonCustomer where p.PersonVariation == PersonVariation.Company || p.PersonVariation == PersonVariation.Person select p;

            this.ComboBoxFilterWarehouse.ItemsSource = _dataCollection.Warehouse;

            this.CheckBoxFilterShowOnlyAvailablePieces.IsChecked = onlyAvailablePieces;

            // Barcode scans from this control arrive in HandleBarcodeInputPieces.
            this.BarcodeInputPieces.Initialize(_dataCollection);
            this.BarcodeInputPieces.EnterText += HandleBarcodeInputPieces;
            this.ExpanderContentDisposal.IsExpanded = _isDisposed;

            // The limit is stored in ArticleFilterSQLLimit and passed to FinalFilteredList on each
            // filter run.
            this.NumericFilterLimit.Value = 0;

            // The piece grid, barcode input and overlapping processes stay disabled until
            // ArticleSummaryRefresh finds a summary with a charged amount or with selected pieces;
            // this call also sets the disposal expander's IsExpanded to false.
            EnableDataGridChildren(false);
            this.InitializeDataGridColumns();
            this.EnableVariationAndGroup(false);
            // Binds the commands and enables each new-article button only for the article types
            // passed in.
            this.HandleCommandBindings(types);

            this.RenderGuiForType(type);

            // The group sidebar opens when the configuration says it was open last time;
            // ExpanderButton_MouseLeftButtonUp stores the state whenever it is toggled.
            if (_dataCollection != null && _dataCollection.Configuration != null &&
                _dataCollection.Configuration.DisposalHandlerArticleGroupSidebarIsExpanded)
            {
                this.ExpanderButtonArticleGroups.IsActive = true;
                this.ExpanderContentArticleGroups.Visibility = System.Windows.Visibility.Visible;
            }
            _isInitialized = true;
        }

        /// <summary>
        /// Rebuilds both grids from the configured column sets. The amount column is inserted at
        /// position 0, bound to CountSelectedBinding, sorted by CommonName, and its textboxes are
        /// wired up in TextBoxSummaryAmount_Loaded.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            DataGridArticleSummary.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridArticleSummary, _dataCollection.Configuration.ArticleSummaryCheckoutColumns, true);

            DataGridArticleSummary.Columns.Insert(0, DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("TableColumnAmount"), "CountSelectedBinding", null, null, new RoutedEventHandler(TextBoxSummaryAmount_Loaded), null, null, null, "CommonName"));

            DataGridOverlappingProcesses.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridOverlappingProcesses, _dataCollection.Configuration.ProcessColumns, true);
            // The overlapping processes grid gets a working day date column in front, using the
            // configured short date format.
            DataGridOverlappingProcesses.Columns.Insert(0, DataGridFactory.CreateDateTimeColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridWorkingDay"), "WorkingDayColumn", _dataCollection.Configuration.DateFormat.ShortDateFormat));


            this.DataGridArticleSummary.PreviewKeyDown += IxriNo.Visuals.Controller.DataGridFactory.Grid_PreviewKeyDown;
        }

        /// <summary>
        /// Runs whenever an amount textbox is loaded; the handler is removed before it is added, so
        /// a textbox that is loaded more than once still gets exactly one KeyUp subscription.
        /// </summary>
        private void TextBoxSummaryAmount_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Decimal validation over the whole decimal range; the non-negative limit is
                // enforced later in TextBoxSummaryAmount_KeyUp.
                ValidationController.EnableTextBoxValidationDecimal((sender as TextBox), decimal.MinValue, decimal.MaxValue);
                (sender as TextBox).KeyUp -= TextBoxSummaryAmount_KeyUp;
                (sender as TextBox).KeyUp += TextBoxSummaryAmount_KeyUp;
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Makes the person filter visible and selects the person only if it is among the items,
        /// which are the Company and Person customers; setting SelectedItem also fires
        /// ComboBoxFilterPerson_SelectionChanged, which runs its own filter pass.
        /// </summary>
        public void PreselectPerson(Person person)
        {
            GridFilterPerson.Visibility = System.Windows.Visibility.Visible;
            if (ComboBoxFilterPerson.Items.Contains(person))
            {
                ComboBoxFilterPerson.SelectedItem = person;
                FilterArticleSummary();
            }
        }

        /// <summary>
        /// Applies the stored size only when it is positive and lies between the window's minimum
        /// and maximum; otherwise the XAML size stays. Window_SizeChanged writes the values back.
        /// </summary>
        private void ResetWindowHeight(DataCollection dataCollection)
        {
            if (dataCollection.Configuration.DisposalWindowHeight > 0 && dataCollection.Configuration.DisposalWindowHeight > 0 && dataCollection.Configuration.DisposalWindowHeight >= this.MinHeight && dataCollection.Configuration.DisposalWindowHeight <= this.MaxHeight)
            {
                this.Height = dataCollection.Configuration.DisposalWindowHeight;
            }

            if (dataCollection.Configuration.DisposalWindowWidth > 0 && dataCollection.Configuration.DisposalWindowWidth > 0 && dataCollection.Configuration.DisposalWindowWidth >= this.MinWidth && dataCollection.Configuration.DisposalWindowWidth <= this.MaxWidth)
            {
                this.Width = dataCollection.Configuration.DisposalWindowWidth;
            }
        }

        /// <summary>
        /// Toggles the group sidebar and stores the new state in the configuration for the next
        /// time the window is opened.
        /// </summary>
        private void ExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.ExpanderContentArticleGroups.Visibility = this.ExpanderContentArticleGroups.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

                if (this._dataCollection != null && this._dataCollection.Configuration != null)
                {
                    this._dataCollection.Configuration.DisposalHandlerArticleGroupSidebarIsExpanded =
                        ExpanderContentArticleGroups.Visibility == Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Selling processes hide the time span and the only-available checkbox; service processes
        /// show the person filter and hide the time span.
        /// </summary>
        private void RenderGuiForType(IxriNo.DataWarehouse.Models.Enum.ProcessType processType)
        {
            if (processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.SellingProcess)
            {
                GridTimespan.Visibility = System.Windows.Visibility.Collapsed;
                CheckBoxFilterShowOnlyAvailablePieces.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.ServiceProcess)
            {
                GridFilterPerson.Visibility = System.Windows.Visibility.Visible;
                GridTimespan.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The availability panel is shown only when the process variation matches the
            // availability setting: Confirmation with Confirmation or OfferAndConfirmation, or
            // Offer with Offer or OfferAndConfirmation. ArticleSummaryRefresh uses the same test
            // to decide whether reservations are calculated.
            if (_processVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.Confirmation || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.OfferAndConfirmation)
                || _processVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.Offer || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.OfferAndConfirmation))
            {
                AvailabilityPanel.Visibility = Visibility.Visible;
            }
            else
            {
                AvailabilityPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Variation and group filters only make sense once an article type is chosen, so the type
        /// combobox handler switches them on and off.
        /// </summary>
        private void EnableVariationAndGroup(bool isEnabled)
        {
            this.LabelFilterArticleVariation.IsEnabled = isEnabled;
            this.ComboBoxFilterArticleVariation.IsEnabled = isEnabled;
            this.TreeViewArticleGroup.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Switches the piece selection area as a whole and opens or closes the disposal expander
        /// to match.
        /// </summary>
        private void EnableDataGridChildren(bool isEnabled)
        {
            DataGridArticleChildren.IsEnabled = isEnabled;
            BarcodeInputPieces.IsEnabled = isEnabled;
            CheckBoxAllowDeselectArticle.IsEnabled = isEnabled;
            LabelOverlappingProcesses.IsEnabled = isEnabled;
            DataGridOverlappingProcesses.IsEnabled = isEnabled;
            if (isEnabled)
            {
                ExpanderContentDisposal.IsExpanded = true;
            }
            else
            {
                ExpanderContentDisposal.IsExpanded = false;
            }
        }

        /// <summary>
        /// Empties the given list itself instead of replacing it, so _selectedPiecesHashcodes stays
        /// the same list object.
        /// </summary>
        private void ResetDisposal(ref List<string> selectedPieces)
        {
            selectedPieces.Clear();
            RenderCountDisposed(0);
        }

        private void RenderCountDisposed(int count)
        {
            LabelCountDisposedValue.Content = count.ToString();
        }

        /// <summary>
        /// The culture is set before the translator is fetched so that all texts below come out in
        /// the configured language.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "TitleChooseArticleHandler");
            ExpanderButtonArticleGroups.Text = controlTranslator.TranslateCode("ButtonGroups");
            NoDataLabelTreeViewArticleGroup.Content = controlTranslator.TranslateCode("SelectArticleTypeLabel");

            controlTranslator.TranslateLabel(LabelTimespan, "FormWorkingdays");

            controlTranslator.TranslateLabel(LabelFilterSeachMaterial, "FormSearch");
            controlTranslator.TranslateLabel(LabelFilterArticleType, "FormType");
            controlTranslator.TranslateLabel(LabelFilterArticleVariation, "FormArticleVariation");
            controlTranslator.TranslateLabel(LabelFilterWarehouse, "FormWarehouse");
            controlTranslator.TranslateCheckbox(CheckBoxFilterShowOnlyAvailablePieces, "CheckboxShowOnlyAvailablePieces");
            NumericFilterLimit.ToolTip = controlTranslator.TranslateCode("ToolTipLimit");
            controlTranslator.TranslateLabel(BarcodeInputPieces.LabelSerialNewQuick, "LabelFastEnter");
            controlTranslator.TranslateLabel(LabelCountDisposed, "LabelCountDisposed");

            controlTranslator.TranslateCheckbox(CheckBoxAllowDeselectArticle, "CheckboxAllowDeselectArticle");

            ButtonArticleProcessOverview.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonProcessOverview");

            ExpanderContentDisposal.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderContentHeaderDisposal");
            controlTranslator.TranslateLabel(LabelOverlappingProcesses, "FormOverlappingProcesses");

            DropDownButtonNewArticle.Text = controlTranslator.TranslateCode("RibbonLargeNew");

            controlTranslator.TranslateToolTipOfButton(this.DropDownButtonNewArticle, "ToolTipArticleNewButton");
            DropDownButtonNewArticle.NewRentalArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumRental");
            DropDownButtonNewArticle.NewSellingArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumSelling");
            DropDownButtonNewArticle.NewCrewArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumCrew");
            DropDownButtonNewArticle.NewTransportArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumTransport");
            DropDownButtonNewArticle.NewConsumableArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumConsumable");
            DropDownButtonNewArticle.NewStocklessArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumStockless");
            DropDownButtonNewArticle.NewServiceArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumService");

            controlTranslator.TranslateToolTipOfButton(this.ButtonEdit, "ToolTipArticleEditButton");

            controlTranslator.TranslateButton(ButtonEditOverlappingProcess, "ButtonEdit");
            controlTranslator.TranslateToolTipOfButton(ButtonEditOverlappingProcess, "ToolTipEditOverlappingProcess");

            controlTranslator.TranslateButton(SaveButton, "ButtonSave");

            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");

            NoDataLabelArticleSummary.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelArticleChildren.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelOverlappingProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Used while an amount is set on a summary, so that the list stays pinned to that summary
        /// and no new article can be added meanwhile.
        /// </summary>
        private void EnableFilter(bool isEnabled)
        {
            this.GridFilter.IsEnabled = isEnabled;
            DropDownButtonNewArticle.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Selects the first row whose Name matches, compared case-sensitively under the current
        /// culture; if none matches, the selection is left as it was.
        /// </summary>
        private void SelectSummaryInGrid(ArticleSummary summary)
        {
            for (int i = 0; i < this.DataGridArticleSummary.Items.Count; ++i)
            {
                if (string.Compare((this.DataGridArticleSummary.Items[i] as ArticleSummary).Name, summary.Name) == 0)
                {
                    this.DataGridArticleSummary.SelectedItem = this.DataGridArticleSummary.Items[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Clears search text, group tree, article type, variation and person, but not the
        /// warehouse. _lockFilter keeps each change event from filtering; the caller runs
        /// FilterArticleSummary once afterwards.
        /// </summary>
        private void ResetFilterGuiLocked()
        {
            _lockFilter = true;
            this.TextBoxFilterSearchMaterial.Text = string.Empty;
            this.TreeViewArticleGroup.Items.Clear();
            this.ComboBoxFilterArticleType.SelectedItem = null;
            this.ComboBoxFilterArticleVariation.SelectedItem = null;
            this.ComboBoxFilterPerson.SelectedItem = null;
            _lockFilter = false;
        }

        /// <summary>
        /// The controller fills the piece grid and the four amount labels, and it wires the piece
        /// checkboxes to CheckBox_Checked and CheckBox_Unchecked.
        /// </summary>
        private void RefreshDataGridArticleChildren(List<ArticleInstance> articles, decimal amountTotal, decimal amountAvailable, decimal amountBooked, decimal amountReserved, decimal offset)
        {
            ProcessArticleDisposalController.RefreshDataGridArticleChildren(_dataCollection, articles, _workingDays, _selectedPiecesHashcodes, amountTotal, amountAvailable, amountBooked, amountReserved, offset, DataGridArticleChildren, LabelArticleChildrenAmount, LabelArticleChildrenAmountAvailable, LabelArticleChildrenAmountBooked, LabelArticleChildrenAmountReserved, CheckBox_Checked, CheckBox_Unchecked, CurrentProcess);
        }

        /// <summary>
        /// Runs after a new article was saved, so that it appears in the list.
        /// </summary>
        private void UpdateArticleSummaries()
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WithAnimation, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                this.FilterArticleSummary();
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

        /// <summary>
        /// Rebuilds the hashcode cache from the data collection's current summaries.
        /// </summary>
        private void ResetSummaryCache()
        {
            _summaries = _dataCollection.ArticleSummaries.ToStorableDictionary();
        }

        /// <summary>
        /// Rebuilds the summary list. With a summary argument only that summary is looked up and
        /// the other filter controls are ignored; without one the text, type, variation, person,
        /// warehouse and group filters are applied. The selected row is restored by name
        /// afterwards.
        /// </summary>
        public void FilterArticleSummary(ArticleSummary summary = null)
        {
            // Returns without doing anything while ResetFilterGuiLocked is clearing the controls.
            if (_dataCollection != null && !_lockFilter)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WithAnimation, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                    // The limit is written to the configuration so it is kept for later.
                    _dataCollection.Configuration.ArticleFilterSQLLimit = NumericFilterLimit.Value;

                    // The selected name is taken before ItemsSource is replaced, so the same row
                    // can be selected again afterwards.
                    string articleSummaryName = string.Empty;
                    if (this.DataGridArticleSummary.SelectedItem != null)
                    {
                        articleSummaryName = (this.DataGridArticleSummary.SelectedItem as ArticleSummary).Name;
                    }

                    if (_summaries == null)
                    {
                        this.ResetSummaryCache();
                    }
                    // Points _selectedSummary at the cached object with the same hashcode so that
                    // later changes act on one object.
                    if (_selectedSummary != null)
                    {
                        ArticleSummary newSummary = this._summaries[_selectedSummary.Hashcode];
                        if (newSummary != null)
                            this._selectedSummary = newSummary;
                    }
                    _articleSummaryFilter.Reset();
                    List<ArticleSummary> articleSummaries = null;

                    if (summary == null)
                    {
                        _articleSummaryFilter.FilterByText(this.TextBoxFilterSearchMaterial.Text);
                        _articleSummaryFilter.FilterByArticleType(this.ComboBoxFilterArticleType.SelectedItem as IxriNo.DataWarehouse.Models.Enum.ArticleType);
                        _articleSummaryFilter.FilterByArticleVariation(this.ComboBoxFilterArticleVariation.SelectedItem as IxriNo.DataWarehouse.Models.Enum.ArticleVariation);
                        _articleSummaryFilter.FilterByPerson(this.ComboBoxFilterPerson.SelectedItem as Person);
                        _articleSummaryFilter.FilterByWarehouse(this.ComboBoxFilterWarehouse.SelectedItem as Warehouse);

                        // The "no group" tree item has an empty Uid, so choosing it, like choosing
                        // nothing, clears the group filter.
                        if (this.TreeViewArticleGroup.SelectedItem != null && !string.IsNullOrEmpty(((TreeViewItem)this.TreeViewArticleGroup.SelectedItem).Uid))
                        {
                            _articleSummaryFilter.FilterByArticleGroup(((TreeViewItem)this.TreeViewArticleGroup.SelectedItem).Uid);
                        }
                        else
                        {
                            _articleSummaryFilter.FilterByArticleGroup(null);
                        }

                        articleSummaries = _articleSummaryFilter.FinalFilteredList(_dataCollection, true, false, true, NumericFilterLimit.Value, CurrentProcess?.Client);
                    }
                    else
                    {
                        // Only the given summary is looked for, so the list shows just that
                        // summary while an amount is entered for it.
                        _articleSummaryFilter.FilterByArticleSummary(summary);
                        articleSummaries = _articleSummaryFilter.FinalFilteredList(_dataCollection, true, false, true, NumericFilterLimit.Value, CurrentProcess?.Client);

                        // The amount entered is carried over when exactly one result comes back,
                        // so the amount column keeps the typed value.
                        if (articleSummaries.Count == 1)
                            articleSummaries[0].ChargedAmount = summary.ChargedAmount;
                    }

                    // handle a filter that filter only available pieces. This must be handled iteratoratively
                    if (CheckBoxFilterShowOnlyAvailablePieces.IsChecked.Value)
                    {
                        List<ArticleInstance> instances = articleSummaries.SelectMany(s => s.ArticleInstances).ToList();

                        instances = IxriNo.DataWarehouse.Controller.DisposalController.GetAvailableArticles(_dataCollection.Configuration, _dataCollection.Client, instances, _workingDays, BookedSearchStatus.Both, null, false);

                        articleSummaries = instances.Select(a => a.Summary).Distinct().ToList();
                    }

                    // ItemsSource is set to null first so that the grid rebinds even when the same
                    // list object comes back.
                    DataGridArticleSummary.ItemsSource = null;
                    DataGridArticleSummary.ItemsSource = articleSummaries;
                    // The previous row is found by name and becomes both the grid selection and
                    // _selectedSummary, so the handlers that pass _selectedSummary afterwards
                    // narrow the list to it.
                    if (!string.IsNullOrEmpty(articleSummaryName))
                    {
                        ArticleSummary selected = null;

                        foreach (var summaryi in articleSummaries)
                        {
                            if (string.Compare(summaryi.Name, articleSummaryName) == 0)
                            {
                                selected = summaryi;
                                break;
                            }
                        }

                        if (selected != null)
                        {
                            DataGridArticleSummary.SelectedItem = selected;
                            _selectedSummary = selected;
                        }
                    }

                    // Sorts by CommonName in ascending order, the same member the amount column
                    // uses for sorting.
                    this.DataGridArticleSummary.Items.SortDescriptions.Clear();
                    this.DataGridArticleSummary.Items.SortDescriptions.Add(new SortDescription("CommonName", ListSortDirection.Ascending));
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
        }

        /// <summary>
        /// Passes the hide list and the only-available checkbox on to the shared helper; the helper
        /// also fills _availableArticles through the ref parameter.
        /// </summary>
        private List<ArticleInstance> GetAvailableArticles(List<ArticleInstance> articlesToCheck)
        {
            return ProcessArticleMassDisposalHandler.GetAvailableArticles(_dataCollection, _workingDays, articlesToCheck, _articlesToHide, CheckBoxFilterShowOnlyAvailablePieces.IsChecked.Value, ref _availableArticles);
        }

        /// <summary>
        /// A chosen type enables the variation and group filters, loads that type's variations and
        /// rebuilds the group tree from its groups. A cleared type, as after a filter reset,
        /// disables them again.
        /// </summary>
        private void ComboBoxFilterArticleType_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterArticleType.SelectedItem != null)
                {
                    this.EnableVariationAndGroup(true);

                    var selectedArticleType = (IxriNo.DataWarehouse.Models.Enum.ArticleType)ComboBoxFilterArticleType.SelectedItem;
                    ComboBoxFilterArticleVariation.ItemsSource = selectedArticleType.PossibleVariations;
                    TreeViewArticleGroup.ItemsSource = null;
                    TreeViewArticleGroup.Items.Clear();
                    BaseArticleGroupHierachyController.AugmentTreeViewHierachyFromGroups(
                        TreeViewArticleGroup,
                        BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(
                                selectedArticleType, ArticleGroup.AllGroups).ToList(), false);

                    // A "no group" item with an empty Uid goes at the top; FilterArticleSummary
                    // treats the empty Uid as no group filter.
                    this.TreeViewArticleGroup.Items.Insert(0, new TreeViewItem
                    {
                        Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TreeViewNoArticleGroup"),
                        Uid = string.Empty,
                        IsExpanded = true,
                        Opacity = 1
                    });

                    // Passing _selectedSummary means that, while a summary is selected, only that
                    // summary is shown and the new type is not applied.
                    this.FilterArticleSummary(_selectedSummary);
                }
                else
                {
                    this.EnableVariationAndGroup(false);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Filters on every change of text; when _selectedSummary is set, the list is narrowed to
        /// that summary and the search text is not applied.
        /// </summary>
        private void TextBoxFilterSearchMaterial_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    this.FilterArticleSummary(_selectedSummary);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Runs only for a real selection; clearing the variation during a reset does not filter
        /// here, the reset does it once itself.
        /// </summary>
        private void ComboBoxFilterArticleVariation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterArticleVariation.SelectedItem != null)
                {
                    this.FilterArticleSummary(_selectedSummary);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// As with the variation, a cleared person does not start a filter run here.
        /// </summary>
        private void ComboBoxFilterPerson_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterPerson.SelectedItem != null)
                {
                    this.FilterArticleSummary(_selectedSummary);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Changing the warehouse first asks whether to reset. Yes stores the warehouse, rebuilds
        /// the cache and filters from the controls; No puts back the previous warehouse with the
        /// handler detached, so the revert does not ask again.
        /// </summary>
        private void ComboBoxFilterWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterWarehouse.SelectedItem != null)
                {
                    if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionResetWarehouseDisposal"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionResetWarehouseDisposalHeadline")) == MessageBoxResult.Yes)
                    {
                        _summaries = null;
                        _currentWarehouse = (Warehouse)ComboBoxFilterWarehouse.SelectedItem;
                        this.ResetSummaryCache();
                        this.FilterArticleSummary();
                    }
                    else
                    {
                        ComboBoxFilterWarehouse.SelectionChanged -= ComboBoxFilterWarehouse_SelectionChanged;
                        ComboBoxFilterWarehouse.SelectedItem = _currentWarehouse;
                        ComboBoxFilterWarehouse.SelectionChanged += ComboBoxFilterWarehouse_SelectionChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// A group change filters by the controls alone, then focuses the chosen tree item and
        /// keeps it selected.
        /// </summary>
        private void TreeViewArticleGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                this.FilterArticleSummary(null);
                (((TreeView)sender).SelectedItem as TreeViewItem).Focus();
                (((TreeView)sender).SelectedItem as TreeViewItem).IsSelected = true;
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Each new row selection reloads the pieces and the disposal area for that summary.
        /// </summary>
        private void DataGridArticleSummary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ArticleSummaryRefresh();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// The checkbox changes which pieces count as available, so the piece grid is reloaded.
        /// </summary>
        private void CheckBoxFilterShowOnlyAvailablePieces_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleSummaryRefresh();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Double-clicking a summary opens the disposal expander when it is closed and closes it
        /// when it is open.
        /// </summary>
        private void DataGridArticleSummary_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!ExpanderContentDisposal.IsExpanded)
                {
                    ExpanderContentDisposal.IsExpanded = true;
                }
                else
                {
                    ExpanderContentDisposal.IsExpanded = false;
                }
                
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Lists the offers and confirmations that overlap the selected piece during the working
        /// days; without a piece or without working days the list is emptied.
        /// </summary>
        private void DataGridArticleChildren_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WithAnimation, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                // Calculate overlapping processes of a selected piece
                if (this._isInitialized && this._dataCollection != null && this._workingDays != null && this._workingDays.Count > 0 && this.DataGridArticleChildren.SelectedItem != null)
                {
                    ArticleInstance instance = (ArticleInstance)this.DataGridArticleChildren.SelectedItem;
                    // The controller is queried twice, once with mark 1 and once with mark 0, and
                    // both results are joined into one list.
                    int mark = 1;
                    var pieceProcessesEnter = IxriNo.DataWarehouse.Controller.DisposalController.GetDisposalProcesses(this._dataCollection, instance, this._workingDays, mark, CurrentProcess);
                    mark = 0;
                    pieceProcessesEnter.AddRange(IxriNo.DataWarehouse.Controller.DisposalController.GetDisposalProcesses(this._dataCollection, instance, this._workingDays, mark, CurrentProcess));

                    // Only processes whose variation value is CONFIRMATION or OFFER are kept.
                    pieceProcessesEnter = pieceProcessesEnter.Where(process => process.ProcessVariation.Value == "CONFIRMATION" || process.ProcessVariation.Value == "OFFER").ToList();
                    this.DataGridOverlappingProcesses.ItemsSource = pieceProcessesEnter;
                    this.DataGridOverlappingProcesses.Items.Refresh();
                }
                else
                {
                    this.DataGridOverlappingProcesses.ItemsSource = null;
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

        /// <summary>
        /// As with the other filter triggers, a selected summary keeps the list narrowed to that
        /// summary.
        /// </summary>
        private void SearchButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                this.FilterArticleSummary(_selectedSummary);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Return in the search box filters at once, the same as the search button.
        /// </summary>
        private void TextBoxFilterSearchMaterial_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    this.FilterArticleSummary(_selectedSummary);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Clears the filter controls without filtering on each change, then filters once with the
        /// empty criteria.
        /// </summary>
        private void ResetButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetFilterGuiLocked();
                this.FilterArticleSummary();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// The checkbox Uid holds the piece's hashcode; the first matching entry is removed, and
        /// the summary grid and the count label are refreshed.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkbox = e.OriginalSource as CheckBox;
                if (checkbox != null && !string.IsNullOrEmpty(checkbox.Uid))
                {
                    for (int i = 0; i < _selectedPiecesHashcodes.Count; i++)
                    {
                        if (_selectedPiecesHashcodes[i] == checkbox.Uid)
                        {
                            _selectedPiecesHashcodes.Remove(_selectedPiecesHashcodes[i]);
                            DataGridArticleSummary.Items.Refresh();
                            RenderCountDisposed(_selectedPiecesHashcodes.Count);
                            break;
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
        /// The Uid is looked up in the data collection; unknown pieces and pieces that are already
        /// selected are ignored, so the list never holds a duplicate.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkbox = e.OriginalSource as CheckBox;
                if (checkbox != null && !string.IsNullOrEmpty(checkbox.Uid))
                {
                    var instance = _dataCollection.ArticleInstances[checkbox.Uid];
                    if (instance != null && !_selectedPiecesHashcodes.Contains(instance.Hashcode))
                    {
                        _selectedPiecesHashcodes.Add(instance.Hashcode);
                        DataGridArticleSummary.Items.Refresh();
                        RenderCountDisposed(_selectedPiecesHashcodes.Count);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Applies an amount typed into a summary row. The first block unlocks editing when the box
        /// belongs to the selected summary, and the second block accepts empty or non-negative
        /// values and then pins or releases the summary depending on how the amount changed.
        /// </summary>
        private void TextBoxSummaryAmount_KeyUp(object sender, EventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;

                // If the grid now shows another row as selected, the old summary is dropped, so
                // the amount goes to the row now selected.
                if (_selectedSummary != null)
                {
                    if ((DataGridArticleSummary.SelectedItem as ArticleSummary)?.Hashcode != (_selectedSummary.Hashcode))
                    {
                        _selectedSummary = null;
                    }
                }

                // The textbox Uid holds the summary's name and is compared case-insensitively; an
                // empty box counts as a valid entry.
                if (_selectedSummary != null && tb != null && !string.IsNullOrEmpty(tb.Uid)
                    && string.Compare(_selectedSummary.Name, tb.Uid, true) == 0)
                {
                    decimal result = default(decimal);
                    if (string.IsNullOrEmpty(tb.Text)
                        || decimal.TryParse(tb.Text, out result))
                    {
                        _lockSummaryAmount = false;

                        // Summaries without decimal quantities are rounded, and the text is
                        // rewritten with two decimals, so 2.6 becomes 3 shown as "3.00" in the
                        // current culture.
                        if (!_selectedSummary.CanUseDecimalQuantities())
                        {
                            result = Math.Round(result);
                            tb.Text = result.ToString("N2");
                        }
                    }

                }

                // don't check when changing amount programmatically
                if (!_lockSummaryAmount && tb != null && !string.IsNullOrEmpty(tb.Uid))
                {
                    decimal result = default(decimal);
                    if (string.IsNullOrEmpty(tb.Text)
                        || (decimal.TryParse(tb.Text, out result) && result >= 0))
                    {
                        if (_selectedSummary != null && !_selectedSummary.CanUseDecimalQuantities())
                        {
                            result = Math.Round(result);
                            tb.Text = result.ToString("N2");
                        }

                        if (result > 0)
                            _lockSummaryAmount = true;

                        // When no summary is pinned, the row selected in the grid is taken.
                        if (_selectedSummary == null)
                        {
                            _selectedSummary = DataGridArticleSummary.SelectedItem as ArticleSummary;
                        }

                        if (_selectedSummary != null)
                        {
                            // Compared with the last accepted amount. From 0 to 5 the difference
                            // is 5, so the summary is pinned, the filters are locked and cleared,
                            // and the list is narrowed to it. From 5 to 3 only the amount changes;
                            // from 3 to 0 the summary is released.
                            decimal chargedDifference = result - this._anonymousMassCheckoutSelectedAmount;
                            if (chargedDifference > 0)
                            {
                                _selectedSummaryHashcode = _selectedSummary.Hashcode;
                                _anonymousMassCheckoutSelectedAmount = result;
                                _selectedSummary.ChargedAmount = _anonymousMassCheckoutSelectedAmount;
                                this.EnableFilter(false);
                                this.ResetFilterGuiLocked();
                                this.FilterArticleSummary(_selectedSummary);
                            }
                            else if (chargedDifference < 0)
                            {
                                _anonymousMassCheckoutSelectedAmount = result;
                                _selectedSummary.ChargedAmount = _anonymousMassCheckoutSelectedAmount;
                                // At zero the cached copy of the old summary loses its amount, the
                                // selected pieces are dropped and the full filtered list returns.
                                if (_anonymousMassCheckoutSelectedAmount == 0)
                                {
                                    // reset old summary
                                    ArticleSummary oldSummary = _summaries[_selectedSummaryHashcode];
                                    if (oldSummary != null)
                                    {
                                        oldSummary.ChargedAmount = 0;
                                    }
                                    _selectedSummaryHashcode = null;
                                    _selectedPiecesHashcodes.Clear();
                                    _selectedSummary = null;
                                    this.EnableFilter(true);
                                    this.ResetFilterGuiLocked();
                                    this.FilterArticleSummary();
                                }
                            }

                            // Any amount of zero, including a zero entered when the previous
                            // amount was already zero, releases the summary and empties the piece
                            // selection.
                            if (_anonymousMassCheckoutSelectedAmount == 0)
                            {
                                _selectedSummary = null;
                            }
                            if (_selectedSummary == null)
                            {
                                this.ResetDisposal(ref this._selectedPiecesHashcodes);
                            }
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
        /// Shrinks the disposal row to its content and records the area as closed;
        /// ArticleSummaryRefresh also calls this directly, with null arguments, which the method
        /// does not read.
        /// </summary>
        private void ExpanderContentOverlappingProcesses_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                this.GridMain.RowDefinitions[1].Height = (GridLength)gridLengthConverter.ConvertFromString("Auto");
                this._isDisposed = false;
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Lets the disposal row take the remaining height and records the area as open.
        /// </summary>
        private void ExpanderContentOverlappingProcesses_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                this.GridMain.RowDefinitions[1].Height = (GridLength)gridLengthConverter.ConvertFromString("*");
                this._isDisposed = true;
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Double-clicking a piece toggles whether it is selected, then reloads the piece grid with
        /// fresh amounts and updates the count label.
        /// </summary>
        private void DataGridArticleChildren_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_selectedPiecesHashcodes != null && DataGridArticleChildren.SelectedItem != null)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WithAnimation, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                    var hashcode = ((ArticleInstance)DataGridArticleChildren.SelectedItem).Hashcode;
                    if (!_selectedPiecesHashcodes.Contains(hashcode))
                    {
                        _selectedPiecesHashcodes.Add(hashcode);
                    }
                    else
                    {
                        _selectedPiecesHashcodes.Remove(hashcode);
                    }

                    //Update data and recalculate the overall available value
                    if (_workingDays != null && _workingDays.Count > 0)
                    {
                        // The summary's count range is set to the first and last of the working
                        // days before its amounts are read.
                        _selectedSummary.CountKeyDateStart = WorkingDayController.GetStartTime(_workingDays);
                        _selectedSummary.CountKeyDateEnd = WorkingDayController.GetEndTime(_workingDays);
                    }

                    // Here the total is CountNotBroken, and the available amount is that total
                    // less BookedAmount, so 10 pieces not broken with 4 booked gives 6 available.
                    decimal amountTotal = this._selectedSummary.CountNotBroken;
                    decimal amountAvailable = amountTotal - this._selectedSummary.BookedAmount;
                    decimal amountBooked = this._selectedSummary.BookedSummaryAmount;
                    decimal amountReserved = this._selectedSummary.ReservedSummaryAmount;
                    decimal offset = this._selectedSummary.Offset;

                    var articles = GetAvailableArticles(this._selectedSummary.ArticleInstances);
                    RefreshDataGridArticleChildren(
                        articles,
                        amountTotal,
                        amountAvailable,
                        amountBooked,
                        amountReserved,
                        offset);

                    this.RenderCountDisposed(_selectedPiecesHashcodes.Count);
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
        }

        /// <summary>
        /// Enter or Tab in the search box jumps to the first summary row and focuses its amount
        /// box; outside the search box the command does nothing.
        /// </summary>
        private void CommandEnter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TextBoxFilterSearchMaterial.IsEnabled && TextBoxFilterSearchMaterial.IsFocused)
                {
                    this.DataGridArticleSummary.SelectedIndex = 0;
                    this.FocusAmountTextBoxForSelectedSummaryItem();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Finds the selected row's position, fetches that row's child named "TextBox" and selects
        /// all of its text, so typing replaces the amount.
        /// </summary>
        private void FocusAmountTextBoxForSelectedSummaryItem()
        {
            TextBox tb = null;
            for (int i = 0; i < DataGridArticleSummary.Items.Count; i++)
            {
                if (DataGridArticleSummary.Items[i] == DataGridArticleSummary.SelectedItem)
                {
                    tb = (DataGridArticleSummary.GetRow(i).FindChild<TextBox>("TextBox"));
                    break;
                }
            }
            if (tb != null)
            {
                tb.Focus();
                tb.Select(0, tb.Text.Length);
            }
        }

        /// <summary>
        /// Ctrl+F focuses the search box and selects its text, if the box is enabled.
        /// </summary>
        private void CommandSearch_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TextBoxFilterSearchMaterial.IsEnabled)
                {
                    this.TextBoxFilterSearchMaterial.Focus();
                    this.TextBoxFilterSearchMaterial.Select(0, TextBoxFilterSearchMaterial.Text.Length);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }
        
        /// <summary>
        /// Reloads everything that depends on the selected summary: reservation figures, the piece
        /// grid, the disposal area's visibility and whether it is enabled, and the focus of the
        /// amount box. With no selection the piece grid is emptied.
        /// </summary>
        private void ArticleSummaryRefresh()
        {
          if (_isInitialized && _dataCollection != null && this.DataGridArticleSummary.SelectedItem != null)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WithAnimation, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    ArticleSummary selectedSummary = (ArticleSummary)this.DataGridArticleSummary.SelectedItem;

                    // Same availability test as in RenderGuiForType; only then are reserved and
                    // booked figures calculated for this summary over the working days.
                    if ((this._processVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.Confirmation || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.OfferAndConfirmation))
           || (this._processVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.Offer || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == IxriNo.DataWarehouse.Models.Enum.CalculateArticleAvailabilityType.OfferAndConfirmation)))
                    {
                        // Calculate Summary Value for Reserved and Booked colums
                        IxriNo.DataWarehouse.Controller.DisposalController.CalculateSummaryReservationsMaxValue(_dataCollection.Configuration, _dataCollection.Client, new List<ArticleSummary> { selectedSummary }, this._workingDays, this.CurrentProcess.RevisionBaseName, CurrentProcess.Revision);
                    }

                    // summary informations
                    // amount total
                    decimal amountTotal = selectedSummary.Count;
                    // get amount available
                    decimal amountAvailable = amountTotal - selectedSummary.BookedAmount;
                    // amount booked and reserved
                    decimal amountBooked = selectedSummary.BookedSummaryAmount;
                    // Unlike the double-click and barcode paths, the total here is Count rather
                    // than CountNotBroken.
                    decimal amountReserved = selectedSummary.ReservedSummaryAmount;
                    decimal offset = selectedSummary.Offset;

                    List<ArticleInstance> articles = GetAvailableArticles(selectedSummary.ArticleInstances);
                    RefreshDataGridArticleChildren(
                        articles,
                        amountTotal,
                        amountAvailable,
                        amountBooked,
                        amountReserved,
                        offset);

                    // Because && binds tighter than ||, the area is hidden for Consumable,
                    // Stockless, Crew or Transport, for Selling mass articles, and for any summary
                    // with NoManagement, whatever its type.
                    if (selectedSummary.ArticleType.In(IxriNo.DataWarehouse.Models.Enum.ArticleType.Consumable, IxriNo.DataWarehouse.Models.Enum.ArticleType.Stockless, IxriNo.DataWarehouse.Models.Enum.ArticleType.Crew, IxriNo.DataWarehouse.Models.Enum.ArticleType.Transport)
                        || (selectedSummary.ArticleType.Value == "SELLING" && selectedSummary.ManagementType == ArticleManagementType.MassArticle || selectedSummary.ManagementType == ArticleManagementType.NoManagement))
                    {
                        this.ExpanderContentDisposal.IsEnabled = false;
                        this.ExpanderContentDisposal.Visibility = Visibility.Collapsed;
                        this.DisposalRow.Height = new GridLength(0);
                        this.DisposalInfoGrid.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.ExpanderContentDisposal.IsEnabled = true;
                        this.ExpanderContentDisposal.Visibility = Visibility.Visible;
                        this.DisposalRow.Height = new GridLength(1, GridUnitType.Star);
                        this.DisposalInfoGrid.Visibility = Visibility.Visible;

                        
                        // Piece selection becomes usable only once an amount is charged or pieces
                        // are already selected, as when the dialog is reopened.
                        if (selectedSummary.ChargedAmount > 0 || _selectedPiecesHashcodes.Count > 0)
                        {
                            this.EnableDataGridChildren(true);
                        }
                        else
                        {
                            this.EnableDataGridChildren(false);
                        }

                        // The collapsed layout is applied directly so the row height matches a
                        // closed expander even when no Collapsed event is raised.
                        if (!ExpanderContentDisposal.IsExpanded)
                        {
                            ExpanderContentOverlappingProcesses_Collapsed(null, null);
                        }

                        this.FocusAmountTextBoxForSelectedSummaryItem();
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
            else
            {
                DataGridArticleChildren.ItemsSource = null;
            }
        }

        /// <summary>
        /// Handle Barcode action on Pieces Barcode Input
        /// Search the pieces of the selected summary by article number or by the summary barcode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="articleNumber"></param>
        /// <param name="count"></param>
        public void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string articleNumber, decimal count)
        {
            try
            {
                if (_selectedSummary != null && !string.IsNullOrEmpty(articleNumber))
                {
                    bool hasFound = false;
                    decimal amount = count;
                    List<ArticleInstance> articlesInSelectedSummary = _selectedSummary.ArticleInstances;
                    for (int i = 0; i < articlesInSelectedSummary.Count; i++)
                    {
                        if (amount > 0)
                        {
                            // Scanning the summary barcode with count 2 while p1 is already
                            // selected skips p1 and adds p2 and p3; after that the count is 0 and
                            // no further pieces are matched.
                            if ((articlesInSelectedSummary[i].ArticleNumber == articleNumber) ||
                                (articlesInSelectedSummary[i].Summary.GetBarcode(CurrentProcess?.Client) == articleNumber))
                            {
                                bool deselected = false;
                                // Deselecting needs a match by the piece's own article number and
                                // the allow-deselect checkbox, so a summary barcode scan never
                                // removes pieces.
                                if (_selectedPiecesHashcodes.Contains(
                                        articlesInSelectedSummary[i].Hashcode) &&
                                    articlesInSelectedSummary[i].ArticleNumber == articleNumber)
                                {
                                    //already selected
                                    if (CheckBoxAllowDeselectArticle.IsChecked.Value)
                                    {
                                        // enabled a special behaviour of unselecting an item by the barcode input
                                        _selectedPiecesHashcodes.Remove(articlesInSelectedSummary[i].Hashcode);
                                        RenderCountDisposed(_selectedPiecesHashcodes.Count);
                                        deselected = true;
                                    }
                                }
                                if (!deselected && !_selectedPiecesHashcodes.Contains(
                                        articlesInSelectedSummary[i].Hashcode))
                                {
                                    _selectedPiecesHashcodes.Add(articlesInSelectedSummary[i].Hashcode);
                                    amount--;
                                    RenderCountDisposed(_selectedPiecesHashcodes.Count);
                                }

                                // Update Count
                                {
                                    // The piece grid is reloaded after every match, so ticks and
                                    // amounts show the change at once.
                                    decimal amountTotal = this._selectedSummary.CountNotBroken;
                                    decimal amountAvailable = amountTotal - this._selectedSummary.BookedAmount;
                                    decimal amountBooked = this._selectedSummary.BookedSummaryAmount;
                                    decimal amountReserved = this._selectedSummary.ReservedSummaryAmount;
                                    decimal offset = this._selectedSummary.Offset;

                                    var articles = GetAvailableArticles(this._selectedSummary.ArticleInstances);
                                    RefreshDataGridArticleChildren(
                                        articles,
                                        amountTotal,
                                        amountAvailable,
                                        amountBooked,
                                        amountReserved,
                                        offset);
                                }

                                // reset for next input
                                BarcodeInputPieces.TextBoxSerialNewQuick.Text = string.Empty;
                                // The input box is cleared after each match and the summary grid
                                // is refreshed once at the end; the box regains focus even when
                                // nothing matched.
                                hasFound = true;
                            }
                        }
                    }

                    if (hasFound)
                    {
                        this.DataGridArticleSummary.Items.Refresh();
                    }
                }

                BarcodeInputPieces.TextBoxSerialNewQuick.Focus();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Opens the overlapping process as a modal dialog owned by this window; the lists are not
        /// reloaded afterwards.
        /// </summary>
        private void CommandEditOverlappingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridOverlappingProcesses.SelectedItem != null)
                {
                    Process selectedProcess = (Process)this.DataGridOverlappingProcesses.SelectedItem;
                    ProcessHandler processHandler = new ProcessHandler(_dataCollection, selectedProcess)
                    {
                        Owner = this
                    };
                    processHandler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// The working-day overload of the overview is used when working days exist, and the other
        /// overload otherwise; both take the current process's revision.
        /// </summary>
        private void CommandProcessOverview_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridArticleSummary.SelectedItem != null)
                {
                    ArticleSummary selectedSummary = (ArticleSummary)this.DataGridArticleSummary.SelectedItem;

                    if (_workingDays != null && _workingDays.Count > 0)
                    {
                        new ArticleProcessOverviewHandler(_dataCollection, selectedSummary, this._processType, this._workingDays, CurrentProcess.RevisionBaseName, CurrentProcess.Revision)
                        {
                            Owner = this
                        }.ShowDialog();
                    }
                    else
                    {
                        new ArticleProcessOverviewHandler(_dataCollection, selectedSummary, this._processType, CurrentProcess.RevisionBaseName, CurrentProcess.Revision)
                        {
                            Owner = this
                        }.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saving needs a selected summary with a positive charged amount; the chosen
                // pieces are optional.
                if (_selectedSummary != null && _selectedSummary.ChargedAmount > 0)
                {
                    this._anonymousSummaryArticle = _selectedSummary;
                    this._disposedArticles = new List<ArticleInstance>();
                    for (int i = 0; i < _selectedPiecesHashcodes.Count; i++)
                    {
                        // Each selected hashcode is looked up in the data collection to build the
                        // result list.
                        this._disposedArticles.Add(_dataCollection.ArticleInstances[_selectedPiecesHashcodes[i]]);
                    }

                    // Saved is set before Close so that Window_Closing does not ask about saving
                    // again.
                    this._saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseArticle"));
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Closes through Window_Closing, which may still ask whether to save.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Selecting the first row raises SelectionChanged, so the first summary's pieces are
        /// loaded as soon as the window is shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);

                this.Activate();
                this.DataGridArticleSummary.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Clears the context menu commands and gives focus back to the owner window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                CleanUpGarbage();
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// The current size goes into the configuration, where ResetWindowHeight reads it the next
        /// time the window opens.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                this._dataCollection.Configuration.DisposalWindowHeight = this.Height;
                this._dataCollection.Configuration.DisposalWindowWidth = this.Width;
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// The save question is asked only when saving is possible, the user has the question
        /// enabled and nothing has been saved yet. Yes saves with the same rule as the Save button
        /// or cancels closing on invalid input; Cancel stops closing; No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMsg = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseArticle");
                        if (this._selectedSummary != null && this._selectedSummary.ChargedAmount > 0)
                        {
                            this._anonymousSummaryArticle = this._selectedSummary;
                            this._disposedArticles = new List<ArticleInstance>();
                            for (int i = 0; i < _selectedPiecesHashcodes.Count; i++)
                            {
                                this._disposedArticles.Add(_dataCollection.ArticleInstances[_selectedPiecesHashcodes[i]]);
                            }
                            this._saved = true;
                        }
                        else
                        {
                            IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMsg);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }

                // Every summary in the data collection loses its charged amount, selected count
                // and selected articles, so nothing chosen here carries over into the next
                // disposal.
                if (!e.Cancel)
                {
                    foreach (var summary in _dataCollection.ArticleSummaries)
                    {
                        summary.ChargedAmount = 0;
                        summary.SelectedCount = 0;
                        summary.ArticlesSelected.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Clears the commands on every item of the window's context menus, then empties the list.
        /// </summary>
        private void CleanUpGarbage()
        {
            foreach (ContextMenu contextMenu in _contextMenus)
            {
                IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
            }
            this._contextMenus.Clear();
        }
        #endregion

        #region Routed Commands
        #region CommandNewRentalArticle
        /// <summary>
        /// For each new-article kind it binds the command, assigns it to its button, disables the
        /// button and enables it again only if the passed types contain the matching value. It also
        /// binds edit, cancel, save, overlap edit, overview, search and Enter, and builds the
        /// summary context menu from _commandCollection.
        /// </summary>
        private void HandleCommandBindings(List<IxriNo.DataWarehouse.Models.Enum.ArticleType> types)
        {
            // The group sidebar content is placed inside its expander button.
            this.ExpanderButtonArticleGroups.Content = this.ExpanderContentArticleGroups;
            CommandBinding CommandBindingNewRentalArticle = new CommandBinding(CommandNewRentalArticle, NewRentalArticleExecuted);
            this.CommandBindings.Add(CommandBindingNewRentalArticle);
            this.DropDownButtonNewArticle.NewRentalArticleButton.Command = this.CommandNewRentalArticle;
            this.DropDownButtonNewArticle.NewRentalArticleButton.IsEnabled = false;
            this._commandCollection.Add("CommandNewRentalArticle", CommandNewRentalArticle);

            foreach (var type in types)
            {
                if (type.Value == "RENTAL")
                {
                    this.DropDownButtonNewArticle.NewRentalArticleButton.IsEnabled = true;
                    break;
                }
            }

            #region CommandNewSellingArticle
            CommandBinding CommandBindingNewSellingArticle = new CommandBinding(CommandNewSellingArticle, CommandNewSellingArticleExecuted);
            this.CommandBindings.Add(CommandBindingNewSellingArticle);
            this.DropDownButtonNewArticle.NewSellingArticleButton.Command = this.CommandNewSellingArticle;
            this.DropDownButtonNewArticle.NewSellingArticleButton.IsEnabled = false;
            this._commandCollection.Add("CommandNewSellingArticle", CommandNewSellingArticle);

            foreach (var type in types)
            {
                if (type.Value == "SELLING")
                {
                    this.DropDownButtonNewArticle.NewSellingArticleButton.IsEnabled = true;
                    break;
                }
            }
            #endregion

            #region CommandNewCrewArticle
            CommandBinding CommandBindingNewCrewArticle = new CommandBinding(CommandNewCrewArticle, CommandNewCrewArticleExecuted);
            this.CommandBindings.Add(CommandBindingNewCrewArticle);
            this.DropDownButtonNewArticle.NewCrewArticleButton.Command = this.CommandNewCrewArticle;
            this.DropDownButtonNewArticle.NewCrewArticleButton.IsEnabled = false;
            this._commandCollection.Add("CommandNewCrewArticle", CommandNewCrewArticle);

            foreach (var type in types)
            {
                if (type.Value == "CREW")
                {
                    this.DropDownButtonNewArticle.NewCrewArticleButton.IsEnabled = true;
                    break;
                }
            }
            #endregion

            #region CommandNewTransportArticle
            CommandBinding CommandBindingNewTransportArticle = new CommandBinding(CommandNewTransportArticle, CommandNewTransportArticleExecuted);
            this.CommandBindings.Add(CommandBindingNewTransportArticle);
            this.DropDownButtonNewArticle.NewTransportArticleButton.Command = this.CommandNewTransportArticle;
            this.DropDownButtonNewArticle.NewTransportArticleButton.IsEnabled = false;
            this._commandCollection.Add("CommandNewTransportArticle", CommandNewTransportArticle);

            foreach (var type in types)
            {
                if (type.Value == "TRANSPORT")
                {
                    this.DropDownButtonNewArticle.NewTransportArticleButton.IsEnabled = true;
                    break;
                }
            }
            #endregion

            #region CommandNewConsumableArticle
            CommandBinding CommandBindingNewConsumableArticle = new CommandBinding(CommandNewConsumableArticle, CommandNewConsumableArticleExecuted);
            this.CommandBindings.Add(CommandBindingNewConsumableArticle);
            this.DropDownButtonNewArticle.NewConsumableArticleButton.Command = this.CommandNewConsumableArticle;
            this.DropDownButtonNewArticle.NewConsumableArticleButton.IsEnabled = false;
            this._commandCollection.Add("CommandNewConsumableArticle", CommandNewConsumableArticle);

            foreach (var type in types)
            {
                if (type.Value == "CONSUMABLE")
                {
                    this.DropDownButtonNewArticle.NewConsumableArticleButton.IsEnabled = true;
                    break;
                }
            }
            #endregion

            #region CommandNewStocklessArticle
            CommandBinding CommandBindingNewStocklessArticle = new CommandBinding(CommandNewStocklessArticle, CommandNewStocklessArticleExecuted);
            this.CommandBindings.Add(CommandBindingNewStocklessArticle);
            this.DropDownButtonNewArticle.NewStocklessArticleButton.Command = this.CommandNewStocklessArticle;
            this.DropDownButtonNewArticle.NewStocklessArticleButton.IsEnabled = false;
            this._commandCollection.Add("CommandNewStocklessArticle", CommandNewStocklessArticle);

            foreach (var type in types)
            {
                if (type.Value == "STOCKLESS")
                {
                    this.DropDownButtonNewArticle.NewStocklessArticleButton.IsEnabled = true;
                    break;
                }
            }
            #endregion

            #region CommandNewServiceArticle
            CommandBinding CommandBindingNewServiceArticle = new CommandBinding(CommandNewServiceArticle, CommandNewServiceArticleExecuted);
            this.CommandBindings.Add(CommandBindingNewServiceArticle);
            this.DropDownButtonNewArticle.NewServiceArticleButton.Command = this.CommandNewServiceArticle;
            this.DropDownButtonNewArticle.NewServiceArticleButton.IsEnabled = false;
            this._commandCollection.Add("CommandNewServiceArticle", CommandNewServiceArticle);

            foreach (var type in types)
            {
                if (type.Value == "SERVICE")
                {
                    this.DropDownButtonNewArticle.NewServiceArticleButton.IsEnabled = true;
                    break;
                }
            }
            #endregion

            #region CommandNewFacilitiesArticle
            // Facilities articles cannot be created from this dialog, so their button is hidden.
            this.DropDownButtonNewArticle.NewFacilitiesArticleButton.Visibility = Visibility.Collapsed;
            #endregion

            CommandBinding CommandBindingEdit = new CommandBinding(CommandEdit, EditExecuted);
            this.CommandBindings.Add(CommandBindingEdit);
            this.ButtonEdit.Command = this.CommandEdit;
            this._commandCollection.Add("Edit", CommandEdit);

            #region CommandCancel
            CommandBinding CommandBindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(CommandBindingCancel);
            this.CancelButton.Command = CommandCancel;
            #endregion

            #region CommandSave
            CommandBinding CommandBindingSave = new CommandBinding(CommandSave, SaveButton_Click);
            this.CommandBindings.Add(CommandBindingSave);
            this.SaveButton.Command = CommandSave;

            // Ctrl+S and Ctrl+Return both save.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            #endregion

            #region CommandEditOverlappingProcess
            CommandBinding CommandBindingEditOverlappingProcess = new CommandBinding(CommandEditOverlappingProcess, CommandEditOverlappingProcess_Executed);
            this.CommandBindings.Add(CommandBindingEditOverlappingProcess);
            this.ButtonEditOverlappingProcess.Command = CommandEditOverlappingProcess;
            #endregion

            #region CommandOpenProcessOrArticleOverview
            CommandBinding CommandBindingProcessOverview = new CommandBinding(CommandProcessOverview, CommandProcessOverview_Executed);
            this.CommandBindings.Add(CommandBindingProcessOverview);
            this.ButtonArticleProcessOverview.Command = CommandProcessOverview;
            #endregion

            #region CommandSearch
            CommandBinding CommandBindingCommandSearch = new CommandBinding(CommandSearch, CommandSearch_Executed);
            this.CommandBindings.Add(CommandBindingCommandSearch);
            Auxiliaries.AddKeyGesture(this, Key.F, ModifierKeys.Control, CommandSearch);
            #endregion

            #region CommandEnter
            CommandBinding CommandBindingCommandEnter = new CommandBinding(CommandEnter, CommandEnter_Executed);
            this.CommandBindings.Add(CommandBindingCommandEnter);
            // Enter and Tab are bound at window level; CommandEnter_Executed acts on them only
            // while the search box has focus.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.None, CommandEnter);
            Auxiliaries.AddKeyGesture(this, Key.Tab, ModifierKeys.None, CommandEnter);

            // Escape runs the cancel command, which closes through Window_Closing.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            #endregion

            // The context menu is built from the registered commands and kept in _contextMenus so
            // it can be cleaned up on close.
            ArticleContextMenu contextMenus = new ArticleContextMenu(_dataCollection, _commandCollection);
            ContextMenu contextMenu = contextMenus.GetContextDisposalHandler(this);
            this._contextMenus.Add(contextMenu);

            this.DataGridArticleSummary.ContextMenu = (contextMenu);
        }

        /// <summary>
        /// Event handler for NewRental routed command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewRentalArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The command is also registered in _commandCollection, which the context menu
                // receives, so the type gate is checked here again instead of relying on the
                // button alone.
                if (this.DropDownButtonNewArticle.NewRentalArticleButton.IsEnabled)
                {
                    // A summary handler for an empty new ArticleSummary; any info message it
                    // leaves is translated and shown, and the list is refreshed only if it saved.
                    ArticleSummaryHandler articleRentalSummaryHandler = (ArticleSummaryHandler)ArticleUserControl.GetArticleSummaryHandler(_dataCollection, new ArticleSummary());
                    articleRentalSummaryHandler.ShowDialog();

                    if (!string.IsNullOrEmpty(articleRentalSummaryHandler.InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(articleRentalSummaryHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (articleRentalSummaryHandler.Saved)
                    {
                        UpdateArticleSummaries();
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void CommandNewSellingArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DropDownButtonNewArticle.NewSellingArticleButton.IsEnabled)
                {
                    // Selling and consumable articles both use the selling multi handler, told
                    // apart only by the article type passed in.
                    ArticleSellingFullMultiHandler articleSummaryHandler = ArticleUserControl.OpenNewSellingArticleFullMultiHandler(this, _dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType("SELLING", false));

                    if (!string.IsNullOrEmpty(articleSummaryHandler.InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(articleSummaryHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (articleSummaryHandler.Saved)
                    {
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void CommandNewCrewArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DropDownButtonNewArticle.NewCrewArticleButton.IsEnabled)
                {
                    ArticleCrewSummaryHandler articleSummaryHandler = ArticleUserControl.OpenNewCrewArticleSummaryHandler(this, _dataCollection);

                    if (!string.IsNullOrEmpty(articleSummaryHandler.InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(articleSummaryHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (articleSummaryHandler.Saved)
                    {
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void CommandNewTransportArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DropDownButtonNewArticle.NewTransportArticleButton.IsEnabled)
                {
                    ArticleTransportSummaryHandler articleSummaryHandler = ArticleUserControl.OpenNewTransportArticleFullHandler(this, _dataCollection);

                    if (!string.IsNullOrEmpty(articleSummaryHandler.InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(articleSummaryHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (articleSummaryHandler.Saved)
                    {
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void CommandNewConsumableArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DropDownButtonNewArticle.NewConsumableArticleButton.IsEnabled)
                {
                    ArticleSellingFullMultiHandler articleSummaryHandler = ArticleUserControl.OpenNewSellingArticleFullMultiHandler(this, _dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType("CONSUMABLE", false));

                    if (!string.IsNullOrEmpty(articleSummaryHandler.InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(articleSummaryHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (articleSummaryHandler.Saved)
                    {
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void CommandNewStocklessArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DropDownButtonNewArticle.NewStocklessArticleButton.IsEnabled)
                {
                    ArticleStocklessSummaryHandler articleSummaryHandler = ArticleUserControl.OpenNewStocklessArticleSingleHandler(this, _dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType("STOCKLESS", false));

                    if (!string.IsNullOrEmpty(articleSummaryHandler.InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(articleSummaryHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (articleSummaryHandler.Saved)
                    {
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void CommandNewServiceArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DropDownButtonNewArticle.NewServiceArticleButton.IsEnabled)
                {
                    ArticleServiceInstanceHandler articleSummaryHandler = ArticleUserControl.OpenNewServiceArticleSingleHandler(this, _dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType("SERVICE", false));

                    if (!string.IsNullOrEmpty(articleSummaryHandler.InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(articleSummaryHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (articleSummaryHandler.Saved)
                    {
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Opens the matching handler for the selected summary. After a save the list is filtered
        /// again, narrowed to the pinned summary when there is one.
        /// </summary>
        private void EditExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridArticleSummary.SelectedItem != null)
                {
                    ArticleSummary summary = (ArticleSummary)this.DataGridArticleSummary.SelectedItem;

                    Window window = ArticleUserControl.GetArticleSummaryHandler(_dataCollection, summary);
                    window.Owner = this;
                    window.ShowDialog();
                    if (((INotificationWindow)window).Saved)
                    {
                        if (this._selectedSummary != null)
                        {
                            this.FilterArticleSummary(_selectedSummary);
                        }
                        else
                        {
                            this.FilterArticleSummary();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }
        #endregion
  #endregion

        #region Propertychangendhandler

        /// <summary>
        /// Raised only by the EnableAutoDispo setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }
}
