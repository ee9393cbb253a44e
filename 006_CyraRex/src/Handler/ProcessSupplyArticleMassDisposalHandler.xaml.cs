/*
 * A WPF dialog where the user enters amounts for supplies of articles and, on save, turns the
 * supplies with a positive amount into positions exposed through Positions and Saved. One
 * constructor takes a supplier with article types and a process type, the other an article summary
 * with the variation fixed to Inquiry. Initialize hands the matching data to the embedded user
 * control, builds the grid with an editable amount column first and wires the keyboard commands.
 * Amounts are committed when their text box loses focus, which keeps SelectedSupplies current;
 * saving derives three flags from the variation and builds the positions, and the window size is
 * written back to configuration.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class ProcessSupplyArticleMassDisposalHandler : Window, IMassDisposalWindow
    {
        #region Constructor

        /// <summary>
        /// Supplier path: _summary stays null, so Initialize fills the user control from the
        /// supplier, process type and types; if supplier is null as well, neither branch in
        /// Initialize runs and the control is left uninitialized. Only this constructor sets the
        /// source warehouse and the price override.
        /// </summary>
        public ProcessSupplyArticleMassDisposalHandler(DataCollection dataCollection, ProcessType processType, ProcessVariation processVariation, Warehouse targetWarehouse, Person supplier, List<ArticleType> types, List<WorkingDay> workingDays, decimal amountMissing, CostCenter costCenter, CostCenter counterCostCenter, Warehouse sourceWarehouse, PositionSubGroup positionSubGroup, OrderOptions orderOptions = OrderOptions.Both, bool isDirectDelivery = false, bool? overwriteIncludePrices = null)
        {
            // Must run first because every later step, including Initialize, reaches into the user
            // control and grid that the XAML creates.
            InitializeComponent();

            this._dataCollection = dataCollection;
            this._processType = processType;
            this._variation = processVariation;
            this._targetWarehouse = targetWarehouse;
            this._supplier = supplier;
            this._workingDays = workingDays;
            this._types = types;
            this._orderOptions = orderOptions;
            this._amountMissing = amountMissing;
            this._isDirectDelivery = isDirectDelivery;
            this._costCenter = costCenter;
            this._counterCostCenter = counterCostCenter;
            this._sourceWarehouse = sourceWarehouse;
            this._positionSubGroup = positionSubGroup;
            this._overwriteIncludePrices = overwriteIncludePrices;

            // Runs after all fields are assigned, since it reads _supplier and _summary to pick
            // how the user control is filled.
            Initialize();
        }

        /// <summary>
        /// Summary path: the variation is fixed to Inquiry and _overwriteIncludePrices stays null,
        /// so SaveInternal takes its flags from the variation alone; supplier and source warehouse
        /// stay null and are passed on as such when positions are created.
        /// </summary>
        public ProcessSupplyArticleMassDisposalHandler(DataCollection dataCollection, Warehouse targetWarehouse, ArticleSummary summary, List<WorkingDay> workingDays, decimal amountMissing, CostCenter costCenter, CostCenter counterCostCenter, PositionSubGroup positionSubGroup, OrderOptions orderOptions = OrderOptions.Both, bool isDirectDelivery = false)
        {
            InitializeComponent();

            this._dataCollection = dataCollection;
            this._targetWarehouse = targetWarehouse;
            this._variation = ProcessVariation.Inquiry;
            this._summary = summary;
            this._workingDays = workingDays;
            this._orderOptions = orderOptions;
            this._amountMissing = amountMissing;
            this._isDirectDelivery = isDirectDelivery;
            this._costCenter = costCenter;
            this._counterCostCenter = counterCostCenter;
            this._positionSubGroup = positionSubGroup;

            Initialize();
        }

        #endregion Constructor

        #region Fields

        private DataCollection _dataCollection;

        /// <summary>
        /// Set to true only by SaveInternal once positions were built; the save and closing paths
        /// read it to decide whether the window may close.
        /// </summary>
        private bool _saved;

        private ProcessVariation _variation;

        private ProcessType _processType;

        private Warehouse _targetWarehouse;

        private Person _supplier;

        private ArticleSummary _summary;

        private List<ArticleType> _types;

        private List<WorkingDay> _workingDays;

        /// <summary>
        /// When it has a value, it replaces the changedPrices flag derived from the variation; null
        /// keeps the variation's value.
        /// </summary>
        private bool? _overwriteIncludePrices;

        private OrderOptions _orderOptions;

        private decimal _amountMissing;

        private bool _isDirectDelivery;

        private CostCenter _costCenter;

        private CostCenter _counterCostCenter;

        private Warehouse _sourceWarehouse;

        private PositionSubGroup _positionSubGroup;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Read-only view of _saved, also checked in Window_Closing so the close question is
        /// skipped after a successful save.
        /// </summary>
        public bool Saved { get { return _saved; } }

        /// <summary>
        /// Holds exactly the supplies whose committed amount is above zero; only these are turned
        /// into positions, and an empty list blocks saving with a validation message.
        /// </summary>
        public List<Supply> SelectedSupplies { get; set; }

        /// <summary>
        /// Stays null until SaveInternal succeeds.
        /// </summary>
        public List<Position> Positions { get; private set; }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Per-instance commands, bound to handlers and key gestures in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandEnter = new RoutedCommand();

        #endregion Commands

        #region Initialization

        /// <summary>
        /// The user control's Save and Cancel buttons get the same commands as the gestures, so a
        /// click and Ctrl+S, Ctrl+Return or Escape all run one handler each. Plain Return and Tab
        /// both go to CommandEnter, while Ctrl+Return saves.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cb1 = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(cb1);

            CommandBinding cb2 = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cb2);

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            ProcessSupplyArticleDisposalUserControl.SaveButton.Command = CommandSave;
            ProcessSupplyArticleDisposalUserControl.CancelButton.Command = CommandCancel;

            CommandBinding cb3 = new CommandBinding(CommandSearch, CommandSearch_Executed);
            CommandBindings.Add(cb3);

            Auxiliaries.AddKeyGesture(this, Key.F, ModifierKeys.Control, CommandSearch);

            CommandBinding cb4 = new CommandBinding(CommandEnter, CommandEnter_Executed);
            CommandBindings.Add(cb4);

            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.None, CommandEnter);
            Auxiliaries.AddKeyGesture(this, Key.Tab, ModifierKeys.None, CommandEnter);
        }

        /// <summary>
        /// SelectedSupplies is created before the user control is initialized, so the lost-focus
        /// handler always has a list to update. Grid columns and command bindings follow the
        /// control setup, because both reach into its grid and buttons.
        /// </summary>
        private void Initialize()
        {
            TranslateControls();

            ResetWindowHeight(_dataCollection);

            SelectedSupplies = new List<Supply>();

            if (_supplier != null && _summary == null)
            {
                ProcessSupplyArticleDisposalUserControl.Initialize(this, _dataCollection, _supplier, _processType, _types, _workingDays, this._orderOptions, _amountMissing);
            }
            else if (_supplier == null && _summary != null)
            {
                ProcessSupplyArticleDisposalUserControl.Initialize(this, _dataCollection, _summary, _workingDays, _orderOptions, _amountMissing);
            }

            InitializeDataGridColumns();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator.Instance(this._dataCollection).TranslateWindow(this, "TitleChooseArticleHandler");
        }

        /// <summary>
        /// A stored size is applied only when it is positive and within the window's min and max
        /// bounds. For example, a stored height of 0 (nothing saved yet) keeps the XAML height, and
        /// a stored 900 with MaxHeight 800 is ignored, so a bad value cannot push the window out of
        /// range.
        /// </summary>
        private void ResetWindowHeight(DataCollection dataCollection)
        {
            if (dataCollection.Configuration.MassSupplyWindowHeight > 0 && dataCollection.Configuration.MassSupplyWindowHeight >= this.MinHeight && dataCollection.Configuration.MassSupplyWindowHeight <= this.MaxHeight)
            {
                this.Height = dataCollection.Configuration.MassSupplyWindowHeight;
            }

            if (dataCollection.Configuration.MassSupplyWindowWidth > 0 && dataCollection.Configuration.MassSupplyWindowWidth >= this.MinWidth && dataCollection.Configuration.MassSupplyWindowWidth <= this.MaxWidth)
            {
                this.Width = dataCollection.Configuration.MassSupplyWindowWidth;
            }
        }

        /// <summary>
        /// Columns are cleared first so repeated calls do not duplicate them. The configured
        /// checkout columns are rendered next, and then the amount column is inserted at index 0 so
        /// it is leftmost. It binds to ChargedAmount and commits through
        /// TextBoxSummaryAmount_LostFocus_1.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            ProcessSupplyArticleDisposalUserControl.DataGridSupply.Columns.Clear();

            DataGridControls.RenderDataGridColumns(ProcessSupplyArticleDisposalUserControl.DataGridSupply, _dataCollection.Configuration.SupplyCheckoutColumns, true);

            ProcessSupplyArticleDisposalUserControl.DataGridSupply.Columns.Insert(0, IxriNo.Visuals.Controller.DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("TableColumnAmount"), "ChargedAmount", TextBoxSummaryAmount_LostFocus_1, null, TextBox_Loaded, null, null, null, "Hashcode"));
            ProcessSupplyArticleDisposalUserControl.DataGridSupply.PreviewKeyDown += DataGridFactory.Grid_PreviewKeyDown;
            ProcessSupplyArticleDisposalUserControl.DataGridSupply.SelectionChanged += DataGridArticleSummary_SelectionChanged;
        }

        /// <summary>
        /// Each amount text box gets positive-decimal validation as soon as it is created in a row.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationPositiveDecimal(sender as TextBox);
        }

        #endregion Initialization

        #region Events

        /// <summary>
        /// Choosing a row moves the keyboard straight into its amount box; failures are logged so a
        /// grid event cannot crash the dialog.
        /// </summary>
        private void DataGridArticleSummary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                FocusAmountTextBoxForSelectedSummaryItem();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Events

        #region Internal

        /// <summary>
        /// Commits an edited amount and keeps SelectedSupplies in step with it. Text without a Uid,
        /// non-numeric text or a negative number leaves the supply untouched.
        /// </summary>
        private void TextBoxSummaryAmount_LostFocus_1(object sender, EventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;

                if (textBox != null && !string.IsNullOrEmpty(textBox.Uid))
                {
                    decimal amount;
                    amount = default(decimal);
                    if (decimal.TryParse(textBox.Text, out amount) && amount >= 0)
                    {
                        // The amount is written to the supply of the row owning the text box, so a
                        // selection change before focus is lost does not redirect it.
                        var supply = textBox.DataContext as Supply;
                        if (supply != null)
                        {
                            supply.ChargedAmount = amount;
                            // Articles that do not allow decimal quantities are rounded with
                            // Math.Round's default to-even rule and the box is rewritten. For
                            // example, 2.5 becomes 2 and is shown as "2.00", while 3.5 becomes 4.
                            if (!supply.Summary.CanUseDecimalQuantities())
                            {
                                supply.ChargedAmount = Math.Round(supply.ChargedAmount);
                                textBox.Text = supply.ChargedAmount.ToString("N2");
                            }
                            // The Contains checks keep the list free of duplicates. A positive
                            // amount adds the supply once, and an amount of zero (including 0.4
                            // rounded down for whole-number articles) removes it.
                            if (supply.ChargedAmount > 0 && !SelectedSupplies.Contains(supply))
                            {
                                SelectedSupplies.Add(supply);
                            }
                            else if (supply.ChargedAmount <= 0 && SelectedSupplies.Contains(supply))
                            {
                                SelectedSupplies.Remove(supply);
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
        /// Return or Tab only acts while the search box has focus. It then selects the first row
        /// and focuses its amount box. The explicit focus call is needed because, when row 0 is
        /// already selected, setting SelectedIndex raises no SelectionChanged.
        /// </summary>
        private void CommandEnter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ProcessSupplyArticleDisposalUserControl.TextBoxFilterSearchMaterial.IsFocused)
                {
                    ProcessSupplyArticleDisposalUserControl.DataGridSupply.SelectedIndex = 0;
                    FocusAmountTextBoxForSelectedSummaryItem();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Scans the items linearly for the selected one and looks up the TextBox named "TextBox"
        /// inside that row. With no selection or no match, focus stays where it is.
        /// </summary>
        private void FocusAmountTextBoxForSelectedSummaryItem()
        {
            TextBox amountTextBox = null;
            for (var i = 0; i < ProcessSupplyArticleDisposalUserControl.DataGridSupply.Items.Count; i++)
            {
                if (ProcessSupplyArticleDisposalUserControl.DataGridSupply.Items[i] == ProcessSupplyArticleDisposalUserControl.DataGridSupply.SelectedItem)
                {
                    amountTextBox = (ProcessSupplyArticleDisposalUserControl.DataGridSupply.GetRow(i)).FindChild<TextBox>("TextBox");
                    break;
                }
            }
            if (amountTextBox != null)
            {
                amountTextBox.Focus();
                // The whole text is selected so typing replaces the previous amount instead of
                // appending to it.
                amountTextBox.Select(0, amountTextBox.Text.Length);
            }
        }

        #endregion Internal

        #region Commands Executed

        /// <summary>
        /// Ctrl+F jumps to the search box with its text selected, so the next keystrokes start a
        /// fresh filter.
        /// </summary>
        private void CommandSearch_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessSupplyArticleDisposalUserControl.TextBoxFilterSearchMaterial.Focus();
                ProcessSupplyArticleDisposalUserControl.TextBoxFilterSearchMaterial.Select(0, ProcessSupplyArticleDisposalUserControl.TextBoxFilterSearchMaterial.Text.Length);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The splash is shown before checking anything, so each path stops it. With no amounts
        /// entered, it is stopped before the validation popup so the popup is visible. If
        /// SaveInternal fails, _saved stays false and the window stays open.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                if (SelectedSupplies != null && SelectedSupplies.Count > 0)
                {
                    SaveInternal();
                    if (_saved)
                    {
                        Close();
                    }
                }
                else
                {
                    SplashScreenFactory.StopSplashScreen();
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseArticle"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion Commands Executed

        #region Helper

        /// <summary>
        /// Builds the positions and flags success; any exception is logged and leaves _saved false.
        /// </summary>
        private void SaveInternal()
        {
            try
            {
                if (_variation != null && SelectedSupplies != null)
                {
                    bool changedPrices = false;
                    bool chargedPrices = false;
                    bool deliveredAmounts = false;

                    // Maps the variation to the three flags. INQUIRY and RETURNDELIVERY set none,
                    // ORDER sets changed and charged prices, RECEIPTNOTE sets all three, and
                    // INCOMINGINVOICE sets only changed prices. Any other value leaves all three
                    // false.
                    if (_variation.Value == "INQUIRY")
                    {
                        changedPrices = false;
                        chargedPrices = false;
                        deliveredAmounts = false;
                    }
                    else if (_variation.Value == "ORDER")
                    {
                        changedPrices = true;
                        chargedPrices = true;
                        deliveredAmounts = false;
                    }
                    else if (_variation.Value == "RECEIPTNOTE")
                    {
                        changedPrices = true;
                        chargedPrices = true;
                        deliveredAmounts = true;
                    }
                    else if (_variation.Value == "RETURNDELIVERY")
                    {
                        changedPrices = false;
                        chargedPrices = false;
                        deliveredAmounts = false;
                    }
                    else if (_variation.Value == "INCOMINGINVOICE")
                    {
                        changedPrices = true;
                        chargedPrices = false;
                        deliveredAmounts = false;
                    }

                    if (_overwriteIncludePrices.HasValue)
                    {
                        changedPrices = _overwriteIncludePrices.Value;
                    }

                    var selectedSupplies = SelectedSupplies.CreateSelectableObjectList<Supply, Position>(s => s.ChargedAmount);

                    // _saved is set only after CreatePositionsFromSupplies returns without
                    // throwing, so a failed creation keeps the window open on both save paths.
                    Positions = ProcessController.CreatePositionsFromSupplies(_dataCollection, selectedSupplies, _workingDays, _sourceWarehouse, _targetWarehouse, null, _supplier, _costCenter, _counterCostCenter, _positionSubGroup, null, null, changedPrices, chargedPrices, deliveredAmounts, false, null, null, false);
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Stops the splash here too, because Window_Closing calls this method after
                // showing its own splash.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion Helper

        #region Window Events

        /// <summary>
        /// Stops any splash still shown from before the window opened and brings the dialog to the
        /// front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);

                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns activation to the owning window, if there is one, once the dialog is gone.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Every resize writes the current size into configuration, which ResetWindowHeight reads
        /// back when the next instance opens.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                _dataCollection.Configuration.MassSupplyWindowHeight = this.Height;
                _dataCollection.Configuration.MassSupplyWindowWidth = this.Width;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only asks when the current user's setting requests it and nothing was saved yet. Yes
        /// saves and allows closing only if the save succeeded, or shows the same validation
        /// message as Save and cancels when no amounts are entered. Cancel keeps the window open,
        /// and No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        // Shown before saving, because SaveInternal stops the splash in its
                        // finally block.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                        if (SelectedSupplies != null && SelectedSupplies.Count > 0)
                        {
                            SaveInternal();
                            if (this.Saved)
                            {
                                this.Close();
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else
                        {
                            SplashScreenFactory.StopSplashScreen();
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseArticle"));
                            e.Cancel = true;
                        }
                    }
                    else if (messageBoxResult == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Window Events
    }
}
