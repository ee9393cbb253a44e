/*
 * Fills the positions calculation control with data. AugmentForm is the entry point. It loads the
 * billing baskets in the current credit-note mode, taken from the process project if one is given
 * or from the first process otherwise, and then loads the positions of those baskets. Next it
 * turns each process's positions into BillingPosition rows, disables the rows already invoiced,
 * and redraws the grids and summaries. The methods share the fields _processes, _positions,
 * _processPositions, _billingPositions and _billingBaskets, so they depend on the order
 * AugmentForm calls them in. _isAugmented is set false at the start of each augment step and true
 * again at its end.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;

#endregion Imports

namespace IxriNo.Visuals.Resources
{
    /// <summary>   A positions calculation user control.
    ///             
    ///             </summary>
    public partial class PositionsCalculationUserControl : UserControl
    {
        #region Methods

        /// <summary>
        /// Sets the text of labels, buttons, checkboxes and tooltips from translation codes through
        /// the ControlTranslator instance for _dataCollection. Currency unit labels are not
        /// translated; they get the default currency symbol. It reads _isCreditNoteMode, so that
        /// flag must be set before this runs.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator ct = ControlTranslator.Instance(_dataCollection);

            ct.TranslateLabel(LabelBillingType, "FormBillingType");
            ct.TranslateLabel(LabelProcessDailyFlatRate, "FormDailyFlatRate");
            ct.TranslateLabel(LabelSubGroups, "FormSubGroups");

            ct.TranslateLabel(NoDataLabel, "NoDataFound");
            ct.TranslateButton(ButtonSetPositionDiscount, "ButtonPositionsDiscount");
            ct.TranslateButton(ButtonSetPositionDiscount2, "ButtonPositionsDiscount2");

            ct.TranslateLabel(LabelHeaderDailyRate, "GridDailyTotalDue");
            // The column header and its info icon use the same tooltip code, so they show the same
            // text.
            LabelHeaderDailyRate.ToolTip = ct.TranslateCode("ToolTipBillingDailyRate");
            InfoBillingDailyRate.ToolTip = ct.TranslateCode("ToolTipBillingDailyRate");

            ct.TranslateLabel(LabelHeaderTotalValues, "GridTotalDue");

            ct.TranslateLabel(LabelInfoMessage, "InfoMessageOnlyCalculatedPositionsShown");
            ct.TranslateLabel(LabelSummaryTotalFlatRateNetNotDiscounted, "FormTotalFlatRateNetNotDiscounted");
            ct.TranslateLabel(LabelSummaryTotalNetNotDiscounted, "FormTotalNotFlatRateNetNotDiscounted");
            ct.TranslateLabel(LabelSummaryProcessDiscount, "FormProcessDiscount");
            ct.TranslateLabel(LabelSummaryProcessDiscountValue, "");
            ct.TranslateLabel(LabelSummaryTotalNetDiscounted, "FormTotalNet");
            ct.TranslateLabel(LabelSummaryTotalTaxValue, "FormTaxSumValue");
            ct.TranslateLabel(LabelSummaryTotalGross, "FormTotalGross");
            ct.TranslateLabel(LabelSummaryTotalListPrice, "FormTotalListPrice");
            ct.TranslateLabel(LabelSummaryTotalListPriceDiscounted, "FormTotalListPriceDiscounted");
            ct.TranslateLabel(LabelSummaryTotalPurchasingPrice, "FormTotalPurchasePrice");
            ct.TranslateButton(ButtonMarkAsCalculated, "ButtonMarkAsCalculated");

            //Set Unit for grids
            LabelSummaryDailyRateNetUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            // Every daily and total summary unit label below gets the same symbol from
            // IxriNoSettings.DefaultCurrency, so all amounts are shown in one currency.
            LabelSummaryDailyRateProcessDiscountValueUnit.Content =
                _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryDailyRateNetDiscountedUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryDailyRateTaxValueUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryDailyRateGrossUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryDailyListPriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryDailyListPriceDiscountedUnit.Content =
                _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryDailyPurchasingPriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;

            LabelSummaryTotalNetNotDiscountedUnit.Content =
                _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryTotalProcessDiscountValueUnit.Content =
                _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryTotalProcessNetDiscountedUnit.Content =
                _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryTotalProcessTaxValueUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryTotalProcessGrossUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryTotalListPriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryTotalListPriceDiscountedUnit.Content =
                _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;
            LabelSummaryTotalPurchasingPriceUnit.Content =
                _dataCollection.IxriNoSettings.DefaultCurrency.Symbol;

            ct.TranslateLabel(LabelCalculateUntilSet, "FormDragPositionsToBillingBasket");
            ct.TranslateButton(ButtonAddToBasketPositionAll, "GridAll");
            ct.TranslateButton(ButtonAddToBasketPositionVisible, "GridAllVisible");
            ct.TranslateLabel(LabelBillingBaskets, "FormBillingBaskets");
            ct.TranslateLabel(NoBillingBasketsDataLabel, "NoDataFound");
            ct.TranslateLabel(NoBillingBasketPositionsDataLabel, "NoDataFound");
            ct.TranslateButton(ButtonNewBillingBasket, "ButtonNew");
            ct.TranslateButton(ButtonEditBillingBasket, "ButtonEdit");
            ct.TranslateButton(ButtonDeleteBillingBasket, "ButtonDelete");
            ct.TranslateLabel(LabelBillingBasketPositions, "FormBillingBasketPositions");
            ct.TranslateCheckbox(CheckBoxShowFlatRateChildPositions, "CheckBoxShowFlatRateChilds");
            ct.TranslateButton(ButtonNewBillingBasketTextPosition, "ButtonNewTextPosition");
            ct.TranslateButton(ButtonNewBillingBasketFlatRatePosition, "ButtonNewFlatRate");
            ct.TranslateButton(ButtonDeleteBillingBasketPosition, "ButtonDelete");

            DatePickerPlanBillingDate.ToolTip = ct.TranslateCode("GridBillUntil");
            ct.TranslateToolTipOfButton(ButtonPlanBillingSetDate, "ToolTipSetPlanBillingDate");
            ct.TranslateToolTipOfButton(ButtonPlanBillingSetDayFactor, "ToolTipSetPlanBillingDayFactor");


            //Buttons
            if (_isCreditNoteMode)
            {
                // Credit-note mode uses its own translation code for the max-values button; any
                // other mode uses the standard code.
                ct.TranslateButton(ButtonPlanBillingMaxValues, "ButtonPlanBillingMaxValuesCreditNote");
            }
            else
            {
                ct.TranslateButton(ButtonPlanBillingMaxValues, "ButtonPlanBillingMaxValues");
            }
            ct.TranslateButton(ButtonProformaInvoice, "ButtonProformaInvoice");
            ct.TranslateButton(ButtonInvoice, "ButtonInvoice");
            ct.TranslateButton(ButtonCreditNote, "ButtonCreditNote");
            ct.TranslateLabel(LabelAutoInvoice, "FormAutoInvoice");
            ct.TranslateLabel(LabelLastAutoInvoice, "FormLastAutoInvoice");
            ct.TranslateLabel(LabelNextAutoInvoice, "FormNextAutoInvoice");
            ct.TranslateLabel(LabelPauseAutoInvoice, "FormPauseAutoInvoice");

            ExpanderButtonTreeViews.Text = ct.TranslateCode("ButtonProcessesAndSubGroups");
        }

        /// <summary>   Augment form.
        ///             
        ///             </summary>
        /// <param name="processProject">   The process project.
        ///                                 </param>
        /// <param name="processes">        The processes.
        ///                                 </param>
        public void AugmentForm(ProcessProject processProject, List<Process> processes)
        {
            // The flag stays false while baskets, positions and grids are being built, and is set
            // true only after the summary has been calculated.
            _isAugmented = false;
            _processProject = processProject;

            // With no project, the baskets are tied to a single process: the first in the list. If
            // the list is empty, no load is made, and the filter below compares each basket's
            // Process with null.
            if (_processProject == null)
            {
                if (processes.Any())
                {
                    // The filter is built as a text condition: the first process's hashcode in
                    // quotes, and IsCreditNote as 1 in credit-note mode or 0 otherwise.
                    DataCollection.CurrentInstance.GenericStorableController.LoadAll<BillingBasket>(null, null,
                        "ProcessHashcode = '" + processes.First().Hashcode + "' AND IsCreditNote = " +
                        (_isCreditNoteMode ? "1" : "0"), true);
                }

                // After the load, the baskets are picked from the in-memory
                // _dataCollection.BillingBaskets. For example, outside credit-note mode only
                // baskets with IsCreditNote false that belong to the first process are kept.
                _billingBaskets =
                    _dataCollection.BillingBaskets.Where(
                        b =>
                            b.Process == processes.FirstOrDefault()
                            && (b.IsCreditNote == _isCreditNoteMode))
                        .ToList();
            }
            else
            {
                // With a project, baskets are loaded by the project's hashcode instead, so one set
                // of baskets covers all processes of the project.
                DataCollection.CurrentInstance.GenericStorableController.LoadAll<BillingBasket>(null, null,
                    "ProcessProjectHashcode = '" + _processProject.Hashcode + "' AND IsCreditNote = " +
                    (_isCreditNoteMode ? "1" : "0"), true);

                _billingBaskets =
                    _dataCollection.BillingBaskets.Where(
                        b => b.ProcessProject == _processProject && b.IsCreditNote == _isCreditNoteMode).ToList();
            }

            // Basket positions are loaded only when at least one basket exists, which keeps an
            // empty IN list out of the condition. For two baskets with hashcodes A and B, the
            // condition reads BillingBasketHashcode IN('A','B').
            if (_billingBaskets != null && _billingBaskets.Count > 0)
            {
                DataCollection.CurrentInstance.GenericStorableController.LoadAll<BillingBasketPosition>(
                    null,
                    null,
                    "BillingBasketHashcode IN(" + string.Join(",", _billingBaskets.Select(bb => "'" + bb.Hashcode + "'")) + ")",
                    true);
            }

            // The processes are augmented first because RenderForm, the basket grid and the
            // summary all read the positions and billing positions built here.
            AugmentProcesses(processes);
            RenderForm();
            RenderGridBillingBaskets();
            CalculateSummaryValues();

            _isAugmented = true;
        }

        private void AugmentProcesses(List<Process> processes)
        {
            // ResetPositions replaces the three position collections; it does not touch
            // _processes, so each AugmentProcess call below appends to that list.
            ResetPositions();
            foreach (Process process in processes)
            {
                AugmentProcess(process, true);
            }

            RefreshFilteredProcesses();

            // Outside billing mode, with exactly one process collected, the form takes its billing
            // type from that process. For a flat-rate process it also takes the daily rate,
            // computed as the first-day subtotal of the process's positions.
            if (!_isBilling && _processes.Count == 1)
            {
                Process process = processes.FirstOrDefault();

                if (process != null)
                {
                    ComboBoxBillingType.SelectedItem = process.BillingType;

                    if (process.BillingType == BillingType.FlatRate)
                    {
                        NumericTextBoxDailyFlatRate.Value =
                            Process.CalculateSubtotalByBillingTypeFirstDay(process.Positions, BillingType.FlatRate);
                    }

                    // The control-wide date and person come from the process.
                    // PositionsToBillingPosition later uses them for positions outside billing
                    // mode.
                    CurrentDate = process.Date;
                    CurrentPerson = process.Person;
                }
            }
            else
            {
                // In billing mode, or with several processes, date and person come from the first
                // process in the list. An empty list leaves both unchanged.
                if (processes.Count > 0)
                {
                    Process process1 = processes.First();
                    CurrentDate = process1.Date;
                    CurrentPerson = process1.Person;
                }
            }

            // The tree view gets the collected process list and the context menu. After that, the
            // stored basket positions are matched against the billing positions built above.
            TreeViewProcesses.AugmentForm(_processes, _processContextMenu);
            AugmentBillingBasketPositions();
        }

        /// <summary>
        /// Registers one process in _processes and builds its billing positions. Because of the
        /// Dictionary.Add in AugmentPositions, the same process must not be passed twice between
        /// calls to ResetPositions.
        /// </summary>
        private void AugmentProcess(Process process, bool calculateInvoiced = true)
        {
            _isAugmented = false;
            _processes.Add(process);
            AugmentPositions(process, process.Positions, calculateInvoiced);
            _isAugmented = true;
        }

        /// <summary> Augment position sub groups.
        ///           </summary>
        /// <param name="positionSubGroups">    Groups the position subs belongs to.
        ///                                     </param>
        public void AugmentPositionSubGroups(List<PositionSubGroup> positionSubGroups)
        {
            _isAugmented = false;
            // Passes the subgroups to the subgroup tree view. The second argument is always true
            // here.
            TreeViewSubGroups.AugmentForm(positionSubGroups, true);

            _isAugmented = true;
        }

        /// <summary> Reset the positions.
        ///           </summary>
        public void ResetPositions()
        {
            // New instances are created rather than existing ones cleared, so any code still
            // holding the old collections keeps their old content.
            _positions = new StorableDictionary<Position>();
            _processPositions = new Dictionary<Process, IndexedStorableDictionary<Position>>();
            _billingPositions = new List<BillingPosition>();
        }

        /// <summary>
        /// Acts only in credit-note mode: it hides the proforma and invoice buttons and shows the
        /// credit note button. In any other mode it leaves visibility as it is.
        /// </summary>
        public void HandleCreditNoteMode()
        {
            if (_isCreditNoteMode)
            {
                ButtonProformaInvoice.Visibility = Visibility.Collapsed;
                ButtonInvoice.Visibility = Visibility.Collapsed;
                ButtonCreditNote.Visibility = Visibility.Visible;
            }
        }

        /// <summary>   Augment positions.
        ///             
        ///             </summary>
        /// <param name="process">              The process.
        ///                                     </param>
        /// <param name="positions">            The positions.
        ///                                     </param>
        /// <param name="calculateInvoiced">    True to calculate invoiced.
        ///                                     </param>
        public void AugmentPositions(Process process, IndexedStorableDictionary<Position> positions,
            bool calculateInvoiced = true)
        {
            _isAugmented = false;

            // In billing mode, each down payment adds two virtual root positions, one for its
            // invoice and one for its credited invoice. They are kept in
            // _createdDownPaymentPositions as well as in _positions.
            if (_isBilling)
            {
                List<Position> downPaymentPositions = new List<Position>();
                foreach (DownPayment downPayment in process.DownPayments)
                {
                    downPaymentPositions.Add(downPayment.VirtualInvoiceRootPosition);
                    downPaymentPositions.Add(downPayment.VirtualCreditedInvoiceRootPosition);
                }

                _createdDownPaymentPositions.AddRange(downPaymentPositions);
                _positions.AddRange(downPaymentPositions);
            }

            _positions.AddRange(positions);
            // Dictionary.Add throws an ArgumentException if this process already has an entry.
            _processPositions.Add(process, positions);

            // The conversion runs over the accumulated _positions collection. Its result is
            // appended to _billingPositions and is also the set checked for invoicing below.
            List<BillingPosition> newBillingPositions = PositionsToBillingPosition(_positions);
            _billingPositions.AddRange(newBillingPositions);

            //Mark as invoiced
            if (calculateInvoiced)
            {
                // The controller returns a map from position hashcode to invoiced state for this
                // process. A hashcode missing from the map counts as not invoiced, because
                // GetValueOrDefault falls back to false.
                Dictionary<string, bool> invoiceStatus = ArticleDeliveryController.PositionIsInvoiced(_dataCollection,
                    process,
                    newBillingPositions.Select(bp => bp.Position.Hashcode).ToList());

                foreach (BillingPosition billingPosition in newBillingPositions)
                {
                    if (invoiceStatus.GetValueOrDefault(billingPosition.Position.Hashcode, false))
                    {
                        // Rows already invoiced are disabled, so they stay visible but cannot be
                        // billed again.
                        billingPosition.IsEnabled = false;
                    }
                }
            }

            //Augment prices
            PartialRuntimeController.AugmentArticleDeliveryStatusHelper(_dataCollection, _processes, _billingPositions, _isCreditNoteMode);

            //Redraw positions
            RerenderDataGridBillingPositions();

            //Calculate Summary
            CalculateSummaryValues();

            // add propertyChangedEventHandler
            AddPropertyChangedEvent();

            _isAugmented = true;
        }

        private void AugmentBillingBasketPositions()
        {
            // Keeps only the stored basket positions whose basket is in _billingBaskets.
            // PartialRuntimeController.AugmentBillingBasketPositions then relates them to
            // _positions and _billingPositions, and the result is appended to
            // _billingBasketPositions. That list is not reset by ResetPositions.
            List<BillingBasketPosition> billingBasketPositions = _dataCollection.BillingBasketPositions
                .Where(b => _billingBaskets.Contains(b.BillingBasket)).ToList();

            billingBasketPositions = PartialRuntimeController.AugmentBillingBasketPositions(_dataCollection,
                billingBasketPositions, _positions, _billingPositions);

            _billingBasketPositions.AddRange(billingBasketPositions);
        }

        /// <summary> Augment process discount.
        ///           </summary>
        /// <param name="processDiscount">  The process discount.
        ///                                 </param>
        public void AugmentProcessDiscount(decimal processDiscount)
        {
            // Stores the new discount and recalculates the summary at once, so the discount values
            // shown always match the stored discount.
            _isAugmented = false;
            _processDiscount = processDiscount;
            CalculateSummaryValues();
            _isAugmented = true;
        }

        #region Helper methods

        /// <summary> Positions to billing position.
        ///           </summary>
        /// <param name="positions">    The positions.
        ///                             </param>
        /// <returns>   A List&lt;BillingPosition&gt;.
        ///             </returns>
        private List<BillingPosition> PositionsToBillingPosition(IEnumerable<Position> positions)
        {
            // The billing type is chosen in this order: _processBillingType if it is set, then the
            // combo box selection if it is a BillingType, then Normal. For example, with no
            // process billing type and FlatRate selected, the positions are converted as FlatRate.
            BillingType billingType = _processBillingType ??
                                      (ComboBoxBillingType.SelectedItem as BillingType) ?? BillingType.Normal;

            List<BillingPosition> billingPositions =
                PartialRuntimeController.PositionsToBillingPosition(positions, _isReadOnly, billingType);

            foreach (BillingPosition bp in billingPositions)
            {
                // In billing mode, each row takes the date and person of its own position's
                // process, so rows from different processes can differ. A position without a
                // process gets null for both.
                if (_isBilling)
                {
                    bp.CurrentDate = bp.Position.Process?.Date;
                    bp.CurrentPerson = (Person)bp.Position.Process?.Person;
                }
                else
                {
                    // Outside billing mode, every row gets the control-wide CurrentDate and
                    // CurrentPerson as they are when this call runs.
                    bp.CurrentDate = CurrentDate;
                    bp.CurrentPerson = CurrentPerson;
                }
            }

            return billingPositions;
        }

        #endregion Helper methods

        #endregion Methods
    }
}
