/*
 * Holds the Start–End span of one report group and derives cached turnover and contribution margin
 * totals from the entries a subclass exposes through SelectionResultHelpersParentType. Each total
 * is split by SelectionResultHelperIsOriginalTimespan into entries inside the span and all others.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    public class KpiReportingBaseSelectionResultHelperGroup
    {
        public System.DateTime Start { get; set; }
        public System.DateTime End { get; set; }

        /// <summary>
        /// Subclasses must override this, since the base auto-property is null and the totals
        /// enumerate it without a null check.
        /// </summary>
        public virtual List<KpiReportingBaseSelectionResultHelper> SelectionResultHelpersParentType
        {
            get;
        }

        /// <summary>
        /// Compares the first day of the entry's month with the bounds. For example, a start on the
        /// 15th of March leaves March itself outside, since its entry date is March 1st, while an
        /// end on May 31st keeps May inside. A Month outside 1–12 makes the DateTime constructor
        /// throw.
        /// </summary>
        public bool SelectionResultHelperIsOriginalTimespan( KpiReportingBaseSelectionResultHelper helper, System.DateTime start, System.DateTime end )
        {
            var helperMinDate = new System.DateTime( helper.Year, helper.Month, 1 );

            return ( start <= helperMinDate && helperMinDate <= end );
        }

        private decimal? _totalTurnover;
        /// <summary>
        /// Each total is computed on first read and then cached, so entries added or Start/End
        /// changed afterwards are not reflected.
        /// </summary>
        public decimal TotalTurnover
        {
            get
            {
                if( _totalTurnover == null )
                {
                    var helpers = GetSelectionHelpersCurrentYear( SelectionResultHelpersParentType );
                    _totalTurnover = helpers.Sum( h => h.Turnover );
                }

                return ( (decimal)_totalTurnover );
            }
        }

        private decimal? _totalTurnoverYearBefore;
        public decimal TotalTurnoverYearBefore
        {
            get
            {
                if( _totalTurnoverYearBefore == null )
                {
                    var helpers = GetSelectionHelpersYearBefore( SelectionResultHelpersParentType );
                    _totalTurnoverYearBefore = helpers.Sum( h => h.Turnover );
                }

                return ( (decimal)_totalTurnoverYearBefore );
            }
        }

        private decimal? _totalContributionMargin;
        public decimal TotalContributionMargin
        {
            get
            {
                if( _totalContributionMargin == null )
                {
                    var helpers = GetSelectionHelpersCurrentYear( SelectionResultHelpersParentType );
                    _totalContributionMargin = helpers.Sum( h => h.ContributionMarge );
                }

                return ( (decimal)_totalContributionMargin );
            }
        }

        private decimal? _totalContributionMarginYearBefore;
        public decimal TotalContributionMarginYearBefore
        {
            get
            {
                if( _totalContributionMarginYearBefore == null )
                {
                    var helpers = GetSelectionHelpersYearBefore( SelectionResultHelpersParentType );
                    _totalContributionMarginYearBefore = helpers.Sum( h => h.ContributionMarge );
                }

                return ( (decimal)_totalContributionMarginYearBefore );
            }
        }

        /// <summary>
        /// Keeps entries inside Start–End by the first-of-month test; GetSelectionHelpersYearBefore
        /// keeps the complement, so every entry lands in exactly one of the two lists.
        /// </summary>
        public List<KpiReportingBaseSelectionResultHelper> GetSelectionHelpersCurrentYear( List<KpiReportingBaseSelectionResultHelper> sourceHelpers )
        {
            var helpers = new List<KpiReportingBaseSelectionResultHelper>();

            foreach( var helper in sourceHelpers )
            {
                if( SelectionResultHelperIsOriginalTimespan( helper, Start, End ) )
                {
                    helpers.Add( helper );
                }
            }

            return ( helpers );
        }

        public List<KpiReportingBaseSelectionResultHelper> GetSelectionHelpersYearBefore( List<KpiReportingBaseSelectionResultHelper> sourceHelpers )
        {
            var helpers = new List<KpiReportingBaseSelectionResultHelper>();

            foreach( var helper in sourceHelpers )
            {
                if( !SelectionResultHelperIsOriginalTimespan( helper, Start, End ) )
                {
                    helpers.Add( helper );
                }
            }

            return ( helpers );
        }
    }
}
