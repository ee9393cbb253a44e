/*
 * Edits one position sub group of a process and shows totals for the positions handed in: their
 * count, the discounted net value, the purchasing cost and the difference as contribution margin.
 * Initialize must run first; it fills both combo boxes and translates the labels. Each AugmentForm
 * overload records which group, if any, is shown and recomputes the totals, and the positions it
 * receives are kept for the working-day step. The two combo box handlers act on the group
 * immediately, setting HasChanged and raising the events, while Save copies the other fields only
 * when called. The _isAugmenting flag keeps the handlers from reacting while AugmentForm fills the
 * fields.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Details of the position sub group chosen in the positions tab: its own fields (editable
    /// when exactly one group is chosen; Save writes them back) and the totals of the positions
    /// shown. A new billing type is reported through OnBillingTypeChanged, so the positions can be
    /// changed too; taking over the process working days gives the group's positions those days
    /// and raises OnWorkingDaysChanged.
    /// </summary>
    public partial class PositionSubGroupItemUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private PositionSubGroup _positionSubGroup;
        /// <summary>
        /// Positions from the last AugmentForm call; the working-days handler rewrites exactly
        /// these.
        /// </summary>
        private List<Position> _positions = new List<Position>();
        private Currency _currency;
        /// <summary>
        /// True only while AugmentForm copies a group into the controls, so the selection handlers
        /// treat those changes as loading rather than as user edits.
        /// </summary>
        private bool _isAugmenting;

        public event EventHandler<Tuple<PositionSubGroup, BillingType>> OnBillingTypeChanged;
        public event EventHandler<List<WorkingDay>> OnWorkingDaysChanged;

        public PositionSubGroupItemUserControl()
        {
            InitializeComponent();
        }

        public Process Process { get; set; }
        public Client ProcessClient { get; set; }
        public Person ProcessPerson { get; set; }
        public List<WorkingDay> ProcessWorkingDays { get; set; }
        public bool IsReadOnly { get; private set; }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            ComboBoxBillingType.ItemsSource = StaticTranslatableEnumCollection<BillingType>.GetObjects();
            ComboBoxWorkingDaysUsageVariation.ItemsSource = StaticTranslatableEnumCollection<WorkingDaysUsageVariation>.GetObjects();
            TranslateControls();
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelShortDescription, "FormShortDescription");
            translator.TranslateLabel(LabelDeliveryDate, "FormDeliveryDate");
            translator.TranslateLabel(LabelBudget, "FormBudget");
            translator.TranslateLabel(LabelBillingType, "FormBillingType");
            translator.TranslateLabel(LabelDefaultDiscountForFlatRates, "FormDefaultDiscountForFlatRates");
            translator.TranslateLabel(LabelWorkingDaysUsageVariation, "FormWorkingDaysUsageVariation");
            translator.TranslateLabel(LabelPositionCount, "FormPositionCount");
            translator.TranslateLabel(LabelNetValue, "FormNetValue");
            translator.TranslateLabel(LabelCost, "FormCosts");
            translator.TranslateLabel(LabelContributionMargin, "FormContributionMargin");
        }

        /// <summary>All positions, without a group.</summary>
        public void AugmentForm(List<Position> positions, decimal processDiscount)
        {
            // A null group list selects the three-parameter overload, which hides the group
            // fields.
            AugmentForm(null, positions, processDiscount);
        }

        /// <summary>Several groups: the totals of their positions, no group fields.</summary>
        public void AugmentForm(List<PositionSubGroup> positionSubGroups, List<Position> positions, decimal processDiscount)
        {
            // Clearing the group makes Save and both selection handlers do nothing until a single
            // group is shown again.
            _positionSubGroup = null;
            GridGroup.Visibility = Visibility.Collapsed;
            RenderTotals(positions, processDiscount);
        }

        /// <summary>One group: its fields and the totals of its positions.</summary>
        public void AugmentForm(List<PositionSubGroup> positionSubGroups, PositionSubGroup selectedGroup, List<Position> positions, decimal processDiscount)
        {
            _positionSubGroup = selectedGroup;
            // Setting the combo boxes below raises SelectionChanged; the flag makes both handlers
            // return, and finally clears it even if a field assignment throws.
            _isAugmenting = true;
            try
            {
                // A null selectedGroup behaves like the several-groups case: the fields are
                // hidden, Save and the handlers stay idle, and the totals are still shown.
                GridGroup.Visibility = selectedGroup != null ? Visibility.Visible : Visibility.Collapsed;
                if (selectedGroup != null)
                {
                    TextBoxName.Text = selectedGroup.Name;
                    TextBoxShortDescription.Text = selectedGroup.ShortDescription;
                    DatePickerDeliveryDate.SelectedDate = selectedGroup.DeliveryDate;
                    TextBoxBudget.Text = selectedGroup.Budget.ToString("N2");
                    ComboBoxBillingType.SelectedItem = selectedGroup.BillingType;
                    // A group without a flat-rate discount shows an empty box, which Save turns
                    // back into null.
                    TextBoxDefaultDiscountForFlatRates.Text = selectedGroup.DefaultDiscountForFlatRates?.ToString("N2") ?? string.Empty;
                    ComboBoxWorkingDaysUsageVariation.SelectedItem = selectedGroup.WorkingDaysUsageVariation;
                }
            }
            finally
            {
                _isAugmenting = false;
            }
            RenderTotals(positions, processDiscount);
        }

        private void RenderTotals(List<Position> positions, decimal processDiscount)
        {
            // A null list is replaced by an empty one, so the count shows 0 and the calculations
            // never receive null.
            _positions = positions ?? new List<Position>();
            decimal netValue = Process.CalculateSubtotalDiscounted(_positions, processDiscount);
            decimal cost = Process.CalculatePurchasingPriceNormalized(_positions);
            TextBlockPositionCount.Text = _positions.Count.ToString(CultureInfo.CurrentCulture);
            TextBlockNetValue.Text = netValue.ToString("N2");
            TextBlockCost.Text = cost.ToString("N2");
            // The margin is net minus cost. A net value of 1,000.00 against a cost of 640.00 shows
            // 360.00, and a cost above the net value shows a negative margin.
            TextBlockContributionMargin.Text = (netValue - cost).ToString("N2");
        }

        public void RenderCurrency(Currency currency)
        {
            _currency = currency;
            // Without a currency, all four unit labels become empty.
            string isoCode = currency?.IsoCode ?? string.Empty;
            LabelBudgetCurrency.Content = isoCode;
            LabelNetValueCurrency.Content = isoCode;
            LabelCostCurrency.Content = isoCode;
            LabelContributionMarginCurrency.Content = isoCode;
        }

        /// <summary>
        /// Writes the fields into the shown group; nothing happens without one or when read-only.
        /// </summary>
        public void Save()
        {
            var group = _positionSubGroup;
            if (group == null || IsReadOnly)
                return;

            decimal budget = TextBoxBudget.Text.ToDecimal();
            // A blank box means no discount and is stored as null; any other text goes through
            // ToDecimal.
            decimal? discount = string.IsNullOrWhiteSpace(TextBoxDefaultDiscountForFlatRates.Text) ? null : TextBoxDefaultDiscountForFlatRates.Text.ToDecimal();
            var billingType = ComboBoxBillingType.SelectedItem as BillingType;
            var usage = ComboBoxWorkingDaysUsageVariation.SelectedItem as WorkingDaysUsageVariation;

            // The fields are written and HasChanged is set only when at least one differs. A null
            // usage selection neither counts as a change nor clears the stored value. The billing
            // type usually matches already, because the selection handler writes it as soon as it
            // is picked.
            if (group.Name != TextBoxName.Text || group.ShortDescription != TextBoxShortDescription.Text || group.DeliveryDate != DatePickerDeliveryDate.SelectedDate
                || group.Budget != budget || group.DefaultDiscountForFlatRates != discount || group.BillingType != billingType
                || (usage != null && group.WorkingDaysUsageVariation != usage))
            {
                group.Name = TextBoxName.Text;
                group.ShortDescription = TextBoxShortDescription.Text;
                group.DeliveryDate = DatePickerDeliveryDate.SelectedDate;
                group.Budget = budget;
                group.DefaultDiscountForFlatRates = discount;
                group.BillingType = billingType;
                if (usage != null)
                    group.WorkingDaysUsageVariation = usage;
                group.HasChanged = true;
            }
        }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            GridGroup.IsEnabled = !isReadOnly;
            // The notice appears only when read-only and a message is given; leaving read-only
            // mode or passing no message hides it.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
        }

        private void ComboBoxBillingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Reacts only to a user change, only while one group is shown, and only to a
                // billing type that differs from the group's. The group is updated before
                // listeners receive the group and the new type.
                if (!_isAugmenting && _positionSubGroup != null && ComboBoxBillingType.SelectedItem is BillingType billingType && billingType != _positionSubGroup.BillingType)
                {
                    _positionSubGroup.BillingType = billingType;
                    _positionSubGroup.HasChanged = true;
                    OnBillingTypeChanged?.Invoke(this, Tuple.Create(_positionSubGroup, billingType));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; changes already made on the group
                // remain.
                ex.Log();
            }
        }

        private void ComboBoxWorkingDaysUsageVariation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Uses the same guards as the billing handler: nothing happens during AugmentForm,
                // without a group, or when the choice equals the stored variation.
                if (_isAugmenting || _positionSubGroup == null || !(ComboBoxWorkingDaysUsageVariation.SelectedItem is WorkingDaysUsageVariation usage)
                    || usage == _positionSubGroup.WorkingDaysUsageVariation)
                    return;

                _positionSubGroup.WorkingDaysUsageVariation = usage;
                _positionSubGroup.HasChanged = true;

                // Only a switch to UseProcessWorkingDays, with process working days set, touches
                // the positions; any other variation is just stored on the group.
                if (usage == WorkingDaysUsageVariation.UseProcessWorkingDays && ProcessWorkingDays != null)
                {
                    foreach (var position in _positions)
                    {
                        // Each position's days are replaced, not merged, by the result of its own
                        // CloneWorkingDays call over the process days, and the position is marked
                        // changed.
                        position.WorkingDays.Clear();
                        position.WorkingDays.AddRange(WorkingDayController.CloneWorkingDays(ProcessWorkingDays, WorkingDayDeleteType.None));
                        position.HasChanged = true;
                    }
                    // Listeners receive the process list itself, not what the positions received.
                    OnWorkingDaysChanged?.Invoke(this, ProcessWorkingDays);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
