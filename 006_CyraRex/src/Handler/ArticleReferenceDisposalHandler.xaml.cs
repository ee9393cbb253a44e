/*
 * Shows a dialog for choosing quantities of reference (target) articles linked to one source
 * article, and turns the chosen references into positions. The constructor stores the process
 * context and wraps the references, ordered by DisplayOrder, in selection helpers. It then
 * translates, fills and binds the form and runs a first filter pass. The type, group and trade
 * filters only narrow which helpers the grid shows; Save always reads the full helper list, so
 * quantities typed before re-filtering still count. On closing, the user may be asked to save, the
 * data collection's article summaries are cleared, and the target summaries are reset. The caller
 * reads Saved and Positions afterwards.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static IxriNo.Visuals.Resources.SplashScreenFactory;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ArticleReferenceDisposalHandler.xaml
    /// </summary>
    public partial class ArticleReferenceDisposalHandler : Window
    {
        private DataCollection _dataCollection;
        private ProcessType _processType;
        private ArticleSummary _sourceArticleSummary;
        private List<WorkingDay> _workingDays;
        private PositionDayFactorType _dayFactorType;
        /// <summary>
        /// Day factor passed through unchanged to position creation, together with _dayFactorType.
        /// </summary>
        private decimal _overwrittenDayFactor;
        private Tax _tax;
        private CostCenter _costCenter;
        private CostCenter _counterCostCenter;
        private Warehouse _sourceWarehouse;
        private PriceGroup _priceGroup;
        private PricePresentation _pricePresentation;
        private DateTime? _date;
        private Person _person;
        private Client _client;
        private Currency _currency;
        private decimal _currencyExchangeFactor;
        private Dictionary<ArticleType, decimal> _discounts;
        /// <summary>
        /// Source article count; it is shown in the amount box and passed to position creation as
        /// the count the references are generated for.
        /// </summary>
        private int _sourceArticleSummaryCount;
        private DateTime? _plannedInstallationDate;
        private PositionSubGroup _positionSubGroup;
        private decimal? _defaultDiscountForFlatRates;
        private BillingType _billingType;

        /// <summary>
        /// Becomes true only after Save returns true, either from the save button or from answering
        /// Yes in Window_Closing; a plain cancel leaves it false.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// Starts as an empty list in the constructor and is replaced only when Save finds at least
        /// one reference with a quantity above zero, so it can be empty even when Saved is true.
        /// </summary>
        public List<Position> Positions { get; set; }

        /// <summary>
        /// The command fields are bound to their buttons, handlers and key gestures in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandEditSourceArticle = new RoutedCommand();
        public RoutedCommand CommandEditTargetArticle = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();


        /// <summary>
        /// Full set of wrapped references, built once in the constructor; FilterReferences shows
        /// subsets of it and Save reads all of it.
        /// </summary>
        private List<SelectionHelper<ArticleReference>> _referenceSelectionHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleReferenceDisposalHandler"/> class.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        public ArticleReferenceDisposalHandler(DataCollection dataCollection,
            ProcessType processType,
            ArticleSummary sourceArticleSummary,
            int sourceArticleSummaryCount,
            List<ArticleReference> articleReferences,
            List<WorkingDay> workingDay,
            PositionDayFactorType dayFactorType,
            decimal overwrittenDayFactor,
            Tax tax,
            PriceGroup priceGroup,
            PricePresentation pricePresentation,
            DateTime? date,
            Person person,
            Client client,
            Currency currency,
            decimal currencyExchangeFactor,
            Dictionary<ArticleType, decimal> discounts,
            DateTime? plannedInstallationDate,
            CostCenter costCenter,
            CostCenter counterCostCenter,
            Warehouse sourceWarehouse,
            PositionSubGroup positionSubGroup,
            decimal? defaultDiscountForFlatRates,
            BillingType billingType)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _processType = processType;
            _sourceArticleSummary = sourceArticleSummary;
            // Ordering happens once here; FilterReferences selects with Where, which keeps this
            // DisplayOrder sequence in the grid. Each reference's DefaultAmount is passed in as
            // the selector when the helper list is created.
            _referenceSelectionHelper = articleReferences.OrderBy(ar => ar.DisplayOrder).CreateSelectableObjectList(r => r.DefaultAmount);
            _workingDays = workingDay;
            _dayFactorType = dayFactorType;
            _overwrittenDayFactor = overwrittenDayFactor;
            _tax = tax;
            _costCenter = costCenter;
            _counterCostCenter = counterCostCenter;
            _priceGroup = priceGroup;
            _pricePresentation = pricePresentation;
            _date = date;
            _person = person;
            _client = client;
            _currency = currency;
            _currencyExchangeFactor = currencyExchangeFactor;
            _discounts = discounts;
            _sourceArticleSummaryCount = sourceArticleSummaryCount;
            _plannedInstallationDate = plannedInstallationDate;
            _positionSubGroup = positionSubGroup;
            _defaultDiscountForFlatRates = defaultDiscountForFlatRates;
            _billingType = billingType;
            _sourceWarehouse = sourceWarehouse;

            // Initialized so a caller reading Positions after a cancelled dialog gets an empty
            // list rather than null.
            Positions = new List<Position>();

            // Culture and labels are set first; AugmentForm then fills the filter combo boxes that
            // FilterReferences reads, and the grid columns must exist before the first filter pass
            // puts rows into the grid.
            TranslateControls();

            AugmentForm();

            HandleCommandBindings();

            InitializeDataGridColumns();

            // The first pass runs with no filter selected, so it lists references across all
            // article types for the process type.
            FilterReferences();
        }

        /// <summary>
        /// Nimmt Einfluss auf die Formular-Register
        /// </summary>
        private void AugmentForm()
        {
            // The count is shown even when no source summary was passed.
            TextBoxSourceArticleAmount.Content = _sourceArticleSummaryCount;
            if (_sourceArticleSummary == null)
            {
                TextBoxSourceArticle.Content = string.Empty;
                TextBoxSourceArticleUnit.Content = string.Empty;
            }
            else
            {
                TextBoxSourceArticle.Content = _sourceArticleSummary.Name;
                // When the summary has no unit, the unit label keeps whatever content the XAML
                // gave it.
                if (_sourceArticleSummary != null && _sourceArticleSummary.Unit != null)
                {
                    TextBoxSourceArticleUnit.Content = _sourceArticleSummary.Unit.ShortName;
                }
            }

            // This is the same type list that FilterReferences falls back on when no type is
            // selected.
            ComboBoxFilterType.ItemsSource = ArticleType.GetArticleTypesForProcessType(_processType);
            // The group filter stays disabled until a type is picked, because its items depend on
            // the chosen type.
            ComboBoxFilterGroup.IsEnabled = false;
            ComboBoxFilterTrade.ItemsSource = _dataCollection.Trades.OrderBy(t => t.Name).ToList();

            // Only rental processes initialize the employment control. Its date range runs from
            // the earliest to the latest working day; an empty list yields null dates through
            // FirstOrDefault()?.Date.
            if (_processType == ProcessType.RentalProcess)
            {
                ArticleSummaryEmploymentUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), "", 0);
                ArticleSummaryEmploymentUserControl.DatePickerStart.SelectedDate = _workingDays.OrderBy(wd => wd.Date).FirstOrDefault()?.Date;
                ArticleSummaryEmploymentUserControl.DatePickerEnd.SelectedDate = _workingDays.OrderByDescending(wd => wd.Date).FirstOrDefault()?.Date;
            }
            else
            {
                // For other processes the control is hidden, and row 5 is set to Auto so the
                // hidden row takes no space. DataGrid_SelectionChanged resizes the same row index.
                ArticleSummaryEmploymentUserControl.Visibility = Visibility.Collapsed;
                GridLengthConverter gridLengthConverter = TypeDescriptor.GetConverter(typeof(GridLength)) as GridLengthConverter;
                MainGrid.RowDefinitions[5].Height = (GridLength)gridLengthConverter.ConvertFromString("Auto");
            }
        }

        /// <summary>
        /// Setzt alle Artikelübersichten im Liefervorschlag in ihr Ausgangsstadium zurück.
        /// </summary>
        private void ResetTargetArticleSummaries()
        {
            // Helpers without a target summary are skipped. For the others, the notice is cleared
            // and IsCharged is set back to true.
            _referenceSelectionHelper?.ForEach(r =>
            {
                if (r.Content.TargetArticleSummary != null)
                {
                    r.Content.TargetArticleSummary.ReferenceNotice = string.Empty;
                    r.Content.TargetArticleSummary.IsCharged = true;
                }
            });
        }

        /// <summary>
        /// Übersetzt alle Steuerelemente 
        /// </summary>
        private void TranslateControls()
        {
            // The culture is initialized before the translator instance is fetched, so lookups use
            // the data collection's culture.
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(LabelSourceArticle, "FormSourceArticle");
            translator.TranslateToolTipOfButton(ButtonEditSourceArticle, "ToolTipButtonEditSourceArticle");
            translator.TranslateLabel(LabelSourceArticleAmount, "FormSourceArticleAmount");
            translator.TranslateWindow(this, "TitleArticleReferenceDisposalHandler");
            translator.TranslateLabel(NoDataLabel, "NoDataFound");

            translator.TranslateButton(ButtonEditTargetArticle, "ButtonEdit");
            translator.TranslateToolTipOfButton(ButtonEditTargetArticle, "ToolTipButtonEditTargetArticle");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Handhabt die Tastenkombinationen.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Source editing checks user rights only. Target editing additionally requires exactly
            // one selected grid row.
            CommandBinding commandBindingEditSourceArticle = new CommandBinding(CommandEditSourceArticle, CommandEditSourceArticle_Executed, CanEditSourceArticle);
            CommandBindings.Add(commandBindingEditSourceArticle);
            ButtonEditSourceArticle.Command = CommandEditSourceArticle;

            CommandBinding commandBindingEditTargetBArticle = new CommandBinding(CommandEditTargetArticle, CommandEditTargetArticle_Executed, CanEditTargetArticle);
            CommandBindings.Add(commandBindingEditTargetBArticle);
            ButtonEditTargetArticle.Command = CommandEditTargetArticle;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;
            // Escape runs the cancel command, which closes the window and therefore still passes
            // through Window_Closing.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            CommandBinding commandBindingSave = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;
            // Both Ctrl+S and Ctrl+Return run the same save command as the button.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
        }

        /// <summary>
        /// Prüft, ob der Quell-Bedarfs- oder Artikeltyp bearbeitet werden kann.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanEditSourceArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled when the current user's combined rights bit mask grants EDIT
            // on ARTICLE in the configuration.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        /// <summary>
        /// Prüft, ob der Ziel-Bedarfs- oder Artikeltyp bearbeitet werden kann.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanEditTargetArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command needs exactly one selected grid row, because the target is read from
            // DataGrid.SelectedItem. It also needs the same ARTICLE/EDIT right as source editing.
            e.CanExecute = DataGrid.SelectedItems.Count ==  1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        /// <summary>
        /// Initialisiert die Definition der Datatable-Felder.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            // Columns are cleared first so they don't pile up if this runs again. The layout comes
            // from the configuration's ArticleSummaryReferenceCheckoutColumns.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(
                DataGrid,
                _dataCollection.Configuration.ArticleSummaryReferenceCheckoutColumns,
                true);

            // Adds the shared grid key handler from DataGridFactory to this grid.
            DataGrid.PreviewKeyDown += DataGridFactory.Grid_PreviewKeyDown;
        }

        /// <summary>
        /// Zeigt den Bedarfsartikel mit den Informationen der Disposition an.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CommandEditSourceArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a source summary the command does nothing.
                if (_sourceArticleSummary != null)
                {
                    // The finally block makes sure the splash screen is stopped even if the
                    // translation lookup throws. The splash is stopped before the article window
                    // is built.
                    try
                    {
                        ShowSplashScreen(SplashScreenType.OperationRunning);
                        SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    }
                    finally
                    {
                        StopSplashScreen(false);
                    }
                    // The article window is opened modally with this dialog as owner, so it stays
                    // above the dialog and blocks it until closed.
                    Window sourceArticleSummaryHandler = ArticleUserControl.GetArticleSummaryHandler(_dataCollection, _sourceArticleSummary);
                    sourceArticleSummaryHandler.Owner = this;
                    sourceArticleSummaryHandler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the dialog stays open.
                ex.Log();
            }
        }

        /// <summary>
        /// Zeigt den Ziel-Artikel mit den Informationen an.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CommandEditTargetArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Grid rows are selection helpers; the target is their reference's
                // TargetArticleSummary. With no selection, or no target, the value is null and
                // nothing opens.
                ArticleSummary targetArticleSummary = (DataGrid.SelectedItem as SelectionHelper<ArticleReference>)?.Content?.TargetArticleSummary;
                if (targetArticleSummary != null)
                {
                    try
                    {
                        ShowSplashScreen(SplashScreenType.OperationRunning);
                        SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    }
                    finally
                    {
                        StopSplashScreen(false);
                    }
                    Window targetArticleSummaryHandler = ArticleUserControl.GetArticleSummaryHandler(_dataCollection, targetArticleSummary);
                    targetArticleSummaryHandler.Owner = this;
                    targetArticleSummaryHandler.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Setzt im Dialogfenster in der Auswahl der Artikelgruppen anhand der ausgewählten Stammdatengruppe die bereit mögliche Artikelgruppen aus.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void ComboBoxFilterGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The group list is rebuilt from the type combo box. When a type is selected, the
                // group combo is refilled with that type's base article groups, and the grid is
                // filtered again.
                if (ComboBoxFilterType.SelectedItem != null)
                {
                    ArticleType articleType = (ArticleType)ComboBoxFilterType.SelectedItem;

                    // ItemsSource is cleared before Items.Clear because WPF throws on Items.Clear
                    // while an ItemsSource is set.
                    ComboBoxFilterGroup.ItemsSource = null;
                    ComboBoxFilterGroup.Items.Clear();
                    BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(ComboBoxFilterGroup, BaseArticleGroupController.GetBaseArticleGroupsForType(articleType, ArticleGroup.AllGroups).ToList(), true, true);
                    ComboBoxFilterGroup.IsEnabled = true;
                    // The grid is re-filtered explicitly, because refilling the group combo does
                    // not by itself update the grid.
                    ComboBoxFilterSelectionChanged(sender, e);
                    return;
                }
                // With no type selected, the group list is emptied and left enabled, and no
                // re-filter runs on this path.
                ComboBoxFilterGroup.ItemsSource = null;
                ComboBoxFilterGroup.Items.Clear();
                ComboBoxFilterGroup.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Failures are logged so a bad group list does not close the dialog.
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Setzt im Dialogfenster im DataGrid die Artikel anhand der ausgewählen Artikelgruppe aus.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void ComboBoxFilterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Every filter combo change leads to a full re-query through FilterReferences.
                FilterReferences();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Setzt im Dialogfenster die Auswahl zurück.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void ButtonResetFilter(object sender, RoutedEventArgs e)
        {
            try
            {
                // All three filters are cleared and the group combo is disabled again, matching
                // its state after AugmentForm, before one final re-filter.
                ComboBoxFilterType.SelectedItem = null;
                ComboBoxFilterGroup.SelectedItem = null;
                ComboBoxFilterGroup.IsEnabled = false;
                ComboBoxFilterTrade.SelectedItem = null;

                FilterReferences();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Filtert die Referenzen anhand der Filtereinstellungen.
        /// </summary>
        private void FilterReferences()
        {
            // The group filter applies only when the selected group entry is a ComboBoxItem with a
            // DataContext. That DataContext's string form is used as the hashcode to look the
            // group up; otherwise group stays null.
            ArticleGroup group = null;
            if (ComboBoxFilterGroup.SelectedItem != null && ComboBoxFilterGroup.SelectedItem.GetType() == typeof(ComboBoxItem))
            {
                ComboBoxItem comboBoxItem = (ComboBoxItem)ComboBoxFilterGroup.SelectedItem;
                if (comboBoxItem.DataContext != null)
                {
                    string hashcode = comboBoxItem.DataContext.ToString();
                    group = _dataCollection.GetArticleGroup(hashcode);
                }
            }

            List<ArticleType> types = new List<ArticleType>();

            // A selected type narrows the query to that type. Without one, all types for the
            // process type are used, as listed in AugmentForm.
            ArticleType singleArticleType = ComboBoxFilterType.SelectedItem as ArticleType;
            if (singleArticleType != null)
            {
                types.Add(singleArticleType);
            }
            else
            {
                types.AddRange(ArticleType.GetArticleTypesForProcessType(_processType));
            }

            // The query runs against the data collection with the group, types and selected trade;
            // the other criteria are passed as null or false.
            List<ArticleSummary> summaries =
                (ArticleSummarySqlFilter.Filter(
                    _dataCollection,
                    null,
                    group,
                    null,
                    types,
                    null,
                    null,
                    null,
                    false,
                    (Trade)ComboBoxFilterTrade.SelectedItem,
                    null));

            // A helper is kept when any returned summary shares its target's Hashcode. Matching
            // goes through every summary for each helper, and the result keeps the helpers'
            // DisplayOrder sequence.
            List<SelectionHelper<ArticleReference>> list = _referenceSelectionHelper
                .Where(r => summaries.Any(s => s.Hashcode == r.Content.TargetArticleSummary?.Hashcode))
                .ToList();

            DataGrid.ItemsSource = list;
            // Refresh makes the grid re-read its items so the rows are redrawn from the new list.
            DataGrid.Items.Refresh();

            // The condition counts the query's summaries, not the filtered list. Setting
            // SelectedIndex raises DataGrid_SelectionChanged, which focuses the amount box and
            // updates the employment panel.
            if (summaries.Count > 0)
            {
                DataGrid.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Generiert die Vorschläge.
        /// </summary>
        /// <returns></returns>
        private bool Save()
        {
            // Only helpers with a quantity above zero become positions. The check runs over the
            // full helper list, not just the rows the current filter shows.
            var references = _referenceSelectionHelper
                .Where(r => r.SelectedQuantity > 0)
                .ToList();
            if (references != null && references.Count > 0)
            {
                // ChargedAmount is written for every helper with a target summary, not only the
                // chosen ones, so unchosen targets get 0. Example: quantities 2, 0 and 3 give
                // charged amounts 2, 0 and 3, and two references are passed on.
                _referenceSelectionHelper
                    .Where(sh => sh.Content.TargetArticleSummary != null).ToList()
                    .ForEach(r => {
                        r.Content.TargetArticleSummary.ChargedAmount = r.SelectedQuantity;
                    });

                // The stored context is passed through unchanged. The rental scale is looked up
                // from _person.RentalScaleHashcode, so _person must be non-null whenever a
                // reference has been chosen.
                Positions = ProcessController.CreatePositionsForReferenceArticles(
                    _dataCollection,
                    _processType,
                    _sourceArticleSummaryCount,
                    references.Select(h => h.Content).ToList(),
                    true,
                    _workingDays,
                    _dayFactorType,
                    _overwrittenDayFactor,
                    _tax,
                    _priceGroup,
                    _pricePresentation,
                    _date,
                    _person,
                    _client,
                    _currency,
                    _currencyExchangeFactor,
                    _discounts,
                    _plannedInstallationDate,
                    _costCenter,
                    _counterCostCenter,
                    _sourceWarehouse,
                    _positionSubGroup,
                    _defaultDiscountForFlatRates,
                    _billingType,
                    _dataCollection.GetRentalScale(_person.RentalScaleHashcode));
            }
            // Returns true in every path, including when nothing was chosen, in which case
            // Positions is left as it was.
            return true;
        }

        /// <summary>
        /// Finds the grid index of the selected item by linear search, asks that row for a TextBox
        /// child with a null name argument, then focuses it and selects its whole text so typing
        /// replaces the amount.
        /// </summary>
        private void FocusAmountTextBoxForSelectedSummaryItem()
        {
            TextBox tb = null;
            for (int i = 0; i < DataGrid.Items.Count; i++)
            {
                if (DataGrid.Items[i] == DataGrid.SelectedItem)
                {
                    tb = DataGrid.GetRow(i).FindChild<TextBox>(null);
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
        /// Each selection change first moves focus into the row's amount box, then decides whether
        /// the employment panel is shown.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                FocusAmountTextBoxForSelectedSummaryItem();

                // The panel is shown only for rental or service processes, and only for a selected
                // target that is neither consumable nor stockless and whose CountNotBroken is
                // below int.MaxValue.
                if (_processType == ProcessType.RentalProcess || _processType == ProcessType.ServiceProcess)
                {
                    ArticleSummary selectedSummary = (DataGrid.SelectedItem as SelectionHelper<ArticleReference>)?.Content?.TargetArticleSummary;
                    if (selectedSummary != null && selectedSummary.ArticleType != ArticleType.Consumable &&
                        selectedSummary.ArticleType != ArticleType.Stockless &&
                        selectedSummary.CountNotBroken < int.MaxValue)
                    {
                        ArticleSummaryEmploymentUserControl.Visibility = Visibility.Visible;
                        GridLengthConverter gridLengthConverter = TypeDescriptor.GetConverter(typeof(GridLength)) as GridLengthConverter;
                        MainGrid.RowDefinitions[5].Height = (GridLength)gridLengthConverter.ConvertFromString("*");
                        // The count passed to the panel is CountNotBroken plus 10, capped at 100.
                        // Example: 35 gives 45, and 95 gives 100.
                        decimal countNotUsed = Math.Min(selectedSummary.CountNotBroken + 10, 100);
                        ArticleSummaryEmploymentUserControl.DisplayData(_dataCollection, selectedSummary, countNotUsed, true, false);
                        return;
                    }
                }

                // In every other case the panel is collapsed and row 5 goes back to Auto, matching
                // AugmentForm's non-rental layout.
                ArticleSummaryEmploymentUserControl.Visibility = Visibility.Collapsed;
                GridLengthConverter gridLengthConverter2 = TypeDescriptor.GetConverter(typeof(GridLength)) as GridLengthConverter;
                MainGrid.RowDefinitions[5].Height = (GridLength)gridLengthConverter2.ConvertFromString("Auto");
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Generiert die Vorschläge.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Saved is set before Close, so Window_Closing skips the save question. If Save
            // throws, the error is logged and the window stays open.
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Bricht den Dialog ohne Generierung ab.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing goes through Window_Closing, which may still ask whether to save before
                // the window closes.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Setzt den Standard beim Öffnen des Dialogfensters.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any running splash screen before the dialog activates itself and takes
                // focus.
                StopSplashScreen(true);
                Activate();

                // Focus goes to the TextBox named "TextBox" in the first grid row, with its text
                // selected, so an amount can be typed straight away.
                TextBox textBox = DataGrid.GetRow(0).FindChild<TextBox>("TextBox");
                if (textBox != null)
                {
                    textBox.Focus();
                    textBox.Select(0, textBox.Text.Length);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handhabt das Aktivieren des Parent-Windows beim Schließen.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // This runs after Window_Closing has already cleared the data collection's
                // summaries. Here the target summaries get their notice and IsCharged flag reset.
                ResetTargetArticleSummaries();

                // Handing focus back to the owner keeps the parent window in front after this
                // dialog disappears.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handhabt das Anfragen beim Schließen des Fensters.
        /// </summary>
        /// <param name="sender">Das auslösende Ereignis-Objekt</param>
        /// <param name="e">Enthält das Ereignisargument</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only when the save button is enabled, the current user of
                // DataCollection.CurrentInstance has ShowSaveQuestionOnClosing set, and nothing
                // has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(
                        this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"),
                        MessageBoxResult.None);

                    // Yes saves and lets the close continue, Cancel keeps the window open, and No
                    // closes without building positions.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }

                // Once closing is certain, every article summary in the data collection has
                // ChargedAmount and SelectedCount set to 0 and ArticlesSelected cleared. This runs
                // after any Save, so Positions has already been built from the chosen quantities.
                if (!e.Cancel)
                {
                    _dataCollection.ArticleSummaries.ForEach(s =>
                    {
                        s.ChargedAmount = 0;
                        s.SelectedCount = 0;
                        s.ArticlesSelected.Clear();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

    }
}
