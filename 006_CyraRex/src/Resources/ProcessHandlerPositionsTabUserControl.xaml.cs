/*
 * Holds the positions tab's bulk setters, the customer, process and date properties, and the
 * command availability checks. The bulk setters walk the backing position or subgroup list, apply
 * one value, flag already stored items as changed and usually refresh the grid. Setting
 * CurrentCustomer first runs the person-change flow with the old and new person. That flow may
 * reassign accounts and recalculate prices and discounts, then raises PositionsChanged and
 * refreshes. CurrentCustomer, CurrentProcess and CurrentClient also forward their values to child
 * controls. The CanExecute handlers combine read-only, full-edit, order-mode, subgroup-selection
 * and user-right checks, and several share GetSubGroupEndPoint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using AvalonDock;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using ProcessController = IxriNo.DataWarehouse.Controller.ProcessController;
using IArchiveCopy = IxriNo.DataWarehouse.Models.IArchiveCopy;
using IxriNo.DataWarehouse.Controller;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region Properties

        /// <summary>
        /// Applies the tax only to positions that have no Account set. A null or empty list skips
        /// both the loop and the grid refresh.
        /// </summary>
        public void SetTaxForPositions(Tax tax)
        {
            if (this._positions != null &&
                    this._positions.Count > 0)
            {
                foreach (Position position in this._positions.Where(p => p.Account == null))
                {
                    position.SetTax(tax, false);

                    // Only positions that are already stored get HasChanged, so unsaved positions
                    // are not flagged.
                    if (position.IsStored)
                    {
                        position.HasChanged = true;
                    }
                }

                // Refreshes once after the loop rather than per position, so the grid redraws a
                // single time for the whole batch.
                RefreshDataGridPositions(null);
            }

        }

        public CostCenter CurrentCostCenter { get; set; }

        /// <summary>
        /// Unlike the billing-type setter, this one assigns the cost center to every position,
        /// including helper positions. A null or empty list does nothing and skips the refresh.
        /// </summary>
        public void SetCostCenterForPositions(CostCenter costCenter)
        {
            if (this._positions != null &&
                    this._positions.Count > 0)
            {
                foreach (Position position in this._positions)
                {
                    position.CostCenter = costCenter;

                    if (position.IsStored)
                    {
                        position.HasChanged = true;
                    }
                }

                RefreshDataGridPositions(null);
            }
        }

        public CostCenter CurrentCounterCostCenter { get; set; }

        /// <summary>
        /// Mirrors SetCostCenterForPositions for the counter cost center: every position is
        /// updated, stored ones are flagged, then the grid refreshes once.
        /// </summary>
        public void SetCounterCostCenterForPositions(CostCenter counterCostCenter)
        {
            if (this._positions != null &&
                    this._positions.Count > 0)
            {
                foreach (Position position in this._positions)
                {
                    position.CounterCostCenter = counterCostCenter;

                    if (position.IsStored)
                    {
                        position.HasChanged = true;
                    }
                }

                RefreshDataGridPositions(null);
            }
        }

        public Warehouse CurrentSourceWarehouse { get; set; }

        public BillingType CurrentBillingType { get; set; }

        /// <summary>
        /// Sets the billing type on every subgroup and flags stored subgroups as changed. No grid
        /// refresh happens here, so callers that also change positions rely on
        /// SetBillingTypeForPositions to redraw.
        /// </summary>
        public void SetBillingTypeForPositionSubGroups(BillingType billingType)
        {
            if (this.PositionSubGroups != null &&
                    this.PositionSubGroups.Count > 0)
            {
                foreach (PositionSubGroup positionSubGroup in this.PositionSubGroups)
                {
                    positionSubGroup.BillingType = billingType;

                    if (positionSubGroup.IsStored)
                    {
                        positionSubGroup.HasChanged = true;
                    }
                }

            }
        }

        /// <summary>
        /// With no subgroup given, every non-helper position is updated; otherwise only positions
        /// whose SubGroupHashcode equals the subgroup's Hashcode. The filtered sequence is copied
        /// with ToList before the loop.
        /// </summary>
        public void SetBillingTypeForPositions(BillingType billingType, PositionSubGroup positionSubGroup = null)
        {
            if (this._positions != null &&
                    this._positions.Count > 0)
            {
                foreach (Position position in this._positions.Where(pos => !pos.IsHelperPosition).ToList())
                {
                    if (positionSubGroup == null || positionSubGroup.Hashcode == position.SubGroupHashcode)
                    {
                        position.BillingType = billingType;

                        // Seeds a missing daily flat rate from the undiscounted first-day net
                        // subtotal. For example, a rate of 0 and a subtotal of 120 becomes 120,
                        // and an existing non-zero rate is kept.
                        if (position.DailyFlatRate == 0)
                        {
                            position.DailyFlatRate = position.SubtotalNetFirstDayNotDiscounted;
                        }

                        // Any billing type other than FlatRate clears the rate again. So the
                        // seeded 120 survives only when switching to FlatRate, and other types
                        // always end with 0.
                        if (billingType != BillingType.FlatRate)
                        {
                            position.DailyFlatRate = 0;
                        }

                        if (position.IsStored)
                        {
                            position.HasChanged = true;
                        }
                    }
                }

                RefreshDataGridPositions();
            }
        }

        /// <summary>
        /// Does nothing unless the owner window is visible, a new person is given and positions
        /// exist. Dialogs therefore only appear while the tab is shown to the user.
        /// </summary>
        private void OnPersonChanged(Person oldPerson, Person newPerson)
        {
            try
            {
                if (this._owner != null &&
                        this._owner.IsVisible &&
                        newPerson != null &&
                        this.Positions != null &&
                        this.Positions.Count > 0)
                {
                    // Offers account reassignment only when the fiscal-unity flag differs between
                    // old and new person while both have the same country ISO code.
                    if (oldPerson != null &&
                              oldPerson.IsFiscalUnity != newPerson.IsFiscalUnity &&
                              oldPerson.Country.IsoCode == newPerson.Country.IsoCode)
                    {
                        OnPersonChangedAccountCalculationDialog(newPerson);
                    }

                    // Price and discount recalculation need full-edit mode and a previous person.
                    // The price dialog is asked before the discount dialog, and changes stays true
                    // once either answer is Yes.
                    if (this._fullEdit && oldPerson != null)
                    {
                        bool changes = false;

                        changes = OnPersonChangedPriceCalculationDialog(newPerson, changes);
                        changes = OnPersonChangedDiscountCalculationDialog(newPerson, changes);

                        if (changes)
                        {
                            // Listeners get the whole backing position list, not only the
                            // recalculated article positions.
                            this.PositionsChanged?.Invoke(this, this._positions);

                            RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs or recalculation is logged and swallowed, so the
                // customer setter still goes on to store the new person.
                ex.Log();
            }
            finally
            {
                // The splash screen is shown inside the Yes branches of the recalculation dialogs.
                // Stopping it here closes it on every exit path, including exceptions, and it is
                // called even when no splash was shown.
                SplashScreenFactory.StopSplashScreen();

            }
        }

        /// <summary>
        /// On Yes, hands the new person to SetAccountForPositionsByCustomer. On No, positions keep
        /// their accounts.
        /// </summary>
        private void OnPersonChangedAccountCalculationDialog(Person newPerson)
        {
            if (PopupControls.YesNoDialogue(this._owner, 
                                                    this._dataCollection.Configuration,
                                                    this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPersonAccountInPositions"), 
                                                    this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPersonAccountInPositionsHeadline")) ==
                            MessageBoxResult.Yes)
            {
                if (newPerson != null)
                {
                    SetAccountForPositionsByCustomer(newPerson);
                }

            }
        }


        /// <summary>
        /// On Yes, works only on article positions that have an ArticleSummary. It applies
        /// per-article-type discounts to those whose current price is discountable, then
        /// recalculates prices for all of them. Returns true on Yes, otherwise the incoming changes
        /// value unchanged.
        /// </summary>
        private bool OnPersonChangedDiscountCalculationDialog(Person newPerson, bool changes)
        {
            if (PopupControls.YesNoDialogue(this._owner, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionRecalculateDiscount"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("RecalculateDiscount")) == MessageBoxResult.Yes)
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);

                List<Position> positions = new List<Position> (this._positions.Where(p => p.PositionType == PositionType.Article && p.ArticleSummary != null));

                Dictionary<ArticleType, decimal> discounts = ProcessController.GetDiscountsForPerson(newPerson);

                // Defaults are used when no client or process is set: no client, the current time
                // as the price date, and PriceGroup1. A set process supplies its own date and
                // price group.
                Client client = null;
                DateTime? processDate = DateTime.Now;
                PriceGroup priceGroup = PriceGroup.PriceGroup1;

                if (this._client != null)
                {
                    client = this._client;
                }

                if (this._process != null)
                {
                    processDate = this._process.Date;
                    priceGroup = this._process.PriceGroup;
                }

                foreach (Position position in positions)
                {
                    // The price is fetched here only to decide discountability. Positions with no
                    // price or a non-discountable price keep their current discount.
                    Price price = position.ArticleSummary.GetPrice(processDate, position.CalculationBase, priceGroup, newPerson, client, position.ChargedAmount);

                    if (price != null && price.IsDiscountable)
                    {
                        ProcessController.SetDiscountForPositionByArticleDiscounts(this._client, discounts, position.ArticleSummary, position);
                    }
                }

                // Recalculation runs over every filtered article position, not only those that
                // just received a discount.
                ProcessController.RecalculatePositionsPrice(this._dataCollection, "RecalculatePositionsPrice-PersonChanged", this._process, positions, newPerson);

                changes = true;
            }

            return changes;
        }

        /// <summary>
        /// On Yes, shows the splash screen and recalculates prices for article positions with an
        /// ArticleSummary. Returns true on Yes, otherwise passes through the incoming changes
        /// value.
        /// </summary>
        private bool OnPersonChangedPriceCalculationDialog(Person newPerson, bool changes)
        {
            if (PopupControls.YesNoDialogue(this._owner, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionRecalculatePrices"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("RecalculatePrices")) == MessageBoxResult.Yes)
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);

                List<Position> positions = new List<Position> (this._positions.Where(p => p.PositionType == PositionType.Article && p.ArticleSummary != null));
                ProcessController.RecalculatePositionsPrice(this._dataCollection, "RecalculatePositionsPrice-PersonChanged", this._process, positions, newPerson);

                changes = true;
            }

            return changes;
        }

        public Person CurrentCustomer
        {
            get
            {
                return this._currentCustomer;
            }
            set
            {
                // Must run before the field is overwritten, because the dialogs compare the
                // previous customer with the new one.
                OnPersonChanged(this._currentCustomer, value);

                this._currentCustomer = value;


                if (this._currentCustomer != null &&
                        this._dataCollection != null)
                {
                    // An archive copy is resolved through its SourceHashcode, so the language
                    // comes from the source person rather than the copy.
                    Person person = this._dataCollection.GetPerson(
                                         this._currentCustomer is IArchiveCopy ?
                                                 (this._currentCustomer as IArchiveCopy).SourceHashcode :
                                                 this._currentCustomer.Hashcode,
                                         true);

                    // The language combo box is only changed when the looked-up person has a
                    // default UI language; otherwise the current selection stays.
                    if ((person != null) && (person.DefaultUILanguage != null))
                    {
                        this.ComboBoxLanguage.SelectedItem = person.DefaultUILanguage;
                    }
                }

                // Forwarded even when the new customer is null, so the subgroup control always
                // matches this tab.
                this.PositionSubGroupItemUserControl.ProcessPerson = this._currentCustomer;
            }
        }

        /// <summary>
        /// Defaults are Offer and SellingProcess. These drive CanAddPositionRevision, CanReserve
        /// and the process-type checks below.
        /// </summary>
        public ProcessVariation CurrentProcessVariation { get; set; } = ProcessVariation.Offer;
        public ProcessType CurrentProcessType { get; set; } = ProcessType.SellingProcess;

        public ProcessProject CurrentProcessProject
        {
            get
            {
                return this._processProject;
            }
            set
            {
                this._processProject = value;
            }
        }

        /// <summary>
        /// Besides storing the process, hands it to the subgroup and instance-chooser controls. The
        /// discount recalculation also reads its date and price group.
        /// </summary>
        public Process CurrentProcess
        {
            get
            {
                return this._process;
            }
            set
            {
                this._process = value;

                this.PositionSubGroupItemUserControl.Process = this._process;
                this.InstanceChooseUserControl.Process = this._process;
            }
        }

        public Client CurrentClient
        {
            get
            {
                return this._client;
            }
            set
            {
                // Forwarded to the subgroup control; the discount recalculation also passes this
                // client to the price and discount calls.
                this._client = value;

                this.PositionSubGroupItemUserControl.ProcessClient = this._client;
            }
        }

        public DateTime? CurrentDate
        {
            get
            {
                return this._date;
            }
            set
            {
                // Every assignment, even of the same date, resets the warranty state of all
                // positions against the new date.
                this._date = value;

                PositionController.ResetIsWarranty(this._positions, this._date);
            }
        }
        /// <summary>
        /// Raises PropertyChanged only when the value really changes, so bindings are not refreshed
        /// for identical totals. SumOrdered and SumInquired follow the same rule.
        /// </summary>
        public decimal SumAmount
        {
            get
            { return this._sumAmount; }
            set
            {
                if (this._sumAmount != value)
                {
                    this._sumAmount = value;
                    OnPropertyChanged("SumAmount");
                }
            }
        }

        public decimal SumOrdered
        {
            get
            { return this._sumOrdered; }
            set
            {
                if (this._sumOrdered != value)
                {
                    this._sumOrdered = value;
                    OnPropertyChanged("SumOrdered");
                }
            }
        }

        public decimal SumInquired
        {
            get
            { return this._sumInquired; }
            set
            {
                if (this._sumInquired != value)
                {
                    this._sumInquired = value;
                    OnPropertyChanged("SumInquired");
                }
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// These wrappers expose the command fields as properties so they can be bound or replaced
        /// from outside.
        /// </summary>
        public RoutedCommand CommandEditSubGroupProperty
        {
            get { return this.CommandEditSubGroup; }
            set { this.CommandEditSubGroup = value; }
        }

        public RoutedCommand CommandDeleteSubGroupProperty
        {
            get { return this.CommandDeleteSubGroup; }
            set { this.CommandDeleteSubGroup = value; }
        }

        public RoutedCommand CommandMoveSubGroupUpProperty
        {
            get { return this.CommandMoveSubGroupUp; }
            set { this.CommandMoveSubGroupUp = value; }
        }

        public RoutedCommand CommandMoveSubGroupDownProperty
        {
            get { return this.CommandMoveSubGroupDown; }
            set { this.CommandMoveSubGroupDown = value; }
        }

        public RoutedCommand CommandAddSubGroupProperty
        {
            get { return CommandAddSubGroup; }
            set { this.CommandAddSubGroup = value; }
        }

        public RoutedCommand CommandAddSubGroupChildProperty
        {
            get { return CommandAddSubGroupChild; }
            set { this.CommandAddSubGroupChild = value; }
        }

        /// <summary>
        /// Returns false only when subgroups are in use, the setting restricts positions to end
        /// points, and the selection is not exactly one subgroup or the selected subgroup has
        /// children. For example, one selected subgroup with two child subgroups gives false.
        /// Without subgroups it always returns true.
        /// </summary>
        public bool GetSubGroupEndPoint()
        {
            if (this._useSubGroups &&
                    this._dataCollection.IxriNoSettings.RestrictPositionsToSubGroupEndPoint &&
                    (this.SelectedSubGroups.Count != 1 ||
                     this.PositionSubGroups.Count(psg => psg.ParentPositionSubGroup == this.SelectedSubGroups[0]) != 0)
                )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Besides answering the command query, stores the result in QuickAddEnable so quick-add
        /// follows the same rule.
        /// </summary>
        public void CanAddArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            this.QuickAddEnable = e.CanExecute = this.CanAddArticles();
        }

        public bool CanAddArticles()
        {
            // Requires editable full-edit mode outside order mode and a valid end point. When
            // subgroups are used, at least one subgroup must be selected.
            return !IsReadOnly &&
                       this._fullEdit &&
                       !this._orderMode &&
                       GetSubGroupEndPoint() &&
                       (!this._useSubGroups || (this.SelectedSubGroups != null &&
                      this.SelectedSubGroups.Count > 0));
        }

        private void CanAddArticlesToContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires exactly one selected grid item that is a non-helper position, and only for
            // rental, selling or service processes.
            e.CanExecute = !IsReadOnly &&
                                this._fullEdit &&
                                !this._orderMode &&
                                (this.DataGridArticles.SelectedItems?.Count == 1 &&
                                 this.DataGridArticles.SelectedItem is Position position &&
                                 !position.IsHelperPosition &&
                                 this.CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessType.ServiceProcess));
        }

        private void CanCreateAddArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same as adding articles, plus the ARTICLE CREATE right.
            e.CanExecute = CanAddArticles() && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE");
        }

        private void CanAddPositionRevision(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reuses the position check, then narrows it to offers and inquiries; a null variation
            // compares unequal to true and yields false.
            this.CanAddPosition(sender, e);

            e.CanExecute = e.CanExecute &&
                            CurrentProcessVariation?.In(ProcessVariation.Offer, ProcessVariation.Inquiry) == true;
        }

        private void CanAddPosition(object sender, CanExecuteRoutedEventArgs e)
        {
            // Like CanAddArticles, but needs the PROCESS CONFIGURABLE_POSITIONS right instead of
            // anything article-related.
            e.CanExecute = !IsReadOnly &&
                                this._fullEdit &&
                                !this._orderMode &&
                                GetSubGroupEndPoint() &&
                                UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONFIGURABLE_POSITIONS") &&
                                (!this._useSubGroups || (this.SelectedSubGroups != null &&
                                 this.SelectedSubGroups.Count > 0));
        }

        private void CanAddDownPayment(object sender, CanExecuteRoutedEventArgs e)
        {
            // The only condition for down payments is that the tab is not read-only.
            e.CanExecute = !IsReadOnly;
        }

        private void CanAddText(object sender, CanExecuteRoutedEventArgs e)
        {
            // Text and subtotal entries skip the full-edit and order-mode checks. They only need
            // an editable tab, a valid end point and, with subgroups, a selection.
            e.CanExecute = !IsReadOnly &&
                                GetSubGroupEndPoint() &&
                                (!this._useSubGroups || (this.SelectedSubGroups != null &&
                                 this.SelectedSubGroups.Count > 0));
        }

        private void CanAddSubtotal(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly &&
                            GetSubGroupEndPoint() &&
                            (!this._useSubGroups || (this.SelectedSubGroups != null &&
                             this.SelectedSubGroups.Count > 0));
        }

        private void CanAddLine(object sender, CanExecuteRoutedEventArgs e)
        {
            // Because && binds tighter than ||, the null check on the first selected subgroup
            // applies only when subgroups are in use. Without subgroups the right-hand part is
            // true.
            e.CanExecute = !IsReadOnly &&
                            GetSubGroupEndPoint() &&
                            (!this._useSubGroups || (this.SelectedSubGroups != null &&
                              this.SelectedSubGroups.Count > 0) && this.SelectedSubGroups[0] != null);
        }

        private void CanAddWrap(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as CanAddLine, including the first-selected-subgroup null check when
            // subgroups are used.
            e.CanExecute = !IsReadOnly &&
                            GetSubGroupEndPoint() &&
                            (!this._useSubGroups || (this.SelectedSubGroups != null &&
                              this.SelectedSubGroups.Count > 0) && this.SelectedSubGroups[0] != null);
        }

        private void CanAddSubGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the child, edit and delete checks, adding a top-level subgroup does not
            // require subgroups to be in use already.
            e.CanExecute = !IsReadOnly && this._fullEdit && !this._orderMode &&
                                UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");

        }

        private void CanAddSubGroupChild(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && this._fullEdit && !this._orderMode && this._useSubGroups &&
                                UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");
        }

        private void CanEditSubGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected subgroup plus the EDITPOSITIONSUBGROUPS right.
            e.CanExecute = !IsReadOnly && this._fullEdit && !this._orderMode && this._useSubGroups &&
                                this.SelectedSubGroups.Count == 1 &&
                                UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");

        }

        private void CanDeleteSubGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // When the command comes from a button bound to a subgroup, that subgroup is the
            // target, so no selection is required.
            if ((e.OriginalSource as Button)?.DataContext is PositionSubGroup)
            {
                e.CanExecute = !IsReadOnly && this._fullEdit && !this._orderMode && this._useSubGroups &&
                                   this.PositionSubGroups.Count > 1 &&
                                   UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");
                return;
            }

            // Otherwise exactly one subgroup must be selected. Both paths require more than one
            // subgroup, so the last remaining subgroup can never be deleted.
            e.CanExecute = !IsReadOnly && this._fullEdit && !this._orderMode && this._useSubGroups &&
                       this.SelectedSubGroups?.Count == 1 &&
                        this.PositionSubGroups.Count > 1 &&
                       UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");
        }

        private void CanAddTransportInsurance(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            if (this.CurrentCustomer != null)
            {
                // Archive copies are resolved through SourceHashcode. Without a customer or a
                // matching Customer record the command stays disabled.
                Customer processCustomer = this._dataCollection.GetPersonCustomer(this.CurrentCustomer is IArchiveCopy ? (this.CurrentCustomer as IArchiveCopy).SourceHashcode : this.CurrentCustomer.Hashcode);

                if (processCustomer != null)
                {
                    bool transportationSelfInsured = processCustomer.TransportationSelfInsured;

                    // Self-insured customers cannot get transport insurance, and only rental,
                    // selling and service processes allow it.
                    canExecute = !IsReadOnly && this._fullEdit && !transportationSelfInsured &&
                                CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessType.ServiceProcess);
                }
            }

            e.CanExecute = canExecute;
        }

        private void CanHidePosition(object sender, CanExecuteRoutedEventArgs e)
        {
            // Hiding positions, hiding prices, hiding on packing lists, day factors and discounts
            // all need at least one selected row in an editable full-edit tab.
            e.CanExecute = !IsReadOnly && this._fullEdit &&
                                    this.DataGridArticles != null &&
                                    this.DataGridArticles.SelectedItems != null &&
                                    this.DataGridArticles.SelectedItems.Count > 0;
        }

        private void CanHidePrices(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && this._fullEdit &&
                                    this.DataGridArticles != null &&
                                    this.DataGridArticles.SelectedItems != null &&
                                    this.DataGridArticles.SelectedItems.Count > 0 &&
                                    this.DataGridArticles.SelectedItems.OfType<Position>().All(pos => pos.BillingType.In(BillingType.Normal));
        }

        private void CanHideOnPackingList(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && this._fullEdit &&
                                    this.DataGridArticles != null &&
                                    this.DataGridArticles.SelectedItems != null &&
                                    this.DataGridArticles.SelectedItems.Count > 0 &&
                                    !this.DataGridArticles.SelectedItems.Cast<Position>().Any(p => p.IgnoreForDelivery == true);
        }

        private void CanValidate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanValidate();
        }

        public bool CanValidate()
        {
            // Validation depends only on the read-only state.
            return !IsReadOnly;
        }

        public bool CanReserve()
        {
            bool processIsAbleToReserve = true;

            // Offers can only be reserved when the settings enable reservation for offers; other
            // variations are not restricted here.
            if (!this._dataCollection.IxriNoSettings.EnableReservationForOffers &&
                    CurrentProcessVariation == ProcessVariation.Offer)
            {
                processIsAbleToReserve = false;
            }

            // Also requires full-edit mode and the Process EDIT right.
            return !IsReadOnly && this._fullEdit && processIsAbleToReserve &&
                    UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }

        private void CanReserve(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanReserve();
        }

        private void CanEditWorkingDaysDayFactor(object sender, CanExecuteRoutedEventArgs e)
        {
            // Day factors apply only to rental, installation, manufacturing, charter and service
            // processes, and need a selection.
            e.CanExecute = !IsReadOnly && this._fullEdit &&
                                    (this.CurrentProcessType == ProcessType.RentalProcess ||
                                     this.CurrentProcessType == ProcessType.InstallationProcess ||
                                     this.CurrentProcessType == ProcessType.ManufacturingProcess ||
                                     this.CurrentProcessType == ProcessType.CharterProcess ||
                                     this.CurrentProcessType == ProcessType.ServiceProcess) &&
                                    (this.DataGridArticles != null) &&
                                    (this.DataGridArticles.SelectedItems != null) &&
                                    this.DataGridArticles.SelectedItems.Count > 0;
        }

        private void CanDiscount(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && this._fullEdit && this.DataGridArticles != null &&
                                this.DataGridArticles.SelectedItems != null &&
                                this.DataGridArticles.SelectedItems.Count > 0;
        }

        private void CanUseProcessDiscount(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs no selection, since the discount applies to the process as a whole, plus the
            // PROCESS PROCESSDISCOUNT right.
            e.CanExecute = !IsReadOnly && 
                           this._fullEdit && 
                           UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "PROCESSDISCOUNT");
        }

        #endregion
    }
}
