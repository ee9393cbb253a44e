/*
 * A WPF user control that edits the positions of a process. It holds the process context: owner
 * window, data collection, customer, currency, price group, tax, working days and day factors.
 * Property setters pass new values on to the child controls (DownPaymentsUserControl,
 * PositionSubGroupItemUserControl) or refresh the quick-add day factor. The bulk methods for price
 * presentation, price group and customer accounts follow one pattern: walk _positions, recompute
 * each entry, mark stored entries as changed, then call RefreshDataGridPositions once.
 * EnableReadOnlyForm and EnableArticlePositionButtons switch the editing controls between
 * read-only and editable states.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using RenreTra.LocalData;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, IxriNo.Visuals.Commands.ICommandPostProcessor
    {

        private Window _owner;

        /// <summary>
        /// Source of the configuration used in price lookups, of the account lookups in
        /// SetAccountForPositionsByCustomer, and of the ControlTranslator instance in
        /// RenderCurrency.
        /// </summary>
        private DataCollection _dataCollection;

        public string LastImportedFileName;

        private bool _isInitialized = false;

        #region Public event

        /// <summary>
        /// Dispatches changes of the Positions.
        /// </summary>
        public PositionsChangedEventHandler PositionsChanged;

        /// <summary>
        /// Dispatches changes of the SubGroups.
        /// </summary>
        public PositionsChangedEventHandler SubGroupsChanged;

        /// <summary>
        /// Dipatches changed WorkingDays.
        /// </summary>
        public WorkingDaysChangedEventHandler WorkingDaysChanged;

        /// <summary>
        /// There is only one event for Insurances.
        /// </summary>
        public AddInsuranceEventHandler AddInsurance;

        #endregion

        #region SynchronizingLockObjectHelper

        private SynchronizingLockObjectHelper _positionLockHelper;

        #endregion

        #region Friendly exposed properties

        /// <summary>
        /// Gets the Owner <see cref="Window"/>.
        /// </summary>
        public Window GetOwner
        {
            get
            {
                return _owner;
            }
        }

        #endregion

        #region Event forwarded to main

        public event RoutedEventHandler OpenCollisionTab;

        #endregion

        #region Country

        /// <summary>
        /// Gets or sets the EventCountry.
        /// </summary>
        public Country EventCountry
        {
            get;
            set;
        }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// This control implements the INotifyPropertyChanged interface. So you
        /// could bind to this control to use it e.g. in converters, triggers, etc.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Calls PropertyChanged to notify about a change.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        public void OnPropertyChanged(string propertyName)
        {
            // If no handler is attached, nothing is raised. QuickAddEnable calls this whenever its
            // value actually changes.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public List<WorkingDay> WorkingDays
        {
            get { return _workingDays; }
            // The list is always stored, but the child controls are only updated when it holds at
            // least one day. Assigning null or an empty list leaves FirstWorkingDay,
            // LastWorkingDay and ProcessWorkingDays in the children at their previous values.
            set
            {
                _workingDays = value;
                if (_workingDays != null && _workingDays.Any())
                {
                    // The down-payment control gets the time range covered by the working days:
                    // the start from GetStartTime and the end from GetEndTime.
                    DownPaymentsUserControl.FirstWorkingDay = WorkingDayController.GetStartTime(_workingDays);
                    DownPaymentsUserControl.LastWorkingDay = WorkingDayController.GetEndTime(_workingDays);
					PositionSubGroupItemUserControl.ProcessWorkingDays = _workingDays;
				}
            }
        }

		private PositionDayFactorType _currentDayFactorType;
		public PositionDayFactorType CurrentDayFactorType
		{
			get { return _currentDayFactorType; }
			// Every assignment recomputes the default quick-add day factor, even when the value is
			// unchanged.
			set
			{
				_currentDayFactorType = value;
				UpdateDefaultQuickAddDayFactor();
			}
		}

		private decimal _currentOverwrittenDayFactor;
		public decimal CurrentOverwrittenDayFactor
		{
			get {  return _currentOverwrittenDayFactor; }
            // Like CurrentDayFactorType, every assignment refreshes the default quick-add day
            // factor.
            set { _currentOverwrittenDayFactor = value;
                  UpdateDefaultQuickAddDayFactor();}
        }

		public bool PositionOnlyEditingEnabled { get; set; }

		public List<PositionSubGroup> SelectedSubGroups { get; set; }

		/// <summary>
		/// Takes the date from the first selected subgroup only. It returns null when
		/// SelectedSubGroups is null or empty, or when its first entry is null. With two selected
		/// subgroups, the second one's date is ignored.
		/// </summary>
		public DateTime? GetPlannedInstallationDate
		{
			get
			{
				DateTime? plannedTime = null;
				if (SelectedSubGroups != null && SelectedSubGroups.Count > 0 && SelectedSubGroups[0] != null)
				{
					plannedTime = SelectedSubGroups[0].PlannedInstallationDate;
				}
				return plannedTime;
			}
		}

        #region UseSubGroups

        /// <summary>
        /// Gets or sets whether this is used with SubGroups.
        /// </summary>
        public bool UseSubGroups
        {
            get
            {
                return _useSubGroups;
            }
            set
            {
                _useSubGroups = value;
            }
        }

        #endregion

        #region QuickAddEnable

        /// <summary>
        /// Gets or sets whether QuickAdd is enabled or not.
        /// </summary>
        public bool QuickAddEnable
        {
            get
            {
                return _quickAddEnable;
            }
            set
            {
                // Compares through the getter so PropertyChanged fires only on a real change.
                // Setting true twice raises a single notification.
                if (QuickAddEnable != value)
                {
                    _quickAddEnable = value;
                    OnPropertyChanged("QuickAddEnable");
                }
            }
        }
        #endregion

        #region Private Members
        
        private ControlTranslator _controlTranslator;

        private bool _useSubGroups = false;

        private bool _quickAddEnable = true;

        private List<string> _selectedItems = null;

        private int? _fallbackSelectedIndex = null;

        private bool _isRefreshing = false;

        private List<ArticleSelectionGroup> _articleSelectionGroups;

        /// <summary>
        /// Set by EnableReadOnlyForm and read by EnableDisableButtons, which leaves everything
        /// untouched while it is true.
        /// </summary>
        private bool IsReadOnly;

        private List<Position> _acceptedPositions;

        private Person _currentCustomer;

        private ProcessProject _processProject;

        private Process _process;

        private Client _client;

        private DateTime? _date;

        private decimal _sumAmount;

        private decimal _sumOrdered;

        private decimal _sumInquired;

        private Dictionary<string, RoutedCommand> _commandCollection;

        private Dictionary<string, Binding> _bindingCollection;

        private IndexedStorableDictionary<Position> _positions;

        private PositionSubGroup _generalGroup;

        private ProcessContextMenu _contextMenu;

        public SelectionChangedEventHandler SelectedGroupChanged;

        private const int MAX_ARTICLE_REFERENCE_RECURSION = 10;

        private bool _disableCheckboxEventHandler;

        private ArticleSummary _summaryToAdd;

        private PopUpSuggestionListItem<ArticleSummary> _selectedSummarySuggestionItem;

        private bool _seen;

        private bool _isVisibleChanged;

        #endregion

        #region ReadOnlyForm

        /// <summary>
        /// Enables Readonly form, if necessary.
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Each input is set to the inverse of isReadOnly, so passing false re-enables every
            // control listed here, whatever the current selection.
            IsReadOnly = isReadOnly;

            DataGridArticles.IsReadOnly = isReadOnly;
            DataGridLastUsedPositions.IsReadOnly = isReadOnly;

            ButtonPositionsAddArticle.IsEnabled = !isReadOnly;
            ButtonPositionsCreateAddArticle.IsEnabled = !isReadOnly;
            ButtonPositionsAddConfigurablePosition.IsEnabled = !isReadOnly;
            ButtonPositionsAddText.IsEnabled = !isReadOnly;
            ButtonPositionsEdit.IsEnabled = !isReadOnly;
            ButtonPositionsSubtotal.IsEnabled = !isReadOnly;
            ButtonPositionsWrap.IsEnabled = !isReadOnly;
            ButtonPositionsEditWorkingDays.IsEnabled = !isReadOnly;
            ButtonPositionsDelete.IsEnabled = !isReadOnly;
            ButtonPositionsDiscountToPrice.IsEnabled = !isReadOnly;
            ButtonPositionsDiscount.IsEnabled = !isReadOnly;
            ButtonProcessDiscount.IsEnabled = !isReadOnly;
            TextBoxProcessDayFactor.IsEnabled = !isReadOnly;

            ButtonPositionsUp.IsEnabled = !isReadOnly;
            ButtonPositionsDown.IsEnabled = !isReadOnly;

            NumCounterQuickAdd.IsEnabled = !isReadOnly;
            NumCounterQuickDayFactor.IsEnabled = !isReadOnly;
            TextBoxQuickAdd.IsEnabled = !isReadOnly;
            PositionSubGroupItemUserControl.EnableReadOnlyForm(isReadOnly, null);
            DownPaymentsUserControl.EnableReadOnlyForm(isReadOnly);
            ComboBoxFilterTypeQuickAdd.IsEnabled = !isReadOnly;
            InstanceChooseUserControl.EnableReadOnlyForm(isReadOnly);
            // Drag and drop on the article grid is detached only when switching to read-only.
            // Passing false does not register the drag source or drop target again.
            if (IsReadOnly)
            {
                DragDropController.RemoveDragSource(DataGridArticles, LeftDragStartPosition, LeftDragEndPosition);
                DragDropController.RemoveDropTarget(DataGridArticles, DropCallbackPosition, CanDropPosition);
            }
            // The info checkboxes are disabled in both modes. EnableDisableButtons turns them on
            // again once the form is editable and at least one position is selected.
            EnableInfoCheckBoxes(false, null);
        }

        private bool _orderMode = false;

        /// <summary>
        /// Order mode ist just a flag, the appropriate stuff needs to be done from here as well.
        /// </summary>
        internal void EnableOrderEditing()
        {
            _orderMode = true;
        }
        #endregion

        #region EnableDisableButtons

        /// <summary>
        /// Chooses the checkbox state from the grid selection. With one or more selected positions,
        /// the checkboxes are enabled and receive the selection as a list. With none, they are
        /// disabled. Cast&lt;Position&gt; requires every selected row to be a Position, otherwise
        /// ToList throws.
        /// </summary>
        private void EnableDisableButtons()
        {
            bool isEnabled = !IsReadOnly;
            if (isEnabled && DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count == 1)
            {
                EnableInfoCheckBoxes(true, DataGridArticles.SelectedItems.Cast<Position>().ToList());
            }
            else if (isEnabled && DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 1)
            {
                EnableInfoCheckBoxes(true, DataGridArticles.SelectedItems.Cast<Position>().ToList());
            }
            else if (isEnabled && DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count == 0)
            {
                EnableInfoCheckBoxes(false, DataGridArticles.SelectedItems.Cast<Position>().ToList());
            }
        }

        /// <summary>
        /// Groups the edit and move-up/down buttons, which act on one position at a time.
        /// </summary>
        private void EnableSingleActionArticleButtons(bool isEnabled)
        {
            ButtonPositionsEdit.IsEnabled = isEnabled;
            ButtonPositionsUp.IsEnabled = isEnabled;
            ButtonPositionsDown.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Groups the working-days and delete buttons, which can act on several selected positions.
        /// </summary>
        private void EnableMultiActionArticleButtons(bool isEnabled)
        {
            ButtonPositionsEditWorkingDays.IsEnabled = isEnabled;
            ButtonPositionsDelete.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Enable Buttons, depending on given edit-permissions.
        /// </summary>
        /// <param name="isEnabled"></param>
        public void EnableArticlePositionButtons(bool isEnabled)
        {
            // Unlike EnableReadOnlyForm, this only touches the add and quick-add inputs and the
            // process day factor. Text, subtotal, wrap, delete and discount buttons keep their
            // state.
            _fullEdit = isEnabled;
            ButtonPositionsAddArticle.IsEnabled = isEnabled;
            ButtonPositionsCreateAddArticle.IsEnabled = isEnabled;
            ButtonPositionsAddConfigurablePosition.IsEnabled = isEnabled;
            TextBoxQuickAdd.IsEnabled = isEnabled;
            NumCounterQuickAdd.IsEnabled = isEnabled;
            NumCounterQuickDayFactor.IsEnabled = isEnabled;
            TextBoxProcessDayFactor.IsEnabled = isEnabled;
            ComboBoxFilterTypeQuickAdd.IsEnabled = isEnabled;
        }

        #endregion
		#region PricePresentation

		/// <summary>
		/// Gets or sets the CurrentPricePresentation for this Process.
		/// </summary>
		public PricePresentation CurrentPricePresentation
		{
			// Plain storage: assigning it does not re-price existing positions. That is done by
			// SetPricePresentationForPosition.
			get;
			set;
		}

		/// <summary>
		/// This redefines the PricePresentation for all Positions.
		/// </summary>
		/// <param name="pricePresentation">The relevant PricePresentation.</param>
		public void SetPricePresentationForPosition(PricePresentation pricePresentation)
		{
			// With no positions, nothing is changed and no refresh happens.
			if (_positions != null && _positions.Count > 0)
			{
				foreach (Position position in _positions)
				{
					// The new presentation is assigned before the price lookup, so the lookup
					// already uses it.
					position.PricePresentation = pricePresentation;

					// Only positions linked to an article are re-priced. Others, such as free
					// text, keep their SinglePrice.
					if (position.ArticleSummary != null)
					{
						bool discountAgreement;
						decimal priceVariationDiscount;
						// Both boolean outputs go into the same local, and they and the variation
						// discount are not read afterwards. Only the returned price is kept.
						position.SinglePrice = ArticleController.GetPriceForPriceGroup(_dataCollection.Configuration, position.ArticleSummary, position.PriceGroup, position.CalculationBase, position.PricePresentation, position.Tax, CurrentDate, CurrentCustomer, _process?.Client, position.ChargedAmount, out discountAgreement, out discountAgreement, out priceVariationDiscount);
					}

					// Stored positions are flagged so the change is recognised as an edit to
					// existing data.
					if (position.IsStored)
					{
						position.HasChanged = true;
					}
				}

				// Fire the recalulation!
				RefreshDataGridPositions(null);
			}
		}
        #endregion
        #region PriceProcessDiscount

        public event EventHandler<ProcessHandlerProcessDiscountChangedEventArgs> ProcessDiscountChanged;

		private decimal _processDiscount = 0.0m;
        /// <summary>
        /// Gets or sets CurrentProcessDiscount for this Process.
        /// </summary>
        public decimal ProcessDiscount
        {
            get { return _processDiscount; }
            // Every assignment, even of the same value, triggers a full refresh and the event.
            set {
                _processDiscount = value;

                // Fire the recalulation to get this running smooth
                RefreshDataGridPositions(null);

                ProcessDiscountChanged?.Invoke(this, new ProcessHandlerProcessDiscountChangedEventArgs { ProcessDiscount = value });
            }
        }

        /// <summary>
        /// Gets or sets the current default discount for FlatRates for this
        /// Process.
        /// </summary>
        public decimal? CurrentDefaultDiscountForFlatRates
        {
            // Plain storage: changing it does not alter positions already in the list.
            get;
            set;
        }
        #endregion
        #region Accounts

        /// <summary>
        /// Sets SetAccountForPositionsByCustomer for all Positions.
        /// </summary>
        /// <param name="person"></param>
        public void SetAccountForPositionsByCustomer(Person person)
        {
            // Helper positions are skipped and keep their account and tax.
            if (_positions != null && _positions.Count > 0)
            {
                foreach (Position position in _positions.Where(p => !p.IsHelperPosition))
                {
                    Account account = null;

                    // Selects expense or income accounting. Charter and purchase processes use the
                    // expense account from the position's Supply, and so do service processes with
                    // variation INQUIRY, ORDER, RECEIPTNOTE, RETURNDELIVERY or INCOMINGINVOICE.
                    // Example: SERVICEPROCESS with ORDER uses the expense account, while
                    // SERVICEPROCESS with any other variation uses the income account from the
                    // article.
                    if (CurrentProcessType.Value == "CHARTERPROCESS"
                        || CurrentProcessType.Value == "PURCHASEPROCESS"
                        || (CurrentProcessType.Value == "SERVICEPROCESS" &&
                            (CurrentProcessVariation.Value == "INQUIRY"
                            || CurrentProcessVariation.Value == "ORDER"
                            || CurrentProcessVariation.Value == "RECEIPTNOTE"
                            || CurrentProcessVariation.Value == "RETURNDELIVERY"
                            || CurrentProcessVariation.Value == "INCOMINGINVOICE")))
                    {
                        account = ProcessController.GetExpenseAccountFromSupply(_dataCollection, person, position.Supply);
                    }
                    else
                    {
                        account = ProcessController.GetIncomeAccountFromArticle(_dataCollection, person, position.ArticleSummary);
                    }

                    // An account only counts if it carries a tax, because the position's tax is
                    // taken from it. An account without a tax is treated like no account.
                    if (account != null && account.Tax != null)
                    {
                        position.SetAccount(account);
                        position.SetTax(account.Tax, false);
                        // Records that the account came from the lookup, as opposed to the
                        // fallback branch below.
                        position.IsAccountFromArticle = true;

                        if (position.IsStored)
                        {
                            position.HasChanged = true;
                        }
                    }
                    else
                    {
                        // Without a usable account, only positions that already had one are reset
                        // to no account and the process tax. Positions that never had an account
                        // are not touched and not flagged as changed.
                        if (position.Account != null)
                        {
                            position.SetAccount(null);
                            position.SetTax(CurrentProcess.Tax, false);
                            position.IsAccountFromArticle = false;

                            if (position.IsStored)
                            {
                                position.HasChanged = true;
                            }
                        }
                    }
                }

                // The refresh runs whenever positions exist, even if no position was modified.
                RefreshDataGridPositions(null);
            }
        }
        #endregion
        #region Currency

        /// <summary>
        /// Gets or sets the CurrentCurrency for this Process.
        /// </summary>
        public Currency CurrentCurrency
        {
            get { return _currentCurrency; }
            set
            {
                // A null currency is stored, but RenderCurrency leaves the own labels untouched.
                // The subgroup control still receives the null value.
                _currentCurrency = value;

                RenderCurrency(this._currentCurrency);
				this.PositionSubGroupItemUserControl.RenderCurrency(this._currentCurrency);
            }
        }

        private Currency _currentCurrency;

        /// <summary>
        /// Gets or sets the CurrencyExchangeFactor for this Process.
        /// </summary>
        public decimal CurrencyExchangeFactor
        {
            get { return _currencyExchangeFactor; }
            // Plain storage: changing the factor does not re-price or refresh positions.
            set { _currencyExchangeFactor = value; }
        }

        private decimal _currencyExchangeFactor;

        /// <summary>
        /// Renders a given Currency.
        /// </summary>
        /// <param name="currency"></param>
        private void RenderCurrency(Currency currency)
        {
            if (currency != null)
            {
                // The translator is fetched from _dataCollection on every render. The three
                // currency labels show the ISO code, and the discount unit label shows "%".
                _controlTranslator = ControlTranslator.Instance(_dataCollection);
                _controlTranslator.TranslateLabel(LabelPositionsSubtotalProcessDiscountUnit, "%", null);
                _controlTranslator.TranslateLabel(LabelPositionsSubtotalCurrency, currency.IsoCode, null);
                _controlTranslator.TranslateLabel(LabelPositionsTaxCurrency, currency.IsoCode, null);
                _controlTranslator.TranslateLabel(LabelPositionsTotalCurrency, currency.IsoCode, null);
            }
        }
        #endregion
        #region PriceGroups

        /// <summary>
        /// Gets or sets the CurrentPriceGroup for this Process.
        /// </summary>
        public PriceGroup CurrentPriceGroup
        {
            // Plain storage: existing positions are re-priced only through
            // SetPriceGroupForPositions.
            get;
            set;
        }

        /// <summary>
        /// This redefines the PriceGroup for all Positions.
        /// </summary>
        /// <param name="priceGroup">The relevant PriceGroup.</param>
        public void SetPriceGroupForPositions(PriceGroup priceGroup)
        {
            // Same pattern as SetPricePresentationForPosition: nothing happens with no positions,
            // article positions are re-priced, stored positions are flagged, then one refresh
            // follows.
            if (_positions != null && _positions.Count > 0)
            {
                foreach (Position position in _positions)
                {
                    // Assigned before the lookup so the price comes from the new group. Positions
                    // without an article still take the group but keep their price.
                    position.PriceGroup = priceGroup;

                    if (position.ArticleSummary != null)
                    {
                        bool discountAgreement;
                        decimal priceVariationDiscount;
                        position.SinglePrice = ArticleController.GetPriceForPriceGroup(_dataCollection.Configuration, position.ArticleSummary, position.PriceGroup, position.CalculationBase, position.PricePresentation, position.Tax, CurrentDate, CurrentCustomer, _process?.Client, position.ChargedAmount, out discountAgreement, out discountAgreement, out priceVariationDiscount);
                    }

                    if (position.IsStored)
                    {
                        position.HasChanged = true;
                    }
                }

                // Fire the recalulation!
                RefreshDataGridPositions(null);
            }
        }
        #endregion
        #region Tax

        /// <summary>
        /// Gets or sets the CurrentTax of this Process.
        /// </summary>
        public Tax CurrentTax
        {
            // Plain storage: setting it does not change the tax of existing positions.
            get;
            set;
        }
        #endregion
    }
}
