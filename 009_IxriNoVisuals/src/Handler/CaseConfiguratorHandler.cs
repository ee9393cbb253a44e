/*
 * Holds the data for a case configuration: its overall measures, its position list and its totals
 * for purchase price, selling price before discount and setup time. CaseConfiguratorPosition keeps
 * one line of that list, with its article, amount formula, computed amount, weights, setup times,
 * prices and flags. Only PositionOrder, PositionAmountFormula, ArticleInfo and the two setup times
 * raise PropertyChanged, and only when their value really changes. The formula text, child
 * component list and negated flags are derived in getters from other members each time they are
 * read, so they never go stale.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    internal class CaseConfiguratorConfiguration
    {
        /// <summary>
        /// The constructor creates the position list so that callers can add to it at once, without
        /// a null check.
        /// </summary>
        public CaseConfiguratorConfiguration()
        {
            CaseConfiguratorPositions = new List<CaseConfiguratorPosition>();
        }

        public decimal Width { get; set; }

        public decimal Height { get; set; }

        public decimal Depth { get; set; }

        public decimal Area { get; set; }

        public decimal Circumference1 { get; set; }

        public decimal Circumference2 { get; set; }

        public decimal SideWidth { get; set; }

        public decimal GridDimension { get; set; }

        public decimal SubstructureGridDimensionX { get; set; }

        public decimal SubstructureGridDimensionY { get; set; }

        public List<CaseConfiguratorPosition> CaseConfiguratorPositions { get; set; }

        public decimal TotalPurchasingPrice { get; set; }

        public decimal TotalSellingPriceBeforeDiscount { get; set; }

        public decimal TotalSetupTime { get; set; }
    }

    /// <summary>
    /// Besides plain values, it exposes computed text and flags that are derived on each read from
    /// the article summary, the formula error and the charged state.
    /// </summary>
    internal class CaseConfiguratorPosition : INotifyPropertyChanged
    {
        /// <summary>
        /// Positions start at order 999 until one is assigned, and the setter only notifies when
        /// the number actually differs.
        /// </summary>
        private int _positionOrder = 999;
        private ArticleSummary? _articleSummary;
        private string? _positionAmountFormula = null;
        private string? _articleInfo = null;
        private decimal _articleSetupTime1;
        private decimal _articleSetupTime2;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string? propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ContainerArticleChild? ContainerArticleChild { get; set; }

        /// <summary>
        /// Unlike the notifying properties, this setter raises no PropertyChanged, even though
        /// ArticleHasChildComponents and ArticleChildComponents are computed from it.
        /// </summary>
        public ArticleSummary? ArticleSummary
        {
            get
            {
                return _articleSummary;
            }
            set
            {
                _articleSummary = value;
            }
        }

        public int PositionOrder
        {
            get
            {
                return _positionOrder;
            }
            set
            {
                if (_positionOrder != value)
                {
                    _positionOrder = value;
                    OnPropertyChanged("PositionOrder");
                }
            }
        }

        public string? PositionAmountFormula
        {
            get
            {
                return _positionAmountFormula;
            }
            set
            {
                if (_positionAmountFormula != value)
                {
                    _positionAmountFormula = value;
                    OnPropertyChanged("PositionAmountFormula");
                }
            }
        }

        public string? PositionAmountFormulaReplaced { get; set; }

        public string? PositionAmountFormulaError { get; set; }

        /// <summary>
        /// With an error, the replaced formula and the error are joined by a blank line, e.g. "2*3"
        /// and "x" give "2*3\n\nx"; without one, only the replaced formula is returned, which may
        /// be null.
        /// </summary>
        public string? PositionAmountFormulaInfo
        {
            get
            {
                if (PositionAmountFormulaHasError)
                    return PositionAmountFormulaReplaced + "\n\n" + PositionAmountFormulaError;

                return PositionAmountFormulaReplaced;
            }
        }

        /// <summary>
        /// Both a null and an empty error string count as no error.
        /// </summary>
        public bool PositionAmountFormulaHasError
        {
            get
            {
                return !String.IsNullOrEmpty(PositionAmountFormulaError);
            }
        }

        public decimal PositionAmountCalculated { get; set; }

        public string? ArticleUnit { get; set; }

        public string? ArticleArticleNumer { get; set; }

        public string? ArticleArticleName { get; set; }

        public decimal ArticleWeightSingle { get; set; }

        public decimal ArticleWeightTotal { get; set; }

        public string? ArticleInfo 
        { 
            get 
            {
                return _articleInfo;
            } 
            set
            {
                if (_articleInfo != value)
                {
                    _articleInfo = value;
                    OnPropertyChanged("ArticleInfo");
                }
            } 
        }

        public decimal ArticleSetupTime1 
        { 
            get
            {
                return _articleSetupTime1;
            } 
            set
            {
                if (_articleSetupTime1 != value)
                {
                    _articleSetupTime1 = value;
                    OnPropertyChanged("ArticleSetupTime1");
                }
            } 
        }

        public decimal ArticleSetupTime2 
        { 
            get
            {
                return _articleSetupTime2;
            } 
            set
            {
                if (_articleSetupTime2 != value)
                {
                    _articleSetupTime2 = value;
                    OnPropertyChanged("ArticleSetupTime2");
                }
            } 
        }

        public decimal ArticleSetupTimeTotal { get; set; }

        public decimal ArticlePriceSetupTimeSingle { get; set; }

        public decimal ArticlePriceSetupTimeTotal { get; set; }

        public decimal ArticlePurchasePrice { get; set; }

        public decimal ArticlePriceSingle { get; set; }

        public decimal ArticlePriceTotal { get; set; }

        public decimal PositionPriceSingle { get; set; }

        public decimal PositionPriceTotal { get; set; }

        public decimal ArticlePurchasePriceTotal { get; set; }

        public decimal PositionPurchasePriceTotal { get; set; }

        /// <summary>
        /// This is false when there is no summary, so it is safe to read before an article is set.
        /// </summary>
        public bool ArticleHasChildComponents
        {
            get
            {
                bool hasChildComponents = false;

                if (ArticleSummary != null && ArticleSummary.HasContainerArticleChildren)
                    hasChildComponents = true;

                return hasChildComponents;
            }
        }

        public bool IsCase { get; set; }

        /// <summary>
        /// Children are sorted by DisplayOrder, and any null child or child without a summary is
        /// skipped. Each line reads as quantity, amount formula and summary, e.g. quantity 2.5 with
        /// formula "W*2" gives "2.5x | W*2 | " followed by the summary. The "0.##" format drops
        /// trailing zeros and keeps at most two decimals, so 3 shows as "3" and 1.234 as "1.23".
        /// With no children the result is an empty string.
        /// </summary>
        public string? ArticleChildComponents
        {
            get
            {
                List<string> components = new List<string>();

                if (ArticleSummary != null && ArticleSummary.HasContainerArticleChildren)
                {
                    foreach (var child in ArticleSummary.ContainerArticleChildren.ToList().OrderBy(c => c.DisplayOrder).ToList())
                    {
                        if (child != null && child.ChildSummary != null)
                        {
                            var value = new System.Text.StringBuilder();

                            value.Append(child.Quantity.ToString("0.##"));
                            value.Append("x | ");
                            value.Append(child.AmountFormula);
                            value.Append(" | ");
                            value.Append(child.ChildSummary);

                            components.Add(value.ToString());
                        }
                    }
                }

                return string.Join(Environment.NewLine, components);
            }
        }

        public bool IsCharged { get; set; }

        /// <summary>
        /// This is the negation of IsCharged, computed on each read, so it needs no storage of its
        /// own.
        /// </summary>
        public bool IsNotCharged
        {
            get
            {
                return !IsCharged;
            }
        }

        public bool IsDeleted { get; set; }
    }
}
