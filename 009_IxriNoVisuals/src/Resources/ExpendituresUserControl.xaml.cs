/*
 * Shows and edits the cost side of a process: totals and contribution margin, the expenditure
 * list, two commission partners with their calculated shares, and an alternative invoice
 * recipient. Initialize must run first, since it supplies the data collection and owner window and
 * wires columns, texts, commands and the context menu. Expenditure edits stay in a private copy of
 * the list, with deleted stored ones gathered in RemovedExpenditures; partner and recipient
 * choices stay in fields. The caller reads all of these back. Every change to an amount or to the
 * list redraws the totals through RenderTotals.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Costs tab of a process: turnover and costs with the resulting contribution margin, the
    /// process's expenditures (kept here until the process is saved), the two commission
    /// partners with the calculated commission shares, and the alternative invoice recipient.
    /// </summary>
    public partial class ExpendituresUserControl : UserControl
    {
        /// <summary>
        /// Null until Initialize runs; the command handlers and CalculateKickbacks read it.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// The working list the user edits; it is never the caller's list object, since the
        /// Expenditures setter copies it.
        /// </summary>
        private List<Expenditure> _expenditures = new List<Expenditure>();
        private Person _kickbackPartner;
        private Person _kickback2Partner;
        private Person _alternativeInvoiceRecipient;
        private decimal _turnover;
        private decimal _calculatedCosts;
        private decimal _orderedCosts;
        private decimal _costs;
        private Currency _currency;
        /// <summary>
        /// Maps command names to commands for the grid's context menu; it is filled in Initialize.
        /// </summary>
        private readonly Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNewExpenditure = new RoutedCommand();
        public RoutedCommand CommandEditExpenditure = new RoutedCommand();
        public RoutedCommand CommandDeleteExpenditure = new RoutedCommand();

        public ExpendituresUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Changed only by EnableReadOnlyForm; the expenditure commands read it in their CanExecute
        /// handlers.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>Opens the person choice for the partner and recipient fields.</summary>
        public IPersonChooseManager PersonChooseManager { get; set; }

        /// <summary>
        /// Null or empty for an unsaved process, in which case CalculateKickbacks does nothing.
        /// </summary>
        public string ProcessHashcode { get; set; }

        /// <summary>
        /// Each amount setter redraws all totals, so the margin follows every change at once.
        /// </summary>
        public decimal Turnover { get => _turnover; set { _turnover = value; RenderTotals(); } }
        public decimal CalculatedCosts { get => _calculatedCosts; set { _calculatedCosts = value; RenderTotals(); } }
        public decimal OrderedCosts { get => _orderedCosts; set { _orderedCosts = value; RenderTotals(); } }
        public decimal Costs { get => _costs; set { _costs = value; RenderTotals(); } }
        public Currency Currency { get => _currency; set { _currency = value; RenderTotals(); } }

        /// <summary>
        /// The expenditures shown; a copy of the given list, so removing one here does not change
        /// the process until it is saved.
        /// </summary>
        public List<Expenditure> Expenditures
        {
            get => _expenditures;
            set
            {
                // Null gives an empty list. Setting the list also forgets earlier removals, so a
                // caller must read RemovedExpenditures before assigning again.
                _expenditures = value != null ? value.ToList() : new List<Expenditure>();
                RemovedExpenditures.Clear();
                RenderExpenditures();
            }
        }

        /// <summary>
        /// Holds the stored expenditures the user deleted here; unsaved ones are dropped without an
        /// entry.
        /// </summary>
        public List<Expenditure> RemovedExpenditures { get; } = new List<Expenditure>();

        public List<ProcessKickbackProfitShareResult> ProcessKickbackProfitShareResults { get; set; }

        public Person SelectedKickbackPartner => _kickbackPartner;
        public Person SelectedKickback2Partner => _kickback2Partner;

        /// <summary>
        /// Setting it shows the recipient; a stored recipient copy that the user replaces or
        /// removes is kept in RemovedAlternativeInvoiceRecipient for the caller to delete.
        /// </summary>
        public Person AlternativeInvoiceRecipient
        {
            get => _alternativeInvoiceRecipient;
            set
            {
                // Setting the property directly records no removal; only the select and remove
                // buttons go through ChangeAlternativeInvoiceRecipient.
                _alternativeInvoiceRecipient = value;
                TextBoxAlternativeInvoiceRecipient.Text = value?.CompanyFirstnameLastname ?? string.Empty;
            }
        }

        public Person RemovedAlternativeInvoiceRecipient { get; set; }

        public void Initialize(DataCollection dataCollection, Window owner, ProcessType processType)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            // The data collection must be set before the columns, texts and bindings use it. The
            // command dictionary must be filled before the context menu is built from it.
            DataGridControls.RenderDataGridColumns(DataGridExpenditures, _dataCollection.Configuration.ExpenditureColumns, true);
            InitializeKickbackColumns();
            TranslateControls();
            HandleCommandBindings();

            _commandCollection["CommandNewExpenditure"] = CommandNewExpenditure;
            _commandCollection["CommandEditExpenditure"] = CommandEditExpenditure;
            _commandCollection["CommandDeleteExpenditure"] = CommandDeleteExpenditure;
            // The context menu gets the same command objects as the buttons and key gestures, so
            // all of them share one set of CanExecute rules.
            DataGridExpenditures.ContextMenu = new ExpendituresContextMenu(_dataCollection, _commandCollection).GetContextMenu(DataGridExpenditures);
        }

        private void InitializeKickbackColumns()
        {
            DataGridKickbackResults.Columns.Clear();
            // The first column binds to a nested path through the result's Partner; the others
            // bind to result properties by name.
            DataGridKickbackResults.Columns.Add(DataGridFactory.CreateTextColumn(_dataCollection.GetTranslation("GridPartner"), "Partner.CompanyFirstnameLastname"));
            DataGridKickbackResults.Columns.Add(DataGridFactory.CreateTextColumn(_dataCollection.GetTranslation("GridTotalNet"), nameof(ProcessKickbackProfitShareResult.TotalNetColumn)));
            DataGridKickbackResults.Columns.Add(DataGridFactory.CreateTextColumn(_dataCollection.GetTranslation("GridTotalKickbackableNet"), nameof(ProcessKickbackProfitShareResult.TotalKickbackableNet)));
            DataGridKickbackResults.Columns.Add(DataGridFactory.CreateTextColumn(_dataCollection.GetTranslation("GridTotalKickbackableNetContributionMargin"), nameof(ProcessKickbackProfitShareResult.TotalKickbackableNetContributionMargin)));
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(LabelTurnover, "FormTurnover");
            translator.TranslateLabel(LabelCalculatedCosts, "FormCalculatedCosts");
            translator.TranslateLabel(LabelOrderedCosts, "FormOrderedCosts");
            translator.TranslateLabel(LabelCosts, "FormCosts");
            translator.TranslateLabel(LabelExpenditures, "FormExpenditures");
            translator.TranslateLabel(LabelContributionMargin, "FormContributionMargin");
            translator.TranslateLabel(LabelKickbackPartner, "FormKickbackPartner");
            translator.TranslateLabel(LabelKickback2Partner, "FormKickback2Partner");
            translator.TranslateLabel(LabelAlternativeInvoiceRecipient, "FormAlternativeInvoiceRecipient");
            translator.TranslateButton(ButtonNewExpenditure, "ButtonNew");
            translator.TranslateButton(ButtonEditExpenditure, "ButtonEdit");
            translator.TranslateButton(ButtonDeleteExpenditure, "ButtonDelete");
            ButtonCalculateKickbacks.Content = translator.TranslateCode("ButtonCalculateKickbacks");
        }

        private void HandleCommandBindings()
        {
            CommandBindings.Add(new CommandBinding(CommandNewExpenditure, CommandNewExpenditure_Executed, CanCreate));
            ButtonNewExpenditure.Command = CommandNewExpenditure;
            CommandBindings.Add(new CommandBinding(CommandEditExpenditure, CommandEditExpenditure_Executed, CanEditOrDelete));
            ButtonEditExpenditure.Command = CommandEditExpenditure;
            CommandBindings.Add(new CommandBinding(CommandDeleteExpenditure, CommandDeleteExpenditure_Executed, CanEditOrDelete));
            ButtonDeleteExpenditure.Command = CommandDeleteExpenditure;

            // Ctrl+N, Ctrl+E and Delete are attached to the expenditure grid, so they act only
            // there.
            Auxiliaries.AddKeyGesture(DataGridExpenditures, Key.N, ModifierKeys.Control, CommandNewExpenditure);
            Auxiliaries.AddKeyGesture(DataGridExpenditures, Key.E, ModifierKeys.Control, CommandEditExpenditure);
            Auxiliaries.AddKeyGesture(DataGridExpenditures, Key.Delete, ModifierKeys.None, CommandDeleteExpenditure);

            // Choosing a partner recalculates only when a person was picked; cancelling leaves the
            // partner and the shares as they were.
            ButtonSelectKickbackPartner.Click = (s, e) => { var p = ChoosePerson(); if (p != null) { SetKickbackPartner(p); CalculateKickbacks(); } };
            // Removing a partner recalculates the shares for whichever partner is left.
            ButtonRemoveKickbackPartner.Click = (s, e) => { SetKickbackPartner(null); CalculateKickbacks(); };
            ButtonSelectKickback2Partner.Click = (s, e) => { var p = ChoosePerson(); if (p != null) { SetKickback2Partner(p); CalculateKickbacks(); } };
            ButtonRemoveKickback2Partner.Click = (s, e) => { SetKickback2Partner(null); CalculateKickbacks(); };
            // The recipient buttons never recalculate shares. They go through
            // ChangeAlternativeInvoiceRecipient so a replaced stored copy is remembered.
            ButtonSelectAlternativeInvoiceRecipient.Click = (s, e) => { var p = ChoosePerson(); if (p != null) ChangeAlternativeInvoiceRecipient(p); };
            ButtonRemoveAlternativeInvoiceRecipient.Click = (s, e) => ChangeAlternativeInvoiceRecipient(null);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanEditOrDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGridExpenditures.SelectedItem is Expenditure;
        }

        /// <summary>
        /// The expenditure buttons are not disabled here; they follow IsReadOnly through their
        /// CanExecute handlers when the commands are queried again.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            ButtonSelectKickbackPartner.IsEnabled = !isReadOnly;
            ButtonRemoveKickbackPartner.IsEnabled = !isReadOnly;
            ButtonSelectKickback2Partner.IsEnabled = !isReadOnly;
            ButtonRemoveKickback2Partner.IsEnabled = !isReadOnly;
            ButtonSelectAlternativeInvoiceRecipient.IsEnabled = !isReadOnly;
            ButtonRemoveAlternativeInvoiceRecipient.IsEnabled = !isReadOnly;
            ButtonCalculateKickbacks.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Commission partners and the alternative invoice recipient belong to sales documents
        /// only; purchase documents show the costs alone.
        /// </summary>
        public void HandleVisibilityForProcessVariation(ProcessVariation processVariation)
        {
            // Only these five variations count as sales; any other variation collapses both
            // sections so they take no space.
            bool isSale = processVariation == ProcessVariation.Offer || processVariation == ProcessVariation.Confirmation
                          || processVariation == ProcessVariation.DeliveryNote || processVariation == ProcessVariation.ProformaInvoice
                          || processVariation == ProcessVariation.Invoice;
            GridKickback.Visibility = isSale ? Visibility.Visible : Visibility.Collapsed;
            GridAlternativeInvoiceRecipient.Visibility = isSale ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetKickbackPartner(Person person)
        {
            // Sets only the field and the text; callers that need new shares call
            // CalculateKickbacks afterwards.
            _kickbackPartner = person;
            TextBoxKickbackPartner.Text = person?.CompanyFirstnameLastname ?? string.Empty;
        }

        public void SetKickback2Partner(Person person)
        {
            _kickback2Partner = person;
            TextBoxKickback2Partner.Text = person?.CompanyFirstnameLastname ?? string.Empty;
        }

        /// <summary>
        /// A new first partner (the project manager, when the settings make it the commission
        /// partner) with the shares calculated again.
        /// </summary>
        public void KickbackPartnerChange(Person person)
        {
            SetKickbackPartner(person);
            CalculateKickbacks();
        }

        /// <summary>
        /// Calculates the commission shares of the stored process for the chosen partners. An
        /// unsaved process has none yet.
        /// </summary>
        public void CalculateKickbacks()
        {
            // The calculation uses the stored process from the data collection, not the unsaved
            // expenditures held here. Without a hashcode or a matching process, the previous
            // results stay shown.
            var process = string.IsNullOrEmpty(ProcessHashcode) ? null : _dataCollection.GetProcess(ProcessHashcode);
            if (process == null)
                return;

            // The earlier results are passed in by ref, and whatever the controller leaves there
            // is kept and shown.
            var results = ProcessKickbackProfitShareResults;
            ProcessKickbackController.CalculateKickbackValuesForProcess(_dataCollection, process, _kickbackPartner, _kickback2Partner, ref results);
            ProcessKickbackProfitShareResults = results;
            // Clearing the source first releases the old rows, so the new results are bound
            // afresh.
            DataGridKickbackResults.ItemsSource = null;
            DataGridKickbackResults.ItemsSource = results;
        }

        private void ChangeAlternativeInvoiceRecipient(Person person)
        {
            // A removal is recorded only when the current recipient is a stored process copy, none
            // is recorded yet, and the new choice is empty or a different person. Example: a
            // stored copy with source S replaced by person S again records nothing, but replaced
            // by person T it is recorded. Once one is recorded, later changes keep that first
            // copy.
            if (_alternativeInvoiceRecipient is ProcessPersonCopy copy && copy.IsStored && RemovedAlternativeInvoiceRecipient == null
                && (person == null || (person.Hashcode != copy.Hashcode && person.Hashcode != copy.SourceHashcode)))
            {
                RemovedAlternativeInvoiceRecipient = copy;
            }
            AlternativeInvoiceRecipient = person;
        }

        private Person ChoosePerson()
        {
            // Without a PersonChooseManager no choice can be made, and null is returned.
            if (PersonChooseManager == null)
                return null;
            // The dialog lists customers and yields a person only when it reports Saved.
            var handler = PersonChooseManager.CreateNewPersonChooseHandler(_dataCollection, PersonType.Customer);
            handler.UseCenterScreenAsWindowStartupLocation(true);
            handler.ShowDialog();
            return handler.Saved ? handler.CurrentPerson : null;
        }

        private void RenderTotals()
        {
            // The margin is turnover minus costs minus the summed normalized purchase prices;
            // calculated and ordered costs are shown but not subtracted. Example: turnover 1000,
            // costs 600 and expenditures of 50 and 30 give 80.00 and a margin of 320.00.
            decimal expenditures = _expenditures.Sum(e => e.PurchasingPriceNormalized);
            TextBoxTurnover.Text = _turnover.ToString("N2");
            TextBoxCalculatedCosts.Text = _calculatedCosts.ToString("N2");
            TextBoxOrderedCosts.Text = _orderedCosts.ToString("N2");
            TextBoxCosts.Text = _costs.ToString("N2");
            TextBoxExpenditures.Text = expenditures.ToString("N2");
            TextBoxContributionMargin.Text = (_turnover - _costs - expenditures).ToString("N2");
            // Without a currency the label is left empty.
            LabelCurrency.Content = _currency?.IsoCode;
        }

        private void RenderExpenditures()
        {
            DataGridExpenditures.ItemsSource = null;
            // Only the displayed copy is sorted by effective date; _expenditures keeps its own
            // order.
            DataGridExpenditures.ItemsSource = _expenditures.OrderBy(e => e.EffectiveDate).ToList();
            RenderTotals();
        }

        private void EditSelectedExpenditure()
        {
            if (DataGridExpenditures.SelectedItem is Expenditure expenditure)
            {
                // The handler receives the listed object itself; after Saved only the display is
                // rebuilt, so the list entry stays the same object.
                var handler = new ExpenditureHandler(_dataCollection, expenditure) { Owner = _owner, ShouldEnqueue = false };
                // In a read-only form the dialog still opens, but read-only.
                handler.EnableReadOnlyForm(IsReadOnly);
                handler.ShowDialog();
                if (handler.Saved)
                    RenderExpenditures();
            }
        }

        private void CommandNewExpenditure_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new ExpenditureHandler(_dataCollection) { Owner = _owner, ShouldEnqueue = false };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    // A new expenditure joins only the working list here; it is not added to the
                    // data collection.
                    _expenditures.Add(handler.CurrentExpenditure);
                    RenderExpenditures();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the exception does not leave the
                // command handler.
                ex.Log();
            }
        }

        private void CommandEditExpenditure_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EditSelectedExpenditure();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteExpenditure_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridExpenditures.SelectedItem is Expenditure expenditure
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Expenditure.DisplayName) == MessageBoxResult.OK)
                {
                    _expenditures.Remove(expenditure);
                    // Only stored expenditures are kept for deletion; one added in this session
                    // simply leaves the list.
                    if (expenditure.IsStored)
                        RemovedExpenditures.Add(expenditure);
                    RenderExpenditures();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridExpenditures_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double click on an element whose parent is a grid cell opens the editor;
                // headers and empty space are ignored.
                if (e.OriginalSource is FrameworkElement element && element.Parent is DataGridCell)
                    EditSelectedExpenditure();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCalculateKickbacks_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculateKickbacks();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>Drops the lists and the context menu when the process window closes.</summary>
        public void CleanUpGarbage()
        {
            // After this, the expenditure commands and shortcuts have no bindings until Initialize
            // runs again.
            DataGridExpenditures.ContextMenu = null;
            DataGridExpenditures.ItemsSource = null;
            DataGridKickbackResults.ItemsSource = null;
            CommandBindings.Clear();
            _expenditures = new List<Expenditure>();
            RemovedExpenditures.Clear();
        }
    }
}
